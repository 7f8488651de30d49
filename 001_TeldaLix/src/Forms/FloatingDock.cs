using System;
using System.Drawing;
using System.Windows.Forms;
using TeldaLix.Managers;
using TeldaLix.UserControls;

namespace TeldaLix.Forms
{
	// A floating dock is nothing more then a form with a dockcontrol on it
	public class FloatingDock : System.Windows.Forms.Form
	{
		// Private Variables
		private const int WM_NCLBUTTONDOWN = 0xA1;
		private const int WM_NCMOUSEMOVE = 0xA0;
		private const int WM_CLOSE = 0x10;
		private DockableControl m_DockCtrl;
		private DockableFormsManager m_DockMng;
		private int m_MessageCount;


		// Constructors
		public FloatingDock(DockableControl DockCtrl, DockableFormsManager DockMng)
		{
			// Fill is set only here; the sized overload keeps the control's own Dock value.
			DockCtrl.Dock = DockStyle.Fill;
			DockCtrl.Locked = true;
			InitializeComponent();
			Controls.Add(DockCtrl);
			m_DockCtrl = DockCtrl;
			m_DockMng = DockMng;
		}

		public FloatingDock(DockableControl DockCtrl, DockableFormsManager DockMng, Size FormSize, Point FormLocation)
		{
			DockCtrl.Locked = true;
			InitializeComponent();
			Location = FormLocation;
			Size = FormSize;

			Controls.Add(DockCtrl);
			m_DockCtrl = DockCtrl;
			m_DockMng = DockMng;
		}

		public event FormTitleBarSelectedEventHandler TitleBarSelected;

		public event FormUserDraggingEventHandler UserDragging;

		public event FormUserDragReleaseEventHandler UserStoppedDragging;

		public event FormUserClosedEventHandler UserClosed;

		private void InitializeComponent()
		{
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			StartPosition = FormStartPosition.Manual;
			ShowInTaskbar = false;
			TopMost = true;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (UserDragging != null) {
				// Client coordinates are converted to screen coordinates so listeners get
				// screen-relative points.
				Point ScreenPt = PointToScreen(new Point(e.X, e.Y));
				MouseEventArgs MyE = new MouseEventArgs(MouseButtons.Left, 1, ScreenPt.X, ScreenPt.Y, 0);
				UserDragging(m_DockCtrl, MyE);
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (UserStoppedDragging != null) {
				Point ScreenPt = PointToScreen(new Point(e.X, e.Y));
				MouseEventArgs MyE = new MouseEventArgs(MouseButtons.Left, 1, ScreenPt.X, ScreenPt.Y, 0);
				UserStoppedDragging(m_DockCtrl, MyE);
			}
			base.OnMouseUp(e);
			//retake the mouse back
			Capture = false;
		}

		protected override void OnClosed(EventArgs e)
		{
			// The control was locked while floating; unlocking lets it dock again once this window
			// is gone.
			m_DockCtrl.Locked = false;
			base.OnClosed(e);
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			m_MessageCount++;
			int lparam = 0;
			int Y = 0;
			int X = 0;
			switch (m.Msg) {
				case WM_NCLBUTTONDOWN:

					// Hit-test code 20 is HTCLOSE, the close box in the caption; listeners hear of
					// the close before the default handling runs.
					if (m.WParam.ToInt32() == 20) {
						if (UserClosed != null) {
							UserClosed(m_DockCtrl, null);
						}
						base.WndProc(ref m);
						return;
					}

					else {
						// Non-client messages carry screen coordinates, with x in the low word and
						// y in the high word of LParam.
						lparam = (int)m.LParam;
						Y = (int)((lparam & 0xFFFF0000) >> 16);
						X = lparam & 0xFFFF;
						// A point above the client area's top edge, taken as bottom minus client
						// height, lies in the caption or top border.
						if (Y < ((Top + Height) - ClientRectangle.Height) && UserDragging != null) {
							//It Must be the caption click
							MouseEventArgs MyE = new MouseEventArgs(MouseButtons.Left, 1, X, Y, 0);
							TitleBarSelected(m_DockCtrl, MyE);
							// Capturing the mouse keeps move and up messages coming here during
							// the drag until OnMouseUp releases it.
							Capture = true;
						} else {
							base.WndProc(ref m);
						}
					}
					break;
				case WM_CLOSE:
					// Mono draws this caption itself: its close box gives no HTCLOSE click, only
					// WM_CLOSE. A close while the panel is still here is the user's, so listeners
					// hear of it as above; they take the panel out and close this window again.
					if (m_DockCtrl.Parent == this && UserClosed != null) {
						UserClosed(m_DockCtrl, null);
						return;
					}
					base.WndProc(ref m);
					break;
				default:
					base.WndProc(ref m);
					break;
			}
		}

	}
}
