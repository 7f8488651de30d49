using System;
using System.ComponentModel;
using System.Windows.Forms;
using TeldaLix.Enumerations;

namespace TeldaLix.FormControls
{
	/// <summary>
	/// DesignerControl.
	/// </summary>
	public class DesignerCheckedListBox : System.Windows.Forms.CheckedListBox
	{
		#region Fields

		private const int	WM_LMOUSEDOWN		= 513;
		private const int	WM_LBUTTONDBLCLK	= 515;

		private bool						m_CompositeControl;
		private Modifiers					m_Modifier					= Modifiers.Private;
		private bool						m_Visible					= true;
		private bool						m_Enabled					= true;
		/// <summary>
		/// Never parented or shown. It only stores the value written through Cursor, because the
		/// control's own cursor is reset to Arrow in OnParentChanged.
		/// </summary>
		private System.Windows.Forms.Label	m_DummyProperties					= new Label();


		#endregion

		#region Constructor

		public DesignerCheckedListBox()
		{
			// Set only if child controls already exist when the constructor runs; otherwise it
			// stays false until written through CompositeControl.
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
		/// Visible and Enabled live only in fields and never touch base.Visible or base.Enabled, so
		/// the control stays shown and usable whatever is stored here.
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
			// Empty setters like this one discard every write, while the getter still reports the
			// base control's value.
			set { }
		}

		[Browsable(false)]
		public new System.Drawing.Size Size
		{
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
		public new string FormatString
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
			// Always returns null and ignores writes, so no data source can be attached through
			// this property.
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
					// The low word is x and the high word is y, each in 0..65535. For example,
					// LParam 0x00140032 gives y = 0x14 = 20 and x = 0x32 = 50.
					int x = xy & 0xFFFF;

					// fire onmousedown. This example assumes left button is pressed.
					OnMouseDown(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 0, x, y, 0));
					// Returning here keeps the press away from base.WndProc, so the native control
					// does not act on it. Handlers only see MouseDown with Left, zero clicks and
					// zero delta.
					return;
				case WM_LBUTTONDBLCLK:
					// Double-clicks are dropped without reaching base.WndProc.
					break;
				default:

					// just proceed with base class method
					base.WndProc(ref m);
					break;
			}
	    
		}

		public override string ToString()
		{
			// For a DesignerCheckedListBox instance this yields
			// "System.Windows.Forms.CheckedListBox".
			return this.GetType().BaseType.ToString();
		}
		#endregion

	}
}
