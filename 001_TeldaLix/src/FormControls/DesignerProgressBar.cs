using System;
using System.Drawing;
using System.Windows.Forms;

namespace TeldaLix.FormControls
{
	/// <summary>
	/// A UserControl that holds a ProgressBar filling its whole area, so that mouse clicks and
	/// settings can be routed through the wrapper.
	/// </summary>
	public class DesignerProgressBar : System.Windows.Forms.UserControl
	{
		private bool m_CompositeControl=false;
		private TeldaLix.Enumerations.Modifiers m_Modifier=TeldaLix.Enumerations.Modifiers.Private;
		/// <summary>
		/// Lives for as long as the wrapper does; Maximum, Minimum, Step and Value all read and
		/// write straight through to it.
		/// </summary>
		System.Windows.Forms.ProgressBar m_ProgressBar=new ProgressBar();
		private bool m_Visible=true;
		private bool m_Enabled=true;
		/// <summary>
		/// Never shown; the Cursor property stores its value here so neither the wrapper's nor the
		/// child's real cursor changes.
		/// </summary>
		private System.Windows.Forms.Label m_DummyProperties=new System.Windows.Forms.Label();

		public DesignerProgressBar()
		{
			// Adding the child before copying its size means the wrapper starts at the
			// ProgressBar's default size, before docking stretches the child.
			Controls.Add(m_ProgressBar);
			// The width and height are copied one at a time, each before the child is docked.
			Width=m_ProgressBar.Width;
			Height=m_ProgressBar.Height;
			//Make the child control fill up all space
			m_ProgressBar.Dock=DockStyle.Fill;
			//Forces a default cursor for the control, rather than the last child's cursor value
			m_ProgressBar.Cursor=Cursors.Arrow;
			//Add an event handler to reroute the Mouse down event into the child's event method.
			m_ProgressBar.MouseDown+=new MouseEventHandler(GenerateMouseDownEvent);
			//Tell the main host that the control has children
			m_CompositeControl=true;
		}

		#region Additional Public Properties
		/// <summary>
		/// Determines if the control is currently visible
		/// </summary>
		/// 
		[System.ComponentModel.Category("Appearance"),
		System.ComponentModel.Description("Determines whether the control is visible")]
		public bool Visible
		{
			// Only the stored flag changes; the wrapper stays shown on the design surface whatever
			// this holds.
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
			// Writes are ignored, so a saved value can never switch on the wait cursor on the
			// surface.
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
		public new System.Windows.Forms.ImageLayout BackgroundImageLayout
		{
			get{return base.BackgroundImageLayout;}
			set{}
		}
		[System.ComponentModel.Browsable(false)]
		public new ContextMenuStrip ContextMenuStrip
		{
			get{return base.ContextMenuStrip;}
			set{}
		}
		[System.ComponentModel.Browsable(false)]
		public new System.Windows.Forms.Padding Margin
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
		public new System.Windows.Forms.Padding Padding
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
		public new System.Windows.Forms.AutoSizeMode AutoSizeMode
		{
			get{return base.AutoSizeMode;}
			set{}
		}
		[System.ComponentModel.Browsable(false)]
		public new System.Windows.Forms.AutoValidate AutoValidate
		{
			get{return base.AutoValidate;}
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
		public Control WrappedTool
		{
			// Always null, and writes are dropped.
			get{return null;}
			set{}
		}
		[System.ComponentModel.Browsable(false)]
		public string AssemblyPath
		{
			// Always returns this fixed text, and writes are dropped.
			get{return "This Assembly";}
			set{}
		}
		#endregion
		#region Properties that are hidden
		[System.ComponentModel.Browsable(false)]
		public new bool CausesValidation{get{return base.CausesValidation;}}
		[System.ComponentModel.Browsable(false)]
		public new bool TabStop{get{return base.TabStop;}}
		[System.ComponentModel.Browsable(false)]
		public new bool AllowDrop{get{return base.AllowDrop;}}
		[System.ComponentModel.Browsable(false)]
		public new ImeMode ImeMode{get{return base.ImeMode;}}
		[System.ComponentModel.Browsable(false)]
		public new Color BackColor{get{return base.BackColor;}}
		[System.ComponentModel.Browsable(false)]
		public new Font Font{get{return base.Font;}}		
		[System.ComponentModel.Browsable(false)]
		public new Color ForeColor{get{return base.ForeColor;}}
		[System.ComponentModel.Browsable(false)]
		public new RightToLeft RightToLeft{get{return base.RightToLeft;}}
		[System.ComponentModel.Browsable(false)]
		public new Image BackgroundImage{get{return base.BackgroundImage;}}
		[System.ComponentModel.Browsable(false)]
		public new System.Windows.Forms.ScrollableControl.DockPaddingEdges DockPadding{get{return null;}}
		[System.ComponentModel.Browsable(false)]
		public new System.Drawing.Size AutoScrollMinSize{get{return base.AutoScrollMinSize;}}
		[System.ComponentModel.Browsable(false)]
		public new bool AutoScroll{get{return base.AutoScroll;}}
		[System.ComponentModel.Browsable(false)]
		public new System.Drawing.Size AutoScrollMargin{get{return base.AutoScrollMargin;}}
		#endregion
		#region Additional Accessibility Properties
		/// <summary>
		/// The description that will be reported to accessibility clients
		/// </summary>
		/// 
		[System.ComponentModel.Category("Accessibility"),
		System.ComponentModel.Description("The description that will be reported to accessibility clients")]
		public new string AccessibleDescription
		{
			get{return base.AccessibleDescription;}
			set{base.AccessibleDescription=value;}
		}
		/// <summary>
		/// The name that will be reported to accessibility clients
		/// </summary>
		/// 
		[System.ComponentModel.Category("Accessibility"),
		System.ComponentModel.Description("The name that will be reported to accessibility clients")]
		public new string AccessibleName
		{
			get{return base.AccessibleName;}
			set{base.AccessibleName=value;}
		}
		/// <summary>
		/// The role that will be reported to accessibility clients
		/// </summary>
		/// 
		[System.ComponentModel.Category("Accessibility"),
		System.ComponentModel.Description("The role that will be reported to accessibility clients")]
		public new AccessibleRole  AccessibleRole 
		{
			get{return base.AccessibleRole;}
			set{base.AccessibleRole=value;}
		}
		#endregion

		#region Appearance
		/// <summary>
		/// The cursor that appears when the mouse passes over the control
		/// </summary>
		///
		[System.ComponentModel.Category("Appearance"),
		System.ComponentModel.Description("The cursor that appears when the mouse passes over the control")]
		public Cursor Cursor
		{
			// The value lives on the unused label, so the designer can record a cursor while the
			// child keeps its arrow.
			get{return m_DummyProperties.Cursor;}
			set{m_DummyProperties.Cursor=value;}
		}
		[System.ComponentModel.Browsable(false)]
		public new System.Windows.Forms.ContextMenu ContextMenu
		{
			get{return base.ContextMenu;}
			set{base.ContextMenu=value;}
		}
		#endregion
		#region Behaviour
		/// <summary>
		/// The upper bound of the range this ProgressBar is working with
		/// </summary>
		/// 
		[System.ComponentModel.Category("Behavior"),
		System.ComponentModel.Description("The upper bound of the range this ProgressBar is working with")]
		public int Maximum
		{
			get{return m_ProgressBar.Maximum;}
			// The ProgressBar's own range checks apply to every value passed through here.
			set{m_ProgressBar.Maximum=value;}
		}
		/// <summary>
		/// The lower bound that the ProgressBar is working with
		/// </summary>
		/// 
		[System.ComponentModel.Category("Behavior"),
		System.ComponentModel.Description("The lower bound that the ProgressBar is working with")]
		public int Minimum
		{
			get{return m_ProgressBar.Minimum;}
			set{m_ProgressBar.Minimum=value;}
		}
		/// <summary>
		/// The amount to increment the current value of the control when the Step() method is called
		/// </summary>
		/// 
		[System.ComponentModel.Category("Behavior"),
		System.ComponentModel.Description("The amount to increment the current value of the control when the Step() method is called")]
		public int Step
		{
			get{return m_ProgressBar.Step;}
			set{m_ProgressBar.Step=value;}
		}
		/// <summary>
		/// The current value of the ProgressBar
		/// </summary>
		/// 
		[System.ComponentModel.Category("Behavior"),
		System.ComponentModel.Description("The current value of the ProgressBar")]
		public int Value
		{
			get{return m_ProgressBar.Value;}
			// The value must lie between Minimum and Maximum, or the ProgressBar throws.
			set{m_ProgressBar.Value=value;}
		}
		/// <summary>
		/// Determines the index in the TAB order that this control will occupy
		/// </summary>
		/// 
		[System.ComponentModel.Category("Behavior"),
		System.ComponentModel.Description("Determines the index in the TAB order that this control will occupy")]
		public new Int32 TabIndex
		{
			get{return base.TabIndex;}
			// Public again so that TabIndex stays on the grid.
			set{base.TabIndex=value;}
		}

		#endregion
		#region Layout
		/// <summary>
		/// The Anchor of a control
		/// </summary>
		/// 
		[System.ComponentModel.Category("Layout"),
		System.ComponentModel.Description("The Anchor of a control")]
		public new AnchorStyles Anchor
		{
			get{return base.Anchor;}
			set{base.Anchor=value;}
		}
		/// <summary>
		/// The docking location of the control, indicating which borders are docked to the container
		/// </summary>
		/// 
		[System.ComponentModel.Category("Layout"),
		System.ComponentModel.Description("The docking location of the control, indicating which borders are docked to the container")]
		public new DockStyle Dock
		{
			get{return base.Dock;}
			set{base.Dock=value;}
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
		/// Forces the default arrow cursor on the child whenever the control gets a new parent
		/// </summary>
		/// <param name="e">Standard event arguments</param>
		protected override void OnParentChanged(EventArgs e)
		{
			//Forces a default cursor for the control, rather than the last child's cursor value
			m_ProgressBar.Cursor=Cursors.Arrow;
			// The child's cursor is reset before the base handler runs, so any ParentChanged
			// listeners already see the arrow.
			base.OnParentChanged (e);
		}
		/// <summary>
		/// Returns the name of the wrapped child control type
		/// </summary>
		public override string ToString()
		{
			//Set the type returned as that of the child
			return m_ProgressBar.GetType ().ToString ();
		}
		/// <summary>
		/// The handler for the child's mouse down event, we generate a mouse down of our own
		/// </summary>
		/// <param name="sender">The child control</param>
		/// <param name="e">The child's mouse event arguments</param>
		private void GenerateMouseDownEvent(Object sender,MouseEventArgs e)
		{
			//reroute
			OnMouseDown(e);
		}
		#endregion

	}
}
