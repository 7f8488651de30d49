using System;


namespace TeldaLix.FormControls
{
	/// <summary>
	/// Design-time wrapper that holds one arbitrary control set through WrappedTool and sends its
	/// mouse-downs up to the designer.
	/// </summary>
	public class DesignerUserControl : System.Windows.Forms.UserControl
	{

		#region Member Variables
		/// <summary>
		/// Null until WrappedTool is set; BackColor checks for null, but ToString does not.
		/// </summary>
		private System.Windows.Forms.Control m_UserControl;
		
		//Modifier
		private TeldaLix.Enumerations.Modifiers m_Modifier = TeldaLix.Enumerations.Modifiers.Private;
		//AssemblyPath
		private string m_AssemblyPath = "";
		/// <summary>
		/// Starts true, unlike the data grid, and nothing in this class changes it.
		/// </summary>
		private bool m_CompositeControl = true;

		// What you see on the form...
		private bool m_Visible = true;

		// Whether you can talk to it or not...
		private bool m_Enabled = true;
		/// <summary>
		/// Hidden label that holds the Cursor value for the property grid, so the real cursor stays
		/// unchanged.
		/// </summary>
		private System.Windows.Forms.Label m_DummyProperties = new System.Windows.Forms.Label();

		#endregion //Member Variables

		#region Constructor/Destructor
		/// <summary>
		/// The Wrapper for a UserControl used at design time...
		/// </summary>
		public DesignerUserControl()
		{
		}
		#endregion //Constructor/Destructor

		#region Public Properties

		/// <summary>
		/// Gets/Sets whether the control is visible or not.
		/// The default value (true) indicates that the control is visible
		/// </summary>
		[System.ComponentModel.Description("Determines whether the control is visible")]
		[System.ComponentModel.Category("Appearance")]
		public bool Visible {
			get {
				return m_Visible;
			}
			set {
				m_Visible = value;
			}
		}

		/// <summary>
		/// Gets/Sets whether the control is enabled or not.
		/// The default value (true) indicates that the control is enabled
		/// </summary>
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.Description("Determines whether the control is visible")]
		public bool Enabled {
			get {
				return m_Enabled;
			}
			set {
				m_Enabled = value;
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public bool UseWaitCursor {
			get {
				return base.UseWaitCursor;
			}
			set {
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public System.Drawing.Size Size {
			get {
				return base.Size;
			}
			set {
				base.Size = value;
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public System.Drawing.Point Location {
			get {
				return base.Location;
			}
			set {
				base.Location = value;
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public System.Windows.Forms.ContextMenuStrip ContextMenuStrip {
			get {
				return base.ContextMenuStrip;
			}
			set {
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public System.Windows.Forms.Padding Margin {
			get {
				return base.Margin;
			}
			set {
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public System.Drawing.Size MaximumSize {
			get {
				return base.MaximumSize;
			}
			set {
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public System.Drawing.Size MinimumSize {
			get {
				return base.MinimumSize;
			}
			set {
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public System.Windows.Forms.Padding Padding {
			get {
				return base.Padding;
			}
			set {
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public bool AutoSize {
			get {
				return base.AutoSize;
			}
			set {
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public System.Windows.Forms.AutoSizeMode AutoSizeMode {
			get {
				return base.AutoSizeMode;
			}
			set {
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public System.Windows.Forms.AutoValidate AutoValidate {
			get {
				return base.AutoValidate;
			}
			set {
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public System.Windows.Forms.ImageLayout BackgroundImageLayout {
			get {
				return base.BackgroundImageLayout;
			}
			set {
			}
		}

		#region Composite Controls
		/// <summary>
		/// Gets/Sets whether or not the control is a composite control...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public bool CompositeControl {
			get {
				return m_CompositeControl;
			}
			set {
				m_CompositeControl = value;
			}
		}
		#endregion //Composite Controls
		
		/// <summary>
		/// Hides the Databinding methods
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public new System.Windows.Forms.ControlBindingsCollection DataBindings {
			get {
				return null;
			}
			set {
			}
		}

		/// <summary>
		/// Gets/Sets the AssemblyPath in use by the Control...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public string AssemblyPath{
			get	{
				return m_AssemblyPath;
			}
			set	{
				m_AssemblyPath=value;
			}
		}

		/// <summary>
		/// Gets/Sets the 'WrappedTool' in use by the COntrol...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public System.Windows.Forms.Control WrappedTool {
			// Meant to be set once. Setting it again adds another child and more MouseDown
			// handlers, and the earlier control is neither removed nor unhooked.
			set {
				// Create the Control that will be wrapped up...
				m_UserControl = value;
			
				// Wrap it in the outer control...
				this.Controls.Add(m_UserControl);

				// Size is copied before docking, so the wrapper takes on the tool's original size
				// and Fill docking does not shrink the tool to the wrapper's default size.
				this.Width = m_UserControl.Width;
				this.Height = m_UserControl.Height;

				m_UserControl.Cursor = System.Windows.Forms.Cursors.Arrow;
				m_UserControl.Dock = System.Windows.Forms.DockStyle.Fill;

				//Get the same behavior from children as we do from parents...
				m_UserControl.MouseDown += new System.Windows.Forms.MouseEventHandler(GenerateMouseDownEvent);
							
				// Only direct children are hooked; clicks on grandchildren do not reach the
				// designer.
				foreach(System.Windows.Forms.Control con in m_UserControl.Controls) {
					// A failure on one child is swallowed so the other children are still hooked.
					try
					{
						con.Cursor = System.Windows.Forms.Cursors.Arrow;
						con.MouseDown += new System.Windows.Forms.MouseEventHandler(GenerateMouseDownEvent);
					}
					catch{}
				}
			}

			get {
				return m_UserControl;
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public bool CausesValidation {
			get {
				return base.CausesValidation;
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public bool TabStop {
			get {
				return base.TabStop;
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public bool AllowDrop {
			get {
				return base.AllowDrop;
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public System.Windows.Forms.ImeMode ImeMode {
			get {
				return base.ImeMode;
			}
		}

		/// <summary>
		/// Gets/Sets the background color of this control...
		/// </summary>
		[System.ComponentModel.Description("The background color of this control")]
		[System.ComponentModel.Category("Appearance")]
		public new System.Drawing.Color BackColor {
			get {
				return base.BackColor;
			}
			set {
				// Colour goes to the wrapped tool too, when there is one, so both match.
				if(m_UserControl != null) {
					m_UserControl.BackColor = value;
				}
				base.BackColor = value;
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public new System.Drawing.Font Font {
			get {
				return base.Font;
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public new System.Drawing.Color ForeColor {
			get {
				return base.ForeColor;
			}
			// Empty setter: ForeColor cannot be changed through the wrapper.
			set {
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public new System.Windows.Forms.RightToLeft RightToLeft {
			get {
				return base.RightToLeft;
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public new System.Drawing.Image BackgroundImage {
			get {
				return base.BackgroundImage;
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public System.Windows.Forms.ScrollableControl.DockPaddingEdges DockPadding {
			get {
				// Always null, so code that reads DockPadding here must check for null.
				return null;
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public new System.Drawing.Size AutoScrollMinSize {
			get {
				return base.AutoScrollMinSize;
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public new bool AutoScroll {
			get {
				return base.AutoScroll;
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public new System.Drawing.Size AutoScrollMargin {
			get {
				return base.AutoScrollMargin;
			}
		}

		/// <summary>
		/// Gets or sets the description used by accessibility aids.
		/// </summary>
		[System.ComponentModel.Description("The description that will be reported to accessibility clients")]
		[System.ComponentModel.Category("Accessibility")]
		public new string AccessibleDescription {
			get {
				return base.AccessibleDescription;
			}
			set {
				base.AccessibleDescription = value;
			}
		}

		/// <summary>
		/// Gets or sets the name used by accessibility aids.
		/// </summary>
		[System.ComponentModel.Description("The name that will be reported to accessibility clients")]
		[System.ComponentModel.Category("Accessibility")]
		public new string AccessibleName {
			get {
				return base.AccessibleName;
			}
			set {
				base.AccessibleName = value;
			}
		}

		/// <summary>
		/// Gets or sets the type of role that this control will identify itself as to accessibility aids.
		/// </summary>
		[System.ComponentModel.Description("The role that will be reported to accessibility clients")]
		[System.ComponentModel.Category("Accessibility")]
		public new System.Windows.Forms.AccessibleRole AccessibleRole {
			get {
				return base.AccessibleRole;
			}
			set {
				base.AccessibleRole = value;
			}
		}

		/// <summary>
		/// Gets/Sets the cursor for this control...
		/// </summary>
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.Description("The cursor that appears when the mouse passes over the control")]
		public new System.Windows.Forms.Cursor Cursor {
			get {
				// Stores the value only; the real cursor is held at Arrow by OnParentChanged and
				// by WrappedTool.
				return m_DummyProperties.Cursor;
			}
			set {
				m_DummyProperties.Cursor = value;
			}
		}
		/// <summary>
		/// Gets/Sets ContextMenu for this control...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public new System.Windows.Forms.ContextMenu ContextMenu {
			get {
				return base.ContextMenu;
			}
			set {
				base.ContextMenu = value;
			}
		}

		/// <summary>
		/// Gets/Sets the TabIndex for this control...
		/// </summary>
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Determines the index in the TAB order that this control will occupy")]
		public new int TabIndex {
			get {
				return base.TabIndex;
			}
			set {
				base.TabIndex = value;
			}
		}

		/// <summary>
		/// Gets/Sets the Anchor for this control...
		/// </summary>
		[System.ComponentModel.Category("Layout")]
		[System.ComponentModel.Description("The Anchor of a control")]
		public new System.Windows.Forms.AnchorStyles Anchor {
			get {
				return base.Anchor;
			}
			set {
				base.Anchor = value;
			}
		}

		/// <summary>
		/// Gets/Sets the Dock for this control...
		/// </summary>
		[System.ComponentModel.Category("Layout")]
		[System.ComponentModel.Description("The docking location of the control, indicating which borders are docked to the container")]
		public new System.Windows.Forms.DockStyle Dock {
			get {
				return base.Dock;
			}
			set {
				base.Dock = value;
			}
		}

		/// <summary>
		/// Gets/Sets the name of the control.
		/// </summary>
		[System.ComponentModel.Category("Design")]
		[System.ComponentModel.Description("The name of your tool")]
		public string ToolName{
			get	{
				return Name;
			}
			set	{
				Name=value;
			}
		}

		/// <summary>
		/// Gets or sets the Modifier for extended Tools...
		/// The default is Private...
		/// </summary>
		[System.ComponentModel.Description("Your required modifier")]
		[System.ComponentModel.Category("Design")]
		public TeldaLix.Enumerations.Modifiers Modifier	{
			get {
				return m_Modifier;
			}
			set	{
				m_Modifier=value;
			}
		}

		#endregion //Public Properties

		#region Protected Methods
		/// <summary>
		/// OnParentChanged forces the cursor to an arrow...
		/// </summary>
		/// <param name="e"></param>
		protected override void OnParentChanged(EventArgs e)
		{
			base.Cursor = System.Windows.Forms.Cursors.Arrow;
			base.OnParentChanged (e);
		}
		/// <summary>
		/// Hides the ToString method...you shouldnt use this...
		/// </summary>
		public override string ToString() {
			// Throws NullReferenceException if WrappedTool has not been set yet.
			return m_UserControl.GetType().ToString();
		}
		#endregion //Protected Methods

		#region Private Methods
		/// <summary>
		/// Sends mouse-downs from the tool and its direct children to the wrapper, so the designer
		/// selects the wrapper and not the inner control.
		/// </summary>
		private void GenerateMouseDownEvent(object sender, System.Windows.Forms.MouseEventArgs e) {
			this.OnMouseDown(e);
		}
		#endregion //Private Methods
	}

}
