/*
 * Wraps PropertyGrid for a form design surface. A left-button press on the grid's own window
 * becomes MouseDown instead of reaching the base, and double-clicks are dropped. The grid's inner
 * child controls handle their own clicks, so the constructor forwards each child's MouseDown to
 * the grid's MouseDown. AutoScroll, its margin and minimum size, Visible, Enabled, Cursor and
 * Modifier keep designed values in fields or a spare Label, so they do not change the live grid.
 * Other properties are hidden from the grid and either pass through or ignore assignments.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using TeldaLix.Enumerations;


namespace TeldaLix.FormControls
{
	public class DesignerPropertyGrid : PropertyGrid
	{
		private const int WM_LMOUSEDOWN = 0x0201;
		private const int WM_LBUTTONDBLCLK = 0x0203;
		private bool m_CompositeControl = false;
		/// <summary>
		/// AutoScroll, AutoScrollMinSize and AutoScrollMargin are only held here. The grid's own
		/// scrolling settings are left as they are.
		/// </summary>
		private bool m_AutoScroll = false;
		private Modifiers m_Modifier = Modifiers.Private;
		private bool m_Visible = true;
		private bool m_Enabled = true;
		private Size m_AutoScrollMinSize = new Size(0, 0);
		private Size m_AutoScrollMargin = new Size(0, 0);
		
		private Label m_DummyProperties = new Label(); // used solely for providing browseable properties
		
		/// <summary>
		/// Child controls that exist right after the base constructor mark the grid as composite.
		/// Each child gets the forwarding handler, and a failure on one child is swallowed so the
		/// rest are still wired.
		/// </summary>
		public DesignerPropertyGrid()
		{
			if (Controls.Count > 0)
			{
				m_CompositeControl = true;
				foreach(Control l_Control in Controls)
				{
					try
					{
						l_Control.MouseDown += new MouseEventHandler(GenerateMouseDownEvent);
						
					}
					catch {}
				}
			}
		}
	
		/// <summary>
		/// Re-raises a child's MouseDown as the grid's own. The event args are passed on unchanged,
		/// so their coordinates stay relative to the child that was clicked.
		/// </summary>
		private void GenerateMouseDownEvent(Object sender,MouseEventArgs e)
		{
			OnMouseDown(e);
		}
		
		/// <summary>
		/// Stored on the spare Label, so the designed cursor does not change the grid's cursor.
		/// </summary>
		public Cursor Cursor
		{
			set
			{
				m_DummyProperties.Cursor = value;
			}
			get
			{
				return m_DummyProperties.Cursor;
			}
		}

		/// <summary>
		/// Stores the value only, and the grid's own AutoScroll is not changed. AutoScrollMargin
		/// and AutoScrollMinSize below work the same way.
		/// </summary>
		[Category("Layout"), Description("Determines whether scrollbars will automatically appear if controls are placed outside the control's client area")]
		public bool AutoScroll
		{
			set
			{
				m_AutoScroll = value;
			}
			get
			{
				return m_AutoScroll;
			}

		}
		[Category("Layout"), Description("The margin around controls during auto scroll")]
		public Size AutoScrollMargin
		{
			set
			{
				m_AutoScrollMargin = value;
			}
			get
			{
				return m_AutoScrollMargin;
			}

		}
		[Category("Layout"), Description("The minimum logical size for the auto scroll region")]
		public Size AutoScrollMinSize
		{
			set
			{
				m_AutoScrollMinSize = value;
			}
			get
			{
				return m_AutoScrollMinSize;
			}
		}
		/// <summary>
		/// Only stored, so the grid stays visible. Enabled below is kept in m_Enabled in the same
		/// way.
		/// </summary>
		[Category("Appearance"), Description("Determines whether the control is visible")]
		public bool Visible
		{
			set
			{
				m_Visible = value;
			}
			get
			{
				return m_Visible;
			}

		}
		[Category("Appearance"), Description("Determines whether the control is visible")]
		public bool Enabled
		{
			set
			{
				m_Enabled = value;
			}
			get
			{
				return m_Enabled;
			}

		}
		/// <summary>
		/// Assignments are ignored, and the getter reports the base value. The other hidden
		/// properties with empty setters behave alike.
		/// </summary>
		[Browsable(false)]
		public new bool UseWaitCursor
		{
			set
			{
			}
			get
			{
				return base.UseWaitCursor;
			}

		}
		/// <summary>
		/// Hidden from the grid but passed through, so code can still size and place the grid.
		/// </summary>
		[Browsable(false)]
		public new Size Size
		{
			set
			{
				base.Size = value;
			}
			get
			{
				return base.Size;
			}

		}
		[Browsable(false)]
		public new Point Location
		{
			set
			{
				base.Location = value;
			}
			get
			{
				return base.Location;
			}

		}
		[Browsable(false)]
		public new ContextMenuStrip ContextMenuStrip
		{
			set
			{
			}
			get
			{
				return base.ContextMenuStrip;
			}

		}
		[Browsable(false)]
		public new Padding Margin
		{
			set
			{
			}
			get
			{
				return base.Margin;
			}

		}
		[Browsable(false)]
		public new Size MaximumSize
		{
			set
			{
			}
			get
			{
				return base.MaximumSize;
			}

		}
		[Browsable(false)]
		public new Size MinimumSize
		{
			set
			{
			}
			get
			{
				return base.MinimumSize;
			}

		}
		[Browsable(false)]
		public new Padding Padding
		{
			set
			{
			}
			get
			{
				return base.Padding;
			}

		}
		[Browsable(false)]
		public new bool AutoSize
		{
			set
			{
			}
			get
			{
				return base.AutoSize;
			}

		}
		[Browsable(false)]
		public bool CompositeControl
		{
			set
			{
				m_CompositeControl = value;
			}
			get
			{
				return m_CompositeControl;
			}

		}
		/// <summary>
		/// Always returns null, and assignments are dropped.
		/// </summary>
		[Browsable(false)]
		public new ControlBindingsCollection DataBindings
		{
			set
			{
			}
			get
			{
				return null;
			}

		}
		[Browsable(false)]
		public new ContextMenu ContextMenu
		{
			set
			{
				base.ContextMenu = value;
			}
			get
			{
				return base.ContextMenu;
			}

		}
		/// <summary>
		/// Hidden, but still sets the object the grid displays.
		/// </summary>
		[Browsable(false)]
		public new object SelectedObject
		{
			set
			{
				base.SelectedObject = value;
			}
			get
			{
				return base.SelectedObject;
			}

		}
		/// <summary>
		/// Has a getter only, which returns null, so nothing can be read or set through it.
		/// </summary>
		[Browsable(false)]
		public new System.Windows.Forms.ScrollableControl.DockPaddingEdges DockPadding
		{
			get
			{
				return null;
			}

		}
		/// <summary>
		/// Maps to the control's Name.
		/// </summary>
		[Category("Design"), Description("The name of your tool")]
		public string ToolName
		{
			set
			{
				this.Name = value;
			}
			get
			{
				return this.Name;
			}
		}
		[Category("Design"), Description("Your required modifier")]
		public Modifiers Modifier
		{
			set
			{
				m_Modifier = value;
			}
			get
			{
				return m_Modifier;
			}
		}

		/// <summary>
		/// Resets the real cursor to the arrow on every reparenting.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.Cursor = Cursors.Arrow;
			base.OnParentChanged (e);

		}

		/// <summary>
		/// Sees only messages sent to the grid's own window. Clicks on inner child windows are not
		/// caught here and reach this grid through GenerateMouseDownEvent instead.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			switch(m.Msg)
			{	
				case WM_LMOUSEDOWN:
				{
					// The low word of LParam is x and the high word is y. For 0x00080004 this
					// gives x = 4 and y = 8.
					int t_I = (int)m.LParam;
					int yPos = (int)((t_I & 0xffff0000)>>16);
					int xPos = t_I & 0x0000ffff;
					OnMouseDown(new MouseEventArgs(MouseButtons.Left,0,xPos,yPos,0));
					break;
				}
				case WM_LBUTTONDBLCLK:
				{
					break;
				}
				default:
				{
					base.WndProc(ref m);
					break;
				}
			}			
		}
		/// <summary>
		/// Returns "System.Windows.Forms.PropertyGrid", the base type's name.
		/// </summary>
		public override string ToString()
		{
			return this.GetType().BaseType.ToString();
		}
	}
}
