/*
 * Wraps a link label for a design surface, presenting a reduced set of properties to a property
 * grid and routing window messages through its own handler. A left press is turned into a
 * MouseDown event and kept from the native label, and double clicks are swallowed. The link range,
 * image key and several layout properties read back fixed or base values and ignore writes.
 * Cursor, Visible, Enabled and Modifier are kept in fields, so the live label is unaffected by
 * them.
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
	public class DesignerLinkLabel : System.Windows.Forms.LinkLabel
	{
		#region Windows message constants
		private const int WM_LMOUSEDOWN   = 0x0201;
		private const int WM_LBUTTONDBLCLK = 0x0203;		// Left Mouse Button double click
		#endregion
		
		private bool m_CompositeControl;
		private Modifiers m_Modifier = Modifiers.Private;
		/// <summary>
		/// This label is never parented or shown; it only holds whatever cursor is assigned through
		/// this type.
		/// </summary>
		private Label m_DummyProperties = new Label();					// Dummy label from which we intherit and forfeit properties
		private bool m_Visible = true;
		private bool m_Enabled = true;

		public DesignerLinkLabel()
		{
			if (Controls.Count > 0)
			{
				m_CompositeControl = true;
			}
		}
		
		#region Overridden properties
		/// <summary>
		/// Through a Control reference the real cursor is still used, because this member hides the
		/// base one instead of overriding it.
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
			set{}
		}
		[Browsable(false)]
		new public Size Size
		{
			get{return base.Size;} // Return the Label size not the laoded usercontrol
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
		new public string ImageKey
		{
			get{return base.ImageKey;}
			// Key assignments are dropped, while ImageList below passes through in both
			// directions.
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
			// Always reads null and ignores assignments, so no bindings are exposed through this
			// type.
			get{return null;}
			set{}
		}

		[Browsable(false)]
		new public System.Windows.Forms.ContextMenu ContextMenu
		{
			get{return base.ContextMenu;}
			set{base.ContextMenu = value;}
		}
		[Browsable(false)]
		new public ImageList ImageList
		{
			get{return base.ImageList;}
			set{base.ImageList = value;}
		}
		[Browsable(false)]
		new public System.Windows.Forms.LinkArea LinkArea
		{
			// Each read returns a fresh default range with start 0 and length 0, whatever the
			// label's real link range is, and writes are ignored.
			get{return new System.Windows.Forms.LinkArea();}
			set{}
		}

		[Category("Design"),Description("The name of your tool")]
		public string ToolName
		{
			// Editing the tool name renames the control itself.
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
			// The arrow is applied to the shown cursor before base parent-change handling runs.
			base.Cursor = Cursors.Arrow; // Reset any load cursors
			base.OnParentChanged (e);
		}
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{		
					// Intercept the mouse down and double click so that we can handle them
				case WM_LMOUSEDOWN:
					// The low word of LParam is the client X and the high word is the client Y.
					// For example, 0x00500020 gives X 32 and Y 80.
					int lParam = (int) m.LParam;
					// Because the mask is an unsigned constant, this is computed as a long, so Y
					// is never sign-extended and stays within 0..65535.
					int yPos = (int) ((lParam & 0xFFFF0000) >> 16);
					int xPos = lParam & 0x0000FFFF;
					// Since base.WndProc is not called for this message, the native label does not
					// act on the press; only MouseDown subscribers see it.
					OnMouseDown(new MouseEventArgs(MouseButtons.Left, 0, xPos, yPos, 0));
					break;
				
				// Skipping base.WndProc means no double-click events come from this message.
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
			// Returns the framework type name, for example System.Windows.Forms.LinkLabel.
			return GetType().BaseType.ToString();
		}
	}
}
