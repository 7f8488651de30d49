using System;
using System.Drawing;
using System.Windows.Forms;

namespace TeldaLix.UserControls
{
	/// <summary>
	/// A title label of the unpinned panel strip: too narrow for a line of text, so the text is
	/// drawn top to bottom: turned a quarter clockwise, as libgdiplus (Mono) draws
	/// StringFormatFlags.DirectionVertical text as a few dots only.
	/// </summary>
	public class DerivedLabel : Label
	{
		private StringFormat m_VerticalFormat = new StringFormat(StringFormatFlags.LineLimit);

		public DerivedLabel() : base()
		{
			m_VerticalFormat.Alignment = StringAlignment.Center;
			m_VerticalFormat.LineAlignment = StringAlignment.Center;
			m_VerticalFormat.Trimming = StringTrimming.EllipsisCharacter;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			using (SolidBrush TextBrush = new SolidBrush(this.ForeColor))
			{
				e.Graphics.TranslateTransform(this.ClientSize.Width, 0);
				e.Graphics.RotateTransform(90);
				e.Graphics.DrawString(this.Text, this.Font, TextBrush, new RectangleF(0, 0, this.ClientSize.Height, this.ClientSize.Width), m_VerticalFormat);
			}
		}
	}
}
