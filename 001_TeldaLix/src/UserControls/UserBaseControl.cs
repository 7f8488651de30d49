using System;
using System.Drawing;
using System.Windows.Forms;

namespace TeldaLix.UserControls
{
	/// <summary>
	/// Base of a control whose content is larger than its client area: the scroll bars cover the
	/// virtual client area that the derived class reports, and scrolling moves the child controls.
	/// </summary>
	public class UserBaseControl : UserControl
	{
		protected HScrollBar m_CHScrollBar = new HScrollBar();
		protected VScrollBar m_CVScrollBar = new VScrollBar();
		protected Size m_VirtualClientSize = new Size(0, 0);
		// the scroll position the child controls are placed for
		private Point m_ScrollPosition = new Point(0, 0);

		public UserBaseControl() : base()
		{
			m_CVScrollBar.Dock = DockStyle.Right;
			m_CVScrollBar.Cursor = Cursors.Arrow;
			m_CVScrollBar.ValueChanged += new EventHandler(ScrollBarValueChanged);

			m_CHScrollBar.Dock = DockStyle.Bottom;
			m_CHScrollBar.Cursor = Cursors.Arrow;
			m_CHScrollBar.ValueChanged += new EventHandler(ScrollBarValueChanged);

			this.Controls.AddRange(new Control[] {m_CHScrollBar, m_CVScrollBar});
		}

		// Sets m_VirtualClientSize to the size of the content
		public virtual void UpdateVirtualClientArea()
		{}

		// Called before painting
		protected virtual void UpdateDisplay(Graphics g)
		{}

		/// <summary>
		/// Sets the scroll ranges from the virtual client area; a bar whose content fits is
		/// disabled and set back to 0.
		/// </summary>
		protected void UpdateMeasurements()
		{
			UpdateVirtualClientArea();

			int ClientWidth = Math.Max(1, this.ClientSize.Width - m_CVScrollBar.Width);
			int ClientHeight = Math.Max(1, this.ClientSize.Height - m_CHScrollBar.Height);

			m_CHScrollBar.Maximum = m_VirtualClientSize.Width;
			m_CHScrollBar.LargeChange = ClientWidth;
			m_CVScrollBar.Maximum = m_VirtualClientSize.Height;
			m_CVScrollBar.LargeChange = ClientHeight;

			m_CHScrollBar.Enabled = ClientWidth < m_VirtualClientSize.Width;
			if (!m_CHScrollBar.Enabled)
			{
				m_CHScrollBar.Value = 0;
			}

			m_CVScrollBar.Enabled = ClientHeight < m_VirtualClientSize.Height;
			if (!m_CVScrollBar.Enabled)
			{
				m_CVScrollBar.Value = 0;
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			UpdateMeasurements();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			UpdateDisplay(e.Graphics);
			base.OnPaint(e);
		}

		/// <summary>
		/// Moves every child but the scroll bars by the change in scroll position.
		/// </summary>
		private void ScrollBarValueChanged(object sender, EventArgs e)
		{
			int XChange = m_ScrollPosition.X - m_CHScrollBar.Value;
			int YChange = m_ScrollPosition.Y - m_CVScrollBar.Value;

			foreach (Control Child in this.Controls)
			{
				if (Child != m_CHScrollBar && Child != m_CVScrollBar)
				{
					Child.Location = new Point(Child.Left + XChange, Child.Top + YChange);
				}
			}
			m_ScrollPosition = new Point(m_CHScrollBar.Value, m_CVScrollBar.Value);
			this.Invalidate();
		}
	}
}
