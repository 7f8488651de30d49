using System;


namespace TeldaLix.FormControls
{
	/// <summary>
	/// Design-time wrapper around DataGrid. Visible, Enabled, Cursor and several layout properties
	/// are shadowed so the property grid edits stored values instead of the live grid, which stays
	/// visible, enabled and arrow-cursored on the design surface.
	/// </summary>
	public class DesignerDataGrid : System.Windows.Forms.DataGrid
	{

		#region Member Variables

		//Win32 constants
		private const int WM_LMOUSEDOWN=513;
		/// <summary>
		/// WM_LBUTTONDOWN (0x0201) and WM_LBUTTONDBLCLK (0x0203) in decimal; WndProc matches on
		/// these exact values.
		/// </summary>
		private const int WM_LBUTTONDBLCLK=515;
		/// <summary>
		/// Stays false unless the grid already has child controls once the base constructor has
		/// run.
		/// </summary>
		private bool m_CompositeControl;

		// The default modifier...
		private TeldaLix.Enumerations.Modifiers m_Modifier = TeldaLix.Enumerations.Modifiers.Private;
		/// <summary>
		/// The prototype passed in is a DesignerDataGridTableStyle; ObjectAdded copies every item
		/// into the grid's real TableStyles, so items must cast to that type.
		/// </summary>
		private TeldaLix.Collections.GenericCollection m_DesignerDataGridTableStyleCollection = new TeldaLix.Collections.GenericCollection(new DesignerDataGridTableStyle());
		private bool m_Visible = true;
		private bool m_Enabled = true;
		/// <summary>
		/// Hidden label used only to store the Cursor value shown in the property grid, so editing
		/// it never changes the cursor of the live grid.
		/// </summary>
		private System.Windows.Forms.Label m_DummyProperties = new System.Windows.Forms.Label();

		#endregion //Member Variables

		#region Constructor/Destructor

		/// <summary>
		/// The Wrapped Data Grid control used by the DesignerDataGrid...
		/// </summary>
		public DesignerDataGrid()
		{
			// Without this handler, styles added through the property grid would never reach the
			// grid's own TableStyles.
			m_DesignerDataGridTableStyleCollection.ObjectAdded += new TeldaLix.Collections.ObjectAddedEventHandler(m_DesignerDataGridTableStyleCollection_ObjectAdded);

			// Child controls created by the base DataGrid, such as its scroll bars, already exist
			// at this point, so the flag is set from that count.
			if(this.Controls.Count > 0) {
				m_CompositeControl = true;
			}

			// Set through base so the value goes to the real control and not the stored Cursor
			// property below.
			base.Cursor = System.Windows.Forms.Cursors.Arrow;
		}
		#endregion //Constructor/Destructor

		#region Public Properties



		/// <summary>
		/// Not declared with new, so it hides Control.Cursor only when reached through a
		/// DesignerDataGrid reference; reading through a Control reference still gets the real
		/// cursor.
		/// </summary>
		public System.Windows.Forms.Cursor Cursor {
			get {
				return m_DummyProperties.Cursor;
			}

			set {
				m_DummyProperties.Cursor = value;
			}
		}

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
				// Only stored; the grid itself stays visible on the design surface whatever value
				// is set here.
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
				// Only stored; the grid keeps taking clicks so the designer can still select it.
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
			// Empty setter: values written by the designer or serializer are dropped and the base
			// value is kept.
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
		/// Gets/Sets the TableStyles in this control......
		/// </summary>
		[System.ComponentModel.Description("A collection of TableStyles")]
		[System.ComponentModel.Editor(typeof(TeldaLix.Dialogs.CollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[System.ComponentModel.Category("Appearance")]
		public TeldaLix.Collections.GenericCollection TableStyles {
			get {
				return m_DesignerDataGridTableStyleCollection;
			}
			set {
				// Replacing the collection leaves the ObjectAdded handler on the old instance, so
				// later additions to the new one do not reach the grid.
				m_DesignerDataGridTableStyleCollection = value;
			}
		}

		/// <summary>
		/// Gets/Sets the name of the control.
		/// </summary>
		[System.ComponentModel.Category("Design")]
		[System.ComponentModel.Description("The name of your tool")]
		public string ToolName{
			get	{
				// Same value as Control.Name, shown under the Design category.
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
		[System.ComponentModel.Category("Design")]
		[System.ComponentModel.Description("Your required modifier")]
		public TeldaLix.Enumerations.Modifiers Modifier {
			get {
				return m_Modifier;
			}
			set	{
				m_Modifier=value;
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public new object DataSource	{
			get	{
				return base.DataSource;
			}
			set	{
				base.DataSource=value;
			}
		}

		/// <summary>
		/// Hides this inherited property...
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public new string DataMember	{
			get	{
				return base.DataMember;
			}
			set	{
				base.DataMember=value;
			}
		}
		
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
		#endregion //Public Properties


		#region Protected Methods
		/// <summary>
		/// Raises the <see cref="Control.MouseEnter" /> event and sets the cursor.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data. </param>
		protected override void OnMouseEnter(EventArgs e)
		{
			// Reset on every entry because a child or the designer may have changed the real
			// cursor.
			base.Cursor = System.Windows.Forms.Cursors.Arrow;
			base.OnMouseEnter (e);
		}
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
		/// Used to simulate clicks asoon as they are done in the main window.  Users dont have to click twice...
		/// Double clicks are swallowed.
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref System.Windows.Forms.Message m) {
			switch(m.Msg) {
				case WM_LMOUSEDOWN:
					// LParam packs client coordinates: the low word is X and the high word is Y.
					// For example, 0x00320014 gives X = 20 and Y = 50.
					int Position = m.LParam.ToInt32( );
					// The mask keeps the high 16 bits; Position is widened to long, so a negative
					// value sign-extends before the mask and the result still fits in 0..65535.
					int Y = (int)((Position & 4294901760L) >> 16);
					int X = Position & 65535;
					this.OnMouseDown(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 0, X, Y, 0));
					break;
				// Swallowed, so double-clicking never reaches the base grid.
				case WM_LBUTTONDBLCLK:
					break;
				default:
					base.WndProc (ref m);
					break;
			}
		}

		/// <summary>
		/// Hides the ToString method...you shouldnt use this...
		/// </summary>
		public override string ToString() {
			// Reports the base type name, System.Windows.Forms.DataGrid, and not the wrapper's own
			// name.
			return this.GetType().BaseType.ToString();
		}
		#endregion //Protected Methods

		#region Private Methods
		/// <summary>
		/// Event executes after a new TableStyle is added to the TableStyles collection.
		/// This ensures that the wrapped control is properly updated with the new TableStyles...
		/// </summary>
		private void m_DesignerDataGridTableStyleCollection_ObjectAdded(object sender, EventArgs e)
		{
			// Rebuilt from scratch each time, so the grid always matches the collection's order
			// and contents.
			base.TableStyles.Clear();

			foreach(object obj in m_DesignerDataGridTableStyleCollection) {
				base.TableStyles.Add((DesignerDataGridTableStyle)obj);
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
				// Unsubscribing with a new delegate of the same target and method removes the
				// earlier one; any exception is swallowed.
				m_DesignerDataGridTableStyleCollection.ObjectAdded -= new TeldaLix.Collections.ObjectAddedEventHandler(m_DesignerDataGridTableStyleCollection_ObjectAdded);
			} catch {}
		}
		#endregion
	}

}
