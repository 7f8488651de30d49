/*
 * Wraps a ComboBox so it shows but does not respond like one. WndProc converts a native
 * left-button press into a plain MouseDown event, discards double-clicks and passes every other
 * message to the base control. Visible, Enabled and Cursor writes land in private fields or an
 * unshown label rather than on the control, and Modifier and ToolName record extra settings.
 * Autocomplete, formatting, layout and binding properties are hidden from the property grid, and
 * most of their setters do nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TeldaLix.Enumerations;

namespace TeldaLix.FormControls
{
	/// <summary>
	/// DesignerControl.
	/// </summary>
	public class DesignerComboBox : System.Windows.Forms.ComboBox
	{
		#region Fields

		private const int	WM_LMOUSEDOWN		= 513;
		private const int	WM_LBUTTONDBLCLK	= 515;

		private bool						m_CompositeControl;
		private Modifiers					m_Modifier					= Modifiers.Private;
		private bool						m_Visible					= true;
		private bool						m_Enabled					= true;
		/// <summary>
		/// Holds only the Cursor value assigned through this class; the label is never added to a
		/// parent.
		/// </summary>
		private System.Windows.Forms.Label	m_DummyProperties					= new Label();

		#endregion

		#region Constructor

		public DesignerComboBox()
		{
			// The flag becomes true only when child controls are present at construction;
			// otherwise it remains false until CompositeControl sets it.
			if( Controls.Count > 0)
			{
				m_CompositeControl = true;
			}
		}

		#endregion

		#region Properties

		public Cursor Cursor
		{
			get { return m_DummyProperties.Cursor; }
			set { m_DummyProperties.Cursor = value; }
		}

		/// <summary>
		/// Stored in a field only, so assigning false here leaves the real control visible; Enabled
		/// below works the same way.
		/// </summary>
		[Category("Appearance")]
		[Description("Determines whether the control is visible")]
		public bool Visible
		{
			get { return m_Visible; }
			set { m_Visible = value; }
		}

		[Category("Appearance")]
		[Description("Determines whether the control is visible")]
		public bool Enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		[Browsable(false)]
		public new bool UseWaitCursor
		{
			get { return base.UseWaitCursor; }
			// The empty setter silently drops assignments; reads return base.UseWaitCursor.
			set { }
		}

		[Browsable(false)]
		public new String FormatString
		{
			get { return base.FormatString; }
			set { }
		}

		[Browsable(false)]
		public new bool FormattingEnabled
		{
			get { return base.FormattingEnabled; }
			set { }
		}

		[Browsable(false)]
		public new AutoCompleteStringCollection AutoCompleteCustomSource
		{
			// The three autocomplete properties keep whatever the base control holds, because
			// writes are discarded, so no suggestion source can be configured through this class.
			get { return base.AutoCompleteCustomSource; }
			set { }
		}

		[Browsable(false)]
		public new AutoCompleteMode AutoCompleteMode
		{
			get { return base.AutoCompleteMode; }
			set { }
		}

		[Browsable(false)]
		public new AutoCompleteSource AutoCompleteSource
		{
			get { return base.AutoCompleteSource; }
			set { }
		}

		[Browsable(false)]
		public new System.Drawing.Size Size
		{
			// Size and Location still pass writes to the base control even though the property
			// grid hides them.
			get { return base.Size; }
			set { base.Size = value; }
		}

		[Browsable(false)]
		public new System.Drawing.Point Location
		{
			get { return base.Location; }
			set { base.Location = value; }
		}

		[Browsable(false)]
		public new ContextMenuStrip ContextMenuStrip
		{
			get { return base.ContextMenuStrip; }
			set { }
		}

		[Browsable(false)]
		public new System.Windows.Forms.Padding Margin
		{
			get { return base.Margin; }
			set { }
		}

		[Browsable(false)]
		public new System.Drawing.Size MaximumSize
		{
			get { return base.MaximumSize; }
			set { }
		}

		[Browsable(false)]
		public new System.Drawing.Size MinimumSize
		{
			get { return base.MinimumSize; }
			set { }
		}

		[Browsable(false)]
		public new System.Windows.Forms.Padding Padding
		{
			get { return base.Padding; }
			set { }
		}

		[Browsable(false)]
		public new bool AutoSize
		{
			get { return base.AutoSize; }
			set { }
		}

		[Browsable(false)]
		public bool CompositeControl
		{
			get { return m_CompositeControl; }
			set { m_CompositeControl = value; }
		}

		[Browsable(false)]
		public new ContextMenu ContextMenu
		{
			get { return base.ContextMenu; }
			set { base.ContextMenu = value; }
		}

		[Browsable(false)]
		public new Object DataSource
		{
			// Always null with writes ignored, as are ValueMember, DisplayMember and DataBindings.
			get { return null; }
			set { }
		}

		[Browsable(false)]
		public new Object ValueMember
		{
			get { return null; }
			set { }
		}

		[Browsable(false)]
		public new Object DisplayMember
		{
			get { return null; }
			set { }
		}

		[Browsable(false)]
		public new ControlBindingsCollection DataBindings
		{
			get { return null; }
			set { }
		}

		[Category("Design")]
		[Description("The name of your tool")]
		public String ToolName
		{
			// Reads and writes the control's Name directly.
			get { return Name; }
			set { Name = value; }
		}

		[Category("Design")]
		[Description("Your required modifier")]
		public Modifiers Modifier
		{
			get { return m_Modifier; }
			set { m_Modifier = value; }
		}
		#endregion

		#region Overides

		protected override void OnParentChanged(EventArgs e)
		{
			// Forces the real cursor to Arrow each time the parent changes, before the base raises
			// ParentChanged.
			base.Cursor = System.Windows.Forms.Cursors.Arrow;
			base.OnParentChanged(e);
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{

			switch (m.Msg)
			{
				case WM_LMOUSEDOWN:

					// get x and y coordinates as 32bit IntPtr
					Int32 xy = (Int32)m.LParam;

					// convert IntPtr to x and y coordinates  
					int y = (int)((xy & 0xFFFF0000) >> 16); 
					// x comes from the low 16 bits and y from the high 16 bits. For LParam
					// 0x001E000A, this gives x = 10 and y = 30.
					int x = xy & 0xFFFF;

					// fire onmousedown. This example assumes left button is pressed.
					OnMouseDown(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 0, x, y, 0));
					// The press never reaches base.WndProc, so the native combo box does not
					// handle it. Only the synthesized MouseDown reaches handlers.
					return;
				case WM_LBUTTONDBLCLK:
					// Double-click messages are consumed with no base call and no event.
					break;
				default:

					// just proceed with base class method
					base.WndProc(ref m);
					break;
			}
	    
		}

		public override string ToString()
		{
			// Gives the parent type's name, which is "System.Windows.Forms.ComboBox" for a
			// DesignerComboBox.
			return this.GetType().BaseType.ToString();
		}
		#endregion

	}
}
