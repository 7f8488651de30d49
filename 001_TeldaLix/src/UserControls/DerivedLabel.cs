using System;
using System.Drawing;
using System.Windows.Forms;

namespace TeldaLix.UserControls
{
	/// <summary>
	/// A title label of the unpinned panel strip: too narrow for a line of text, so the text is
	/// drawn top to bottom.
	/// </summary>
	public class DerivedLabel : Label
	{
		private StringFormat m_VerticalFormat = new StringFormat(StringFormatFlags.DirectionVertical);

		public DerivedLabel() : base()
		{
			m_VerticalFormat.Alignment = StringAlignment.Center;
			m_VerticalFormat.LineAlignment = StringAlignment.Center;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			using (SolidBrush TextBrush = new SolidBrush(this.ForeColor))
			{
				e.Graphics.DrawString(this.Text, this.Font, TextBrush, this.ClientRectangle, m_VerticalFormat);
			}
		}
	}
}
