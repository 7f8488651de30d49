using System;
using System.Windows.Forms;
namespace TeldaLix.FormControls
{
	/// <summary>
	/// Summary description for DesignerSplitter.
	/// </summary>
	public class DesignerSplitter : Splitter
	{

		/// <summary>
		/// 0x0201 is the standard Windows left-button-down message; WndProc turns it into a
		/// MouseDown for the host instead of letting a drag start.
		/// </summary>
		private const int WM_LMOUSEDOWN=0x0201;
		/// <summary>
		/// 0x0203 is the standard left double-click message; WndProc drops it.
		/// </summary>
		private const int WM_LBUTTONDBLCLK=0x0203;
		private bool m_CompositeControl=false;
		private TeldaLix.Enumerations.Modifiers m_Modifier=TeldaLix.Enumerations.Modifiers.Private;
		private bool m_Visible=true;
		private bool m_Enabled=true;
		/// <summary>
		/// Never shown; the Cursor property stores its value here so the splitter's real cursor is
		/// left alone.
		/// </summary>
		private System.Windows.Forms.Label m_DummyProperties=new System.Windows.Forms.Label();
		public DesignerSplitter()
		{
			//Set the backcolor to show the control on the form
			base.BackColor=System.Drawing.Color.Black;
			//The only automated way to tell if the contorl is composite is to check if it has child controls
			//at creation
			if(Controls.Count>0)
			{
				// Stays false for a plain splitter with no child controls.
				m_CompositeControl=true;
			}
		}
		/// <summary>
		/// This hides the splitter's own Cursor, which the base control uses for its resize cursor;
		/// the value set here is only kept on the label.
		/// </summary>
		public Cursor Cursor {get{return m_DummyProperties.Cursor;}set{m_DummyProperties.Cursor=value;}}
		#region AmbientProperties
		[System.ComponentModel.Browsable(false)]
		public new System.Drawing.Color BackColor
		{
			get{return base.BackColor;}
			// Writes are ignored, so the black set in the constructor always stays and the
			// splitter can always be seen on the surface.
			set{}
		}
		#endregion
		#region Additional Public Properties
		/// <summary>
		/// Determines if the control is currently visible
		/// </summary>
		/// 
		[System.ComponentModel.Category("Appearance"),
		System.ComponentModel.Description("Determines whether the control is visible")]
		public bool Visible
		{
			// Only the stored flag changes; the splitter stays shown on the design surface
			// whatever this holds.
			get{return m_Visible;}
			set{m_Visible=value;}
		}
		/// <summary>
		/// Determines if the control is currently enabled
		/// </summary>
		/// 
		[System.ComponentModel.Category("Appearance"),
		System.ComponentModel.Description("Determines whether the control is visible")]
		public bool Enabled
		{
			get{return m_Enabled;}
			set{m_Enabled=value;}
		}
		#endregion
		#region Properties that are not applicable
		[System.ComponentModel.Browsable(false)]
		public new bool UseWaitCursor
		{
			get{return base.UseWaitCursor;}
			set{}
		}
		[System.ComponentModel.Browsable(false)]
		public new System.Drawing.Size Size
		{
			get{return base.Size;}
			set{base.Size=value;}
		}
		[System.ComponentModel.Browsable(false)]
		public new System.Drawing.Point Location
		{
			get{return base.Location;}
			set{base.Location=value;}
		}

		[System.ComponentModel.Browsable(false)]
		public new ContextMenuStrip ContextMenuStrip
		{
			get{return base.ContextMenuStrip;}
			set{}
		}
		[System.ComponentModel.Browsable(false)]
		public new Padding Margin
		{
			get{return base.Margin;}
			set{}
		}
		[System.ComponentModel.Browsable(false)]
		public new System.Drawing.Size MaximumSize
		{
			get{return base.MaximumSize;}
			set{}
		}
		[System.ComponentModel.Browsable(false)]
		public new System.Drawing.Size MinimumSize
		{
			get{return base.MinimumSize;}
			set{}
		}
		[System.ComponentModel.Browsable(false)]
		public new Padding Padding
		{
			get{return base.Padding;}
			set{}
		}
		[System.ComponentModel.Browsable(false)]
		public new bool AutoSize
		{
			get{return base.AutoSize;}
			set{}
		}
		[System.ComponentModel.Browsable(false)]
		public bool CompositeControl
		{
			get{return m_CompositeControl;}
			set{m_CompositeControl=value;}
		}
		[System.ComponentModel.Browsable(false)]
		public new ControlBindingsCollection DataBindings
		{
			// Always null, so nothing on the surface can bind to data; callers must handle a null
			// collection.
			get{return null;}
			set{}
		}
		[System.ComponentModel.Browsable(false)]
		public new System.Windows.Forms.ContextMenu ContextMenu
		{
			get{return base.ContextMenu;}
			set{base.ContextMenu=value;}
		}
		#endregion
		#region Additional Iterface for Main Host
		/// <summary>
		/// Determines the ToolName that will appear in the Runna Toolbox button
		/// </summary>
		/// 
		[System.ComponentModel.Category("Design"),
		System.ComponentModel.Description("The name of your tool")]
		public string ToolName
		{
			get{return Name;}
			set{Name=value;}
		}
		/// <summary>
		/// Determines the Modifier that will appear in the Runna Toolbox button
		/// </summary>
		/// 
		[System.ComponentModel.Category("Design"),
		System.ComponentModel.Description("Your required modifier")]
		public TeldaLix.Enumerations.Modifiers Modifier
		{
			get{return m_Modifier;}
			set{m_Modifier=value;}
		}
		#endregion
		#region AbsoluteMethods
		/// <summary>
		/// Forces the default arrow cursor whenever the control gets a new parent
		/// </summary>
		/// <param name="e">Standard event arguments</param>
		protected override void OnParentChanged(EventArgs e)
		{
			// Setting the base cursor on each new parent replaces the splitter's resize cursor
			// with the arrow.
			base.Cursor=Cursors.Arrow;
			base.OnParentChanged (e);
		}
		/// <summary>
		/// Receives the wndproc calls and redirects them appropriately
		/// </summary>
		/// <param name="m">The window message</param>
		protected override void WndProc(ref Message m)
		{
			switch(m.Msg)
			{
				case WM_LMOUSEDOWN:
					int iLParam=(int)m.LParam;
					// The y value sits in the high 16 bits; an lParam of 0x00280010 gives y 40.
					int iY=(int)((iLParam&0xFFFF0000)>>16);//Left 16 bits are the y position
					// The x value sits in the low 16 bits; for 0x00280010 this gives x 16.
					int iX=iLParam&0xFFFF;//Right 16 bits are the x position
					// The message goes no further, so the splitter never starts a resize drag on
					// the surface.
					this.OnMouseDown(new MouseEventArgs(MouseButtons.Left,0,iX,iY,0));
					break;
				case WM_LBUTTONDBLCLK:
					// Double-clicks are dropped rather than passed on.
					break;
				default:
					base.WndProc (ref m);
					break;
			}
		}
		/// <summary>
		/// Returns the name of the standard control type this control wraps
		/// </summary>
		public override string ToString()
		{
			// Reports the wrapped standard type, Splitter, to the host.
			return GetType().BaseType.ToString ();
		}
		#endregion
	}
}
