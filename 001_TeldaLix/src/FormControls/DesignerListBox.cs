/*
 * Adapts a ListBox so it draws normally but does not react to input as a list. A native
 * left-button press is replaced by a MouseDown event built from the packed cursor position,
 * double-clicks are thrown away, and all other window messages go to the base class. Visible,
 * Enabled and Cursor are kept apart from the live control, while layout, formatting and binding
 * properties are hidden from the property grid and largely refuse writes.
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
	public class DesignerListBox : System.Windows.Forms.ListBox
	{
		#region Fields

		private const int	WM_LMOUSEDOWN		= 513;
		private const int	WM_LBUTTONDBLCLK	= 515;

		private bool						m_CompositeControl;
		private Modifiers					m_Modifier					= Modifiers.Private;
		private bool						m_Visible					= true;
		private bool						m_Enabled					= true;
		/// <summary>
		/// Never displayed. It only keeps the Cursor value written through this class, since the
		/// control's own cursor is set to Arrow whenever the parent changes.
		/// </summary>
		private System.Windows.Forms.Label	m_DummyProperties					= new Label();

		#endregion

		#region Constructor

		public DesignerListBox()
		{
			// True only if the control already has children at construction time.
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
		/// Only the field changes; base.Visible is never assigned, so the control remains on
		/// screen. Enabled follows the same pattern.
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
			// Writes are dropped here and in the other empty setters, while the getters still
			// return the base values.
			set { }
		}

		[Browsable(false)]
		public new System.Drawing.Size Size
		{
			get { return base.Size; }
			// Unlike most hidden properties, Size and Location forward writes to the base control.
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
			// Always null regardless of what is assigned, so the list cannot be bound to data
			// through this class.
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
			// An alias for the control's Name.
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
			// Resets the visible cursor to Arrow before the base ParentChanged handling runs.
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
					// LParam packs y in the high word and x in the low word. For LParam
					// 0x00640005, this gives y = 100 and x = 5.
					int x = xy & 0xFFFF;

					// fire onmousedown. This example assumes left button is pressed.
					OnMouseDown(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 0, x, y, 0));
					// Returning skips base.WndProc, so the native list does not process the press.
					// Only MouseDown fires, with Left, zero clicks and zero delta.
					return;
				case WM_LBUTTONDBLCLK:
					// Swallows double-clicks entirely.
					break;
				default:

					// just proceed with base class method
					base.WndProc(ref m);
					break;
			}
	    
		}

		public override string ToString()
		{
			// Returns the base type's full name, for example "System.Windows.Forms.ListBox" for a
			// DesignerListBox.
			return this.GetType().BaseType.ToString();
		}

		#endregion
	}

}
