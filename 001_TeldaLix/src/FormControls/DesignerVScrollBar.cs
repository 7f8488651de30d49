/*
 * Wraps the vertical scroll bar for a design surface. The property grid sees a reduced property
 * set, and window messages pass through a handler that turns a left press into MouseDown without
 * forwarding it. Hidden properties either pass through to the base control or ignore writes.
 * Cursor, Visible, Enabled and Modifier are kept in fields, so they do not change the live scroll
 * bar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using TeldaLix.Enumerations;
using TeldaLix.Dialogs;
namespace TeldaLix.FormControls
{
	public class DesignerVScrollBar : System.Windows.Forms.VScrollBar
	{
		#region Windows message constants
		private const int WM_LMOUSEDOWN   = 0x0201;
		private const int WM_LBUTTONDBLCLK = 0x0203;		// Left Mouse Button double click
		#endregion
		
		private bool m_CompositeControl;
		private Modifiers m_Modifier = Modifiers.Private;
		/// <summary>
		/// This label is never shown; it only holds the cursor assigned through this type.
		/// </summary>
		private Label m_DummyProperties = new Label();					// Dummy label from which we intherit and forfeit properties
		/// <summary>
		/// The Visible and Enabled properties report these fields, not the scroll bar's real state.
		/// </summary>
		private bool m_Visible = true;
		private bool m_Enabled = true;

		public DesignerVScrollBar()
		{
			if (Controls.Count > 0)
			{
				m_CompositeControl = true;
			}
		}

		#region Overridden properties
		/// <summary>
		/// Only references typed as this class reach the dummy label; a Control reference still
		/// uses the real cursor, because this member hides the base one.
		/// </summary>
		new public Cursor Cursor
		{
			get{return m_DummyProperties.Cursor;}
			set{m_DummyProperties.Cursor = value;}
		}
		#endregion

		#region Designer properties
		[Category("Appearance"), Description("Determines whether the control is visible")]
		public bool Visible
		{
			get{return m_Visible;}
			set{m_Visible = value;}
		}
		[Category("Appearance"), Description("Determines whether the control is visible")]
		public bool Enabled
		{
			get{return m_Enabled;}
			set{m_Enabled = value;}
		}
		[Browsable(false)]
		new public bool UseWaitCursor
		{
			get{return base.UseWaitCursor;}
			// Writes vanish while reads show the base value, as with the other empty setters
			// below.
			set{}
		}
		[Browsable(false)]
		new public Size Size
		{
			get{return base.Size;}
			set{base.Size = value;}
		}
		[Browsable(false)]
		new public Point Location
		{
			get{return base.Location;}
			set{base.Location = value;}
		}
		[Browsable(false)]
		new public ContextMenuStrip ContextMenuStrip
		{
			get{return base.ContextMenuStrip;}
			set{}
		}
		[Browsable(false)]
		new public System.Windows.Forms.Padding Margin
		{
			get{return base.Margin;}
			set{}
		}
		[Browsable(false)]
		new public System.Drawing.Size MaximumSize
		{
			get{return base.MaximumSize;}
			set{}
		}
		[Browsable(false)]
		new public System.Drawing.Size MinimumSize
		{
			get{return base.MinimumSize;}
			set{}
		}
		[Browsable(false)]
		new public System.Windows.Forms.Padding Padding
		{
			get{return base.Padding;}
			set{}
		}
		[Browsable(false)]
		new public Boolean AutoSize
		{
			get{return base.AutoSize;}
			set{}
		}

		[Browsable(false)]
		new public bool CompositeControl
		{
			get{return m_CompositeControl;}
			set{m_CompositeControl = value;}
		}
		[Browsable(false)]
		new public ControlBindingsCollection DataBindings
		{
			// Always null, and assignments are ignored.
			get{return null;}
			set{}
		}

		[Browsable(false)]
		new public System.Windows.Forms.ContextMenu ContextMenu
		{
			get{return base.ContextMenu;}
			set{base.ContextMenu = value;}
		}

		[Category("Design"),Description("The name of your tool")]
		public string ToolName
		{
			get{return Name;}
			set{Name = value;}
		}
		[Category("Design"),Description("Your required modifier")]
		public Modifiers Modifier
		{
			get{return m_Modifier;}
			set{m_Modifier = value;}
		}
		#endregion

		protected override void OnParentChanged(EventArgs e)
		{
			// Changes the cursor actually shown, through base.Cursor, each time the parent
			// changes.
			base.Cursor = Cursors.Arrow; // Reset any load cursors
			base.OnParentChanged (e);
		}
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{		
					// Intercept the mouse down and double click so that we can handle them
				case WM_LMOUSEDOWN:
					int lParam = (int) m.LParam;
					// The unsigned mask makes this a long expression, so Y stays within 0..65535;
					// for example, 0x00500010 gives X 16 and Y 80.
					int yPos = (int) ((lParam & 0xFFFF0000) >> 16);
					int xPos = lParam & 0x0000FFFF;
					// base.WndProc is skipped, so the native scroll bar never receives the press.
					OnMouseDown(new MouseEventArgs(MouseButtons.Left, 0, xPos, yPos, 0));
					break;
				
				// The double click stops here, so no double-click events are raised.
				case WM_LBUTTONDBLCLK:
					// Eat dbl clicks - do nothing - bit of a cheat - unnecessary work required to be done
					break;
					
				default:
					base.WndProc(ref m);
					break;

			}
		}
		public override string ToString()
		{
			// Returns the framework name, for example System.Windows.Forms.VScrollBar.
			return GetType().BaseType.ToString();
		}
	}
}
