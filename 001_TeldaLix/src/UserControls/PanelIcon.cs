using System;
using System.Drawing;
using System.Windows.Forms;

namespace TeldaLix.UserControls
{
	/// <summary>
	/// Small clickable icon drawn from line segments; black normally, yellow under the mouse and
	/// gray when disabled.
	/// </summary>
	public class PanelIcon : System.Windows.Forms.UserControl
	{
		/// The outline of the shapes that make up the icon
		private Point[] m_ShapeOutline = null;
		private bool m_MouseOver = false;

		public PanelIcon() : base()
		{
		} // End of PanelIcon constructor

		/// <summary>
		/// Points are read in pairs as line segments: 0-1, 2-3 and so on. An odd count throws when
		/// drawn, because the last point has no partner.
		/// </summary>
		public Point[] ShapeOutline
		{
			set {m_ShapeOutline = value;}
		} // End of Get/Set ShapeOutline

		/// <summary>
		/// Hides the base property so the icon is redrawn gray or black as soon as it is toggled.
		/// </summary>
		public new bool Enabled
		{
			get {return base.Enabled;}
			set {base.Enabled = value; this.Refresh();}
		} // End of Get/Set Enabled

		protected override void OnPaint(PaintEventArgs e)
		{
			// draw the icon
			if (m_ShapeOutline != null)
			{
				if (!this.Enabled)
					DrawIcon(e.Graphics, Pens.Gray);
				else if (m_MouseOver)
					DrawIcon(e.Graphics, Pens.Yellow);
				else
					DrawIcon(e.Graphics, Pens.Black);
			} // End of if statement

			base.OnPaint (e);
		} // End of OnPaint function

		protected override void OnMouseEnter(EventArgs e)
		{
			// change the mouse over flag
			m_MouseOver = true;
			// Invalidate only queues a repaint, so the highlight shows on the next paint pass.
			this.Invalidate();

			base.OnMouseEnter (e);
		} // End of OnMouseEnter function

		protected override void OnMouseLeave(EventArgs e)
		{
			// change the mouse over flag
			m_MouseOver = false;
			this.Invalidate();

			base.OnMouseLeave (e);
		} // End of OnMouseLeave function

		private void DrawIcon(Graphics g, Pen p)
		{
			for (int i = 0; i < m_ShapeOutline.Length; i += 2)
				g.DrawLine(p, m_ShapeOutline[i], m_ShapeOutline[i+1]);
		} // End of DrawIcon function
	}
} // End of TeldaLix.UserControls namespace
