/*
 * A user control that frames one hosted child under a title bar with pin and close icons, plus a
 * narrow sizing strip that is shown only when docked unpinned to the left or right. Mouse actions
 * on the title label and buttons panel set m_Dragging and raise TitleBarSelected, UserDragging and
 * UserStoppedDragging. Mouse actions on the sizing strip set m_Sizing, record a screen X and raise
 * the sizing events. The host then calls ChangeUnpinnedWidth, which measures from that recorded X,
 * so a mouse down on the strip must come first. The pin and close icons only raise events and
 * change nothing else here.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Resources;

namespace TeldaLix.UserControls
{
	public class DockableControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel m_pnlTitle = new System.Windows.Forms.Panel();
		private System.Windows.Forms.Panel m_pnlButtons = new System.Windows.Forms.Panel();
		private System.Windows.Forms.Panel m_pnlSize = new System.Windows.Forms.Panel();
		private System.Windows.Forms.Label m_lblTitle = new System.Windows.Forms.Label();
		private PanelIcon m_pnlClose = new PanelIcon();
		private PanelIcon m_pnlPin = new PanelIcon();
		private bool m_IsPinned = true;
		private bool m_ContainsTreeView = false;
		private Control m_AddedControl = null;
		private bool m_Sizing = false;
		private bool m_Dragging = false;
		private bool m_Locked = false;
		private bool m_DisplayPin = true;
		private Enumerations.UnpinnedDockIndicatorSelected m_UnpinnedDockStatus = TeldaLix.Enumerations.UnpinnedDockIndicatorSelected.None;
		
		// resource manager variables
		private ResourceManager m_Rm;
		
		public DockableControl()
		{
			this.BorderStyle = BorderStyle.FixedSingle;
			InitializeComponent();
		}

		public Enumerations.UnpinnedDockIndicatorSelected UnpinnedDockStatus
		{
			get
			{
				return m_UnpinnedDockStatus;
			}
			set
			{
				m_UnpinnedDockStatus = value;
				// Left puts the sizing strip on the right edge and Right puts it on the left edge,
				// so the strip is always on the edge away from the screen side. Any other value
				// leaves the border and strip as they were.
				switch(m_UnpinnedDockStatus)
				{
					case Enumerations.UnpinnedDockIndicatorSelected.Left:
						this.BorderStyle= BorderStyle.None;
						m_pnlSize.Dock = DockStyle.Right;
						m_pnlSize.Visible = true;
						break;
					case Enumerations.UnpinnedDockIndicatorSelected.Right:
						this.BorderStyle= BorderStyle.None;
						m_pnlSize.Dock = DockStyle.Left;
						m_pnlSize.Visible = true;
						break;
				}
			}
		}

		/// <summary>
		/// Screen X recorded at mouse down on the sizing strip; ChangeUnpinnedWidth measures the
		/// resize from it.
		/// </summary>
		private int m_UserSizingStartMouseX = 0;

		public bool ContainsTreeView
		{
			get
			{
				return m_ContainsTreeView;
			}
			set
			{
				m_ContainsTreeView = value;
			}
		}

		public Control AddedControl
		{
			get
			{
				return m_AddedControl;
			}
		}

		public bool Locked
		{
			get
			{
				return m_Locked;
			}
			set
			{
				m_Locked = value;
				// Hiding the title bar also cuts off title-bar dragging and the pin and close
				// clicks, because those handlers are attached only to title bar children.
				if (m_Locked == true)
				{
					m_pnlTitle.Visible = false;
				}
				else
				{
					m_pnlTitle.Visible = true;
				}
			}
		}

		public System.Drawing.Color TitleColor
		{
			get
			{
				return m_lblTitle.BackColor;
			}
			// Sets only the label and the buttons panel. A title drag later overwrites the buttons
			// panel colour with system colours.
			set
			{
				m_lblTitle.BackColor = value;
				m_pnlButtons.BackColor = value;
			}
		}

		public bool DisplayPin
		{
			get
			{
				return m_DisplayPin;
			}
			set
			{
				// A width of 42 fits the pin at x 8 and the close icon at x 25. A width of 22 fits
				// the close icon alone, moved to x 5. Nothing happens if the value is unchanged.
				if (m_DisplayPin != value)
				{
					if (value == true)
					{
						m_pnlButtons.Width = 42;
						m_pnlClose.Location = new Point(25,3);
						m_pnlButtons.Controls.Add(m_pnlPin);
					}
					else
					{
						m_pnlButtons.Controls.Remove(m_pnlPin);
						m_pnlButtons.Width = 22;
						m_pnlClose.Location = new Point(5,3);
					}
					m_DisplayPin = value;
				}
			}
		}

		#region Shape outline Pins

		// Pinned
		// 
		//           x
		//          xxxx
		//         xxxxxx
		//        xx  xxxxxxx
		//        xx  xxxxxxx
		//  xxxxxxx     xx
		//  xxxxxxx     xx
		//         xxxxxx
		//          xxxx
		//           x

		Point[] PinnedShapeOutline = new Point[14] {new Point(5,1),
													new Point(6,1),
													new Point(1,2),
													new Point(10,2),
													new Point(1,3),
													new Point(4,6),
													new Point(10,3),
													new Point(7,6),
													new Point(4,7),
													new Point(1,10),
													new Point(7,7),
													new Point(10,10),
													new Point(2,10),
													new Point(9,10)}; 


		// UnPinned
		// 
		//  xxxxxxxxxxx
		//  xxxxxxxxxxx
		//  x           x
		//  x           x
		//  x   xxxxxx  x
		//  x   xxxxxx  x
		//  xxxxxxxxxxx
		//  xxxxxxxxxxx
		
		Point[] UnPinnedShapeOutline = new Point[14] {new Point(1,5),
													  new Point(1,6),
													  new Point(2,1),
													  new Point(2,10),
													  new Point(3,1),
													  new Point(6,4),
													  new Point(3,10),
													  new Point(6,7),
													  new Point(7,7),
													  new Point(10,10),
													  new Point(7,4),
													  new Point(10,1),
													  new Point(10,2),
													  new Point(10,9)}; 

		#endregion

		public bool IsPinned
		{
			get
			{
				return m_IsPinned;
			}
			set
			{
				// Setting this only swaps the pin icon outline. The pin click handler raises
				// UserChangedPinStatus but doesn't change this value itself.
				m_IsPinned = value;
				if (m_IsPinned == true)
				{
   					m_pnlPin.ShapeOutline = PinnedShapeOutline;
				}
				else
				{
					m_pnlPin.ShapeOutline = UnPinnedShapeOutline;
				}
				
			}
		}

		public string Title
		{
			get
			{
				return m_lblTitle.Text;
			}
			set
			{
				m_lblTitle.Text = value;
			}
		}

		public event TitleBarSelectedEventHandler	TitleBarSelected;	
		public event UserDraggingEventHandler UserDragging;	
		public event UserDragReleaseEventHandler UserStoppedDragging;	
		public event UserClosedEventHandler UserClosed;	
		public event UserChangedPinStatusEventHandler UserChangedPinStatus;	
		public event UserSizingUnpinnedEventHandler UserSizingUnpinned;	
		public event UserFinishedSizingUnpinnedEventHandler UserFinishedSizingUnpinned;	


		#region [DllImport("user32.dll")]
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern bool LockWindowUpdate(IntPtr hWND);
		[DllImport("User32.dll", CharSet = CharSet.Auto)]
		public static extern int GetWindowLong( IntPtr hWnd, int nIndex );
		[DllImport("User32.dll", CharSet = CharSet.Auto)]
		public static extern int SetWindowLong( IntPtr hWnd, int nIndex, int dwNewLong );
		#endregion

		#region Public Methods

		#region SetToolTip
		/// <summary>
		/// Writes the window style with bit 0x80 set and then with it cleared. The final style is
		/// therefore the original style without that bit. AddControl must have run first, or
		/// reading Handle on a null m_AddedControl throws.
		/// </summary>
		public void SetToolTip()
		{
			int style = GetWindowLong(
				m_AddedControl.Handle,	// handle to window
				(-16)					// GWL_STYLE = (-16)
				);

			SetWindowLong(
				m_AddedControl.Handle,
				(-16),					// GWL_STYLE
				style | 0x80
				);

			SetWindowLong(
				m_AddedControl.Handle,
				(-16),					// GWL_STYLE
				style & ~0x80
				);

		}
		#endregion

		#region Initialise the Component
		/// <summary>
		/// After this the control holds two children, the title panel and the sizing strip.
		/// AddControl relies on that count. PinnedShapeOutline is already filled here because field
		/// initializers run before the constructor body.
		/// </summary>
		private void InitializeComponent()
		{
			m_Rm=new ResourceManager("C#Studio3Resources",Assembly.GetExecutingAssembly());

			m_pnlTitle.Height = 20;
			m_pnlTitle.Dock = DockStyle.Top;
			m_pnlTitle.BorderStyle = BorderStyle.FixedSingle;
			m_pnlTitle.Controls.AddRange(new System.Windows.Forms.Control[]{m_lblTitle,
																			m_pnlButtons});

			m_pnlButtons.Width = 42;
			m_pnlButtons.Dock = DockStyle.Right;
			m_pnlButtons.Controls.AddRange(new System.Windows.Forms.Control[]{m_pnlClose,
																			  m_pnlPin});
			m_pnlButtons.MouseDown +=new MouseEventHandler(RequestDockChange);
			m_pnlButtons.MouseMove +=new MouseEventHandler(UserDraggingControl);
			m_pnlButtons.MouseUp +=new MouseEventHandler(UserFinishedDragging);

			m_pnlPin.Size = new System.Drawing.Size(13,13);
			m_pnlPin.Location = new Point(8,3);

   			// set ShapeOutline to Pin shape.
   			m_pnlPin.ShapeOutline = PinnedShapeOutline;
			m_pnlPin.Click +=new EventHandler(PinStatusChanged);

			m_pnlClose.Size = new System.Drawing.Size(13,13);
			m_pnlClose.Location = new Point(25,3);

			// set ShapeOutline to Close shape.
			m_pnlClose.ShapeOutline = new Point[4] {new Point(1,1),
													new Point(10,10),
													new Point(10,1),
													new Point(1,10)};
			m_pnlClose.Click +=new EventHandler(UserRequestedClose);

			m_pnlSize.Dock = DockStyle.Left;
			m_pnlSize.Width = 4;
			m_pnlSize.BackColor = System.Drawing.SystemColors.ControlLight;
			m_pnlSize.Visible = false;
			m_pnlSize.Cursor = System.Windows.Forms.Cursors.VSplit;
			m_pnlSize.MouseDown +=new MouseEventHandler(m_pnlSize_MouseDown);
			m_pnlSize.MouseMove +=new MouseEventHandler(m_pnlSize_MouseMove);
			m_pnlSize.MouseUp +=new MouseEventHandler(m_pnlSize_MouseUp);

			m_lblTitle.Text = this.Name;
			m_lblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
			m_lblTitle.AutoEllipsis = true;
			m_lblTitle.TextAlign = ContentAlignment.MiddleLeft;
			m_lblTitle.MouseDown +=new MouseEventHandler(RequestDockChange);
			m_lblTitle.MouseMove +=new MouseEventHandler(UserDraggingControl);
			m_lblTitle.MouseUp +=new MouseEventHandler(UserFinishedDragging);

			this.Controls.AddRange(new System.Windows.Forms.Control[]{m_pnlTitle,
																		m_pnlSize});

		}
		#endregion

		#region Unpinned size panel events

		private void m_pnlSize_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Screen coordinates are used because ChangeUnpinnedWidth moves and resizes this
				// control, and the strip moves with it. Client X values would then drift during
				// the drag.
				m_UserSizingStartMouseX = m_pnlSize.PointToScreen(new System.Drawing.Point(e.X,e.Y)).X;
				m_Sizing = true;
			}
		}

		private void m_pnlSize_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (m_Sizing == true)
			{
				if (UserSizingUnpinned != null)
				{
					// The forwarded X is in screen coordinates, while Y is still relative to the
					// strip.
					System.Windows.Forms.MouseEventArgs MouseEvent = new MouseEventArgs(MouseButtons.Left,1,
						m_pnlSize.PointToScreen(new System.Drawing.Point(e.X,e.Y)).X,
						e.Y,0);
					UserSizingUnpinned(this,MouseEvent);
				}
			}
		}

		private void m_pnlSize_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				m_Sizing = false;
				if (UserFinishedSizingUnpinned != null)
				{
					System.Windows.Forms.MouseEventArgs MouseEvent = new MouseEventArgs(MouseButtons.Left,1,
						m_pnlSize.PointToScreen(new System.Drawing.Point(e.X,e.Y)).X,
						e.Y,0);
					// The sender here is the sizing strip, not this control as in the other
					// events.
					UserFinishedSizingUnpinned(m_pnlSize,MouseEvent);
				}
			}
		}

		#endregion

		#region Pin status has been changed
		private void PinStatusChanged(object sender,EventArgs e)
		{
			if (UserChangedPinStatus != null)
			{
				// Handlers receive null event arguments.
				UserChangedPinStatus(this,null);
			}
		}

		#endregion

		
		#region Notify if the user has requested the form be closed.
		private void UserRequestedClose(object sender,EventArgs e)
		{
			if (UserClosed != null)
			{
				UserClosed(this,e);
			}
		}

		#endregion

		#region Notify form that the user is dragging the close this
		private void UserDraggingControl(object sender, MouseEventArgs e)
		{
			// MouseMove fires constantly, so moves are forwarded only between a left-button press
			// on the title and the next mouse up.
			if (m_Dragging)
			{
				if (UserDragging != null)
				{
					UserDragging(this,e);
				}
			}
		}
		#endregion

		#region Notify form that the the user wishes to change dock status.
		private void RequestDockChange(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				m_pnlTitle.BackColor = SystemColors.ControlDark;
				m_pnlButtons.BackColor = SystemColors.ControlDark;
				m_Dragging = true;
				if (TitleBarSelected != null)
				{
					TitleBarSelected(this,e);			
				}
			}
		}
		#endregion

		#region Notify Form if the user has finished dragging this Control.
		private void UserFinishedDragging(object sender, MouseEventArgs e)
		{
			// This runs on a mouse up from any button and always resets both colours to
			// SystemColors.Control.
			m_pnlTitle.BackColor = SystemColors.Control;
			m_pnlButtons.BackColor = SystemColors.Control;
			m_Dragging = false;
			if (UserStoppedDragging != null)
			{
				UserStoppedDragging(this,e);
			}
		}
		#endregion

		#region Add a control to the DockControl
		public void AddControl(Control ControlToAdd)
		{
			// The title panel and sizing strip already count as two children, so only one added
			// control fits. Removing it with RemoveControl frees the slot again.
			if (this.Controls.Count < 3)
			{
				ControlToAdd.Dock = DockStyle.Fill;
				m_AddedControl = ControlToAdd;
				// The check matches the exact runtime type name. A subclass with another name
				// counts as not a tree view.
				if (m_AddedControl.GetType().UnderlyingSystemType.Name =="BaseTreeView")
				{
					m_ContainsTreeView = true;
				}
				else
				{
					m_ContainsTreeView = false;
				}
				this.Controls.Add(ControlToAdd);
				// Index 0 puts the fill control first in z-order. WinForms docks it last, so it
				// fills only the space left by the title bar and sizing strip.
				this.Controls.SetChildIndex(ControlToAdd,0);
			}
			else
			{
				throw(new Exception("Only one control can be added to the Dock Control"));
			}
		}
		#endregion

		#region Swap a new control 
		/// <summary>
		/// There is no child-count check here, and ContainsTreeView keeps its previous value.
		/// </summary>
		public void SwapControl(Control NewControl, Control OldControl)
		{
			this.Controls.Remove(OldControl);
			NewControl.Dock = DockStyle.Fill;
			m_AddedControl = NewControl;
			this.Controls.Add(NewControl);
			this.Controls.SetChildIndex(NewControl,0);
		}

		#endregion

		#region Remove an added control
		public void RemoveControl()
		{
			// m_AddedControl still refers to the removed control, so AddedControl keeps returning
			// it.
			this.Controls.Remove(m_AddedControl);
		}

		#endregion

		#region Change the width of the unpinned dock control
		public void ChangeUnpinnedWidth(int MouseScreenX)
		{
			// The offset is start minus current. Docked Left, with start 300 and mouse 340, the
			// offset is -40 and the width grows by 40 while the left edge stays put. Any other
			// status, with start 300 and mouse 260, gives an offset of 40: Left moves 40 left and
			// Width grows by 40, so the right edge stays fixed. The start X isn't updated, so each
			// call applies the full offset from the mouse-down position.
			if (m_UnpinnedDockStatus == Enumerations.UnpinnedDockIndicatorSelected.Left)
			{
				this.Width = this.Width - (m_UserSizingStartMouseX -MouseScreenX);
			}
			else
			{
				this.Left = this.Left - (m_UserSizingStartMouseX -MouseScreenX);
				this.Width = this.Width + (m_UserSizingStartMouseX -MouseScreenX);
			}
		}

		#endregion	
		#endregion

	}	
}
