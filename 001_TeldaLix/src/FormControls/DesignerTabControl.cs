using System;

namespace TeldaLix.FormControls
{
	/// <summary>
	/// DesignerTabControl hides the full implementation of the .NET TabControl
	/// control. The goal here is to present a consistent set of design time features
	/// to the end user...what they will see in this control...are the TabPages
	/// </summary>	
	public class DesignerTabControl : System.Windows.Forms.UserControl
	{

		#region Member Variables
		/// <summary>
		/// True while the wrapped TabControl has no pages; TabPage_ControlAdded sets it false and
		/// TabPage_ControlRemoved sets it back when the last page goes.
		/// </summary>
		private bool m_CompositeControl;

		// The default modifier...
		private TeldaLix.Enumerations.Modifiers m_Modifier = TeldaLix.Enumerations.Modifiers.Private;

		// What you see on the form...
		private bool m_Visible = true;

		// Whether you can talk to it or not...
		private bool m_Enabled = true;

		/// <summary>
		/// Not referenced anywhere in this class.
		/// </summary>
		private System.Windows.Forms.Label m_CTestLabel = new System.Windows.Forms.Label();

		// The tab control on which all child tabpages reside...
		private System.Windows.Forms.TabControl m_TabControl = new System.Windows.Forms.TabControl();
		
		// A collection of the tabpages controlled by this control...
		private TeldaLix.Collections.GenericCollection m_DesignerTabPagesCollection = new TeldaLix.Collections.GenericCollection(new DesignerTabPage());
		/// <summary>
		/// Hidden label that holds the Cursor value for the property grid, so editing it never
		/// changes the live control.
		/// </summary>
		private System.Windows.Forms.Label m_DummyProperties = new System.Windows.Forms.Label();

		#endregion //Member Variables

		#region Constructor/Destructor

		/// <summary>
		/// The Wrapped TabControl control used by the DesignerTabControl...
		/// </summary>
		public DesignerTabControl()
		{			
			// Borderless child form added after the tab control. It exists so that MouseDown on it
			// is passed on through TestForm_MouseDown.
			System.Windows.Forms.Form TestForm = new System.Windows.Forms.Form();
			TestForm.Dock = System.Windows.Forms.DockStyle.Fill;
			// A Form must stop being top-level before it can be added to another control's
			// Controls.
			TestForm.TopLevel = false;
			TestForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;			
			// Add order sets z-order and docking order for the two Fill-docked children, so
			// changing it changes which one covers the other.
			this.Controls.Add(m_TabControl);			
			this.Controls.Add(TestForm);
			this.Cursor = System.Windows.Forms.Cursors.Arrow;
			// Show is called only after the form has been added to its parent, so it shows as a
			// child window.
			TestForm.Show();						
			m_TabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			m_TabControl.SelectedIndexChanged += new EventHandler(SelectedIndexChanged);
			// ControlAdded and ControlRemoved on the TabControl fire once for each page added or
			// removed.
			m_TabControl.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.TabPage_ControlAdded);
			m_TabControl.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.TabPage_ControlRemoved);
			// Set after the handlers are attached; it stays true until the first page is added.
			m_CompositeControl = true;
			// Pages added through the collection editor reach the TabControl only through this
			// handler.
			m_DesignerTabPagesCollection.ObjectAdded += new TeldaLix.Collections.ObjectAddedEventHandler(m_DesignerTabControlTabPagesCollection_ObjectAdded);
			TestForm.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TestForm_MouseDown);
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
		[System.ComponentModel.Description("Determines whether the control is visible")]
		[System.ComponentModel.Category("Appearance")]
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
		/// Gets/Sets the Image List in use by the tab control...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public System.Windows.Forms.ImageList ImageList {
			get {
				// Kept off the property grid but still passed on to the inner control for code
				// access.
				return m_TabControl.ImageList;
			}
			set {
				m_TabControl.ImageList = value;
			}
		}

		/// <summary>
		/// Gets the Wrapped Tab Control...for logic access...
		/// </summary>
		/// <returns>The Wrapped control...</returns>
		[System.ComponentModel.Browsable(false)]
		public System.Windows.Forms.TabControl WrappedTabControl {
			get {
				return m_TabControl;
			}
		}

		/// <summary>
		/// Gets/Sets the TabPages in this control...
		/// </summary>
		[System.ComponentModel.Category("Misc")]
		[System.ComponentModel.Editor(typeof(TeldaLix.Dialogs.CollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[System.ComponentModel.Description("A collection of TabPages")]
		public TeldaLix.Collections.GenericCollection TabPages {
			get {
				return m_DesignerTabPagesCollection;
			}
			set {
				// The ObjectAdded handler moves to the new collection, so additions to it update
				// the tabs.
				if(m_DesignerTabPagesCollection != null) {
					m_DesignerTabPagesCollection.ObjectAdded -= new TeldaLix.Collections.ObjectAddedEventHandler(m_DesignerTabControlTabPagesCollection_ObjectAdded);
				}
				m_DesignerTabPagesCollection = value;
				if(m_DesignerTabPagesCollection != null) {
					m_DesignerTabPagesCollection.ObjectAdded += new TeldaLix.Collections.ObjectAddedEventHandler(m_DesignerTabControlTabPagesCollection_ObjectAdded);
				}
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
				// Always null, so code that reads DataBindings here must check for null.
				return null;
			}
			set {
			}
		}

		/// <summary>
		/// Gets/Sets the Menu to use in this control...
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
		/// Specifies the placement of the tabs
		/// </summary>
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Determines whether the tabs appear on the top, bottom, left or right...")]
		public System.Windows.Forms.TabAlignment Alignment {
			get {
				return m_TabControl.Alignment;
			}
			set {
				m_TabControl.Alignment = value;
			}
		}

		/// <summary>
		/// Specifies how the tabs are painted
		/// </summary>
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Indicates whether the tabs are painted as buttons or regular tabs.")]
		public System.Windows.Forms.TabAppearance Appearance {
			get {
				return m_TabControl.Appearance;
			}
			set {
				m_TabControl.Appearance = value;
			}
		}

		/// <summary>
		/// Specifies who paints the captions
		/// </summary>
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Indicates whether the system or user paints the captions.")]
		public System.Windows.Forms.TabDrawMode DrawMode {
			get {
				return m_TabControl.DrawMode;
			}
			set {
				m_TabControl.DrawMode = value;
			}
		}

		/// <summary>
		/// Specifies whether the tabs change when the mouse passes over them
		/// </summary>
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Indicates whether the tabs visually change when the mouse passes over...")]
		public bool HotTrack {
			get {
				return m_TabControl.HotTrack;
			}
			set {
				m_TabControl.HotTrack = value;
			}
		}

		/// <summary>
		/// Specifies the size of the tabs
		/// </summary>
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Determines the width of fixed-width or owner-draw tabs and the height of all tabs.")]
		public System.Drawing.Size ItemSize {
			get {
				return m_TabControl.ItemSize;
			}
			set {
				m_TabControl.ItemSize = value;
			}
		}

		/// <summary>
		/// Specifies the extra space around the text/image in the tabs
		/// </summary>
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Indicates how much extra space should be added around the text/image in the tab, if the DrawMode property value is Fixed.")]
		public System.Drawing.Point Padding {
			get {
				return m_TabControl.Padding;
			}
			set {
				m_TabControl.Padding = value;
			}
		}

		/// <summary>
		/// Specifies whether tooltips are shown for the tabs
		/// </summary>
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Indicates whether tooltips should be shown for tabs that have their tooltips set.")]
		public bool ShowToolTips {
			get {
				return m_TabControl.ShowToolTips;
			}
			set {
				m_TabControl.ShowToolTips = value;
			}
		}

		/// <summary>
		/// Specifies how the tabs are sized
		/// </summary>
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Indicates how tabs are sized.")]
		public System.Windows.Forms.TabSizeMode SizeMode {
			get {
				return m_TabControl.SizeMode;
			}
			set {
				m_TabControl.SizeMode = value;
			}
		}

		/// <summary>
		/// Gets/Sets the background color of the tab control
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public new System.Drawing.Color BackColor {
			get {
				// Passed to the inner TabControl; the wrapper's own BackColor is left unchanged.
				return m_TabControl.BackColor;
			}
			set {
				m_TabControl.BackColor = value;
			}
		}

		/// <summary>
		/// Gets/Sets the background image of the tab control
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public new System.Drawing.Image BackgroundImage {
			get {
				return m_TabControl.BackgroundImage;
			}
			set {
				m_TabControl.BackgroundImage = value;
			}
		}

		/// <summary>
		/// Gets/Sets the foreground color of the tab control
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public new System.Drawing.Color ForeColor {
			get {
				return m_TabControl.ForeColor;
			}
			set {
				m_TabControl.ForeColor = value;
			}
		}

		/// <summary>
		/// Gets/Sets the cursor for this control...
		/// </summary>
		
		public System.Windows.Forms.Cursor Cursor {
			get {
				// Stores the value only; the real cursor is always reset to Arrow by
				// OnParentChanged.
				return m_DummyProperties.Cursor;
			}

			set {
				m_DummyProperties.Cursor = value;
			}
		}
		
		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public System.Windows.Forms.Control WrappedTool {
			get {
				// Returns null and ignores sets; only DesignerUserControl really wraps a tool.
				return null;
			}
			set {
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public new System.Drawing.Size AutoScrollMinSize {
			get {
				// Getter only, so the designer cannot change scrolling on the wrapper.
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
		public string AssemblyPath{
			get	{
				// Fixed text; the setter drops any value, since this control is built in and is
				// not loaded from an external assembly.
				return "This Assembly";
			}
			set	{
			}
		}

		/// <summary>
		/// Gets/Sets the name of the control.
		/// </summary>
		[System.ComponentModel.Category("Design")]
		[System.ComponentModel.Description("The name of your tool")]
		public string ToolName{
			get {
				return Name;
			}
			set {
				Name=value;
			}
		}

		/// <summary>
		/// Gets or sets the Modifier for extended Tools...
		/// The default is Private...
		/// </summary>
		[System.ComponentModel.Category("Design")]
		[System.ComponentModel.Description("Your required modifier")]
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
			// Reports System.Windows.Forms.TabControl and not the wrapper's own type name.
			return m_TabControl.GetType().ToString();
		}
		#endregion //Protected Methods

		#region Private Methods
		/// <summary>
		/// A soft way of passing events onto the parent...
		/// </summary>
		private void TestForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.OnMouseDown(e);
		}

		/// <summary>
		/// A soft way of passing events onto the parent...
		/// </summary>
		private void DummyPanelClicked(object sender, System.Windows.Forms.MouseEventArgs e) {
			// Raised by the DummyPanel put on each page, so a click inside a page selects the
			// wrapper in the designer.
			this.OnMouseDown(e);
		}
		/// <summary>
		/// Event executes when the user cuts a tabpage.  Marks the control as a composite
		/// control again if there are no tabpages left...
		/// </summary>
		private void TabPage_ControlRemoved(object sender, System.Windows.Forms.ControlEventArgs e)
		{
			// Fires for any control removed from the TabControl; the flag goes back to true only
			// when no pages are left.
			if(m_TabControl.TabPages.Count == 0) {
				m_CompositeControl = true;
			}
		}

		/// <summary>
		/// Event executes when the user adds a tabpage.  Adds a Dummy panel to the last tabpage,
		/// if it doesn't hold one yet, then clears the composite control flag...
		/// </summary>
		private void TabPage_ControlAdded(object sender, System.Windows.Forms.ControlEventArgs e)
		{
			// Built every time, but only added to the page when that page has no dummy panel yet.
			DummyPanel Panel = new DummyPanel();
			bool Found = false;

			// Assumes the added control is the last page. This only holds when pages are appended;
			// an empty page list makes the index -1.
			for(int i=0;i<m_TabControl.TabPages[m_TabControl.TabPages.Count-1].Controls.Count;i++) {
				// Finds an existing panel by its ToString text, "Dummy Panel", and not by its
				// type, so DummyPanel.ToString must return exactly that.
				if(m_TabControl.TabPages[m_TabControl.TabPages.Count-1].Controls[i].ToString() == "Dummy Panel") {
					Found = true;
				}
			}

			if(Found == false) {
				m_TabControl.TabPages[m_TabControl.TabPages.Count-1].Controls.Add(Panel);
				// Moving the panel to the highest child index puts it at the back of the z-order,
				// behind the page's other controls.
				m_TabControl.TabPages[m_TabControl.TabPages.Count-1].Controls.SetChildIndex(Panel,m_TabControl.TabPages[m_TabControl.TabPages.Count-1].Controls.Count-1);
				// Hooked only on a panel newly added here; pages that already had one keep their
				// earlier handler.
				Panel.MouseDown += new System.Windows.Forms.MouseEventHandler(DummyPanelClicked);
			}
			
			// Cleared on every add, even when the panel already existed.
			m_CompositeControl = false;
		}

		/// <summary>
		/// A soft way of passing events onto the parent...
		/// </summary>
		private void SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Switching tabs is reported as a left-button MouseDown at (0,0) so the designer
			// reselects the wrapper.
			this.OnMouseDown(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 0, 0, 0, 0));
		}

		/// <summary>
		/// Event executes after a new tabpage is added to the DesignerTabPagesCollection.
		/// This ensures that the wrapped control is properly updated with the new pages...
		/// </summary>
		private void m_DesignerTabControlTabPagesCollection_ObjectAdded(object sender, EventArgs e)
		{
			// Clearing and re-adding every page keeps the tab order the same as the collection and
			// stops duplicates. Each add fires ControlAdded again.
			m_TabControl.TabPages.Clear();

			foreach(object obj in m_DesignerTabPagesCollection) {
				m_TabControl.TabPages.Add((DesignerTabPage)obj);
			}
		}

		#endregion //Private Methods

		#region Public Methods
		/// <summary>
		/// The designer (outside this code...) cannot kill its references to this control.
		/// This leaves it as a Design time wrapper, and kills off memory used by the designer time at run time...
		/// Essentially, a mixture of design time and running time...
		/// </summary>
		public void KillEvent() {
			try {
				// Only the collection handler is detached; the tab control and form handlers stay
				// attached. Any exception is swallowed.
				m_DesignerTabPagesCollection.ObjectAdded -= new TeldaLix.Collections.ObjectAddedEventHandler(m_DesignerTabControlTabPagesCollection_ObjectAdded);
			} catch {}
		}
		#endregion
	}
}
