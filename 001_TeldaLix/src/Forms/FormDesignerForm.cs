/*
 * A form that is not top-level serves as the design surface of a form designer: it sits inset
 * inside its parent, draws a dot grid and keeps a list of the tool controls placed on it. Many
 * inherited properties are hidden with new; some have empty setters, and some store their values
 * in a hidden form, a label or plain fields, so the values a user edits never change the live
 * surface. WndProc takes over left clicks, caption clicks and cursor messages. AddToToolList,
 * RemoveFromToolList and ClearAllTools maintain the tool list, and the DesignerImageList setter
 * pushes an image list into, or clears it out of, every tool on that list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using TeldaLix.FormControls;

namespace TeldaLix.Forms
{

	public class FormDesignerForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Inset on each side: the form is kept at (5,5) and sized to its parent less 10 pixels in
		/// each dimension.
		/// </summary>
		private const int SIZINGTHICKNESS = 5;
		private const int WM_LMOUSEDOWN = 0x201;
		private const int WM_SETCURSOR = 0x20;
		private const int WM_MOUSELEAVE = 0x2A3;
		private const int WM_LBUTTONDBLCLK = 0x203;
		private const int WM_NCLBUTTONDOWN = 0xA1;
		/// <summary>
		/// Starts at 1 and grows by one with each AddToToolList, so three adds give 4;
		/// RemoveFromToolList and ClearAllTools leave it unchanged.
		/// </summary>
		private int m_TotalToolsAdded = 1;
		private int m_Step = 8;
		private DesignerImageList m_DesignerImageList;
		private bool m_Sizing;
		private bool m_AutoScroll;
		private string m_NameSpace = "MyNamespace";
		/// <summary>
		/// While false, WM_SETCURSOR is swallowed; a left click clears it and WM_MOUSELEAVE under a
		/// ToolControl parent sets it again.
		/// </summary>
		private bool m_MouseEnter = true;
		/// <summary>
		/// Visible and Enabled are kept here only, so setting them never hides or disables the
		/// surface itself.
		/// </summary>
		private bool m_Visible = true;
		private bool m_Enabled = true;
		private Cursor m_TempCursor;
		private System.Drawing.Size m_AutoScrollMargin = new System.Drawing.Size(0, 0);
		private System.Drawing.Size m_AutoScrollMinSize = new System.Drawing.Size(0, 0);
		/// <summary>
		/// A form that is never shown; it stores the Cursor, Dock and WindowState values set on
		/// this designer.
		/// </summary>
		private System.Windows.Forms.Form m_FormWindowStateForm = new System.Windows.Forms.Form();
		/// <summary>
		/// A label used only to hold the MaximumSize and MinimumSize values, so they never limit
		/// the surface's own size.
		/// </summary>
		private System.Windows.Forms.Label m_SizeLimitsLabel = new System.Windows.Forms.Label();
		/// <summary>
		/// Each tool added through AddToToolList, in the order added.
		/// </summary>
		private ArrayList m_AllTools = new ArrayList();

		public FormDesignerForm()
		{
			InitForm();
			AddControls();
		}
		public new Cursor Cursor {
			get { return m_FormWindowStateForm.Cursor; }
			set { m_FormWindowStateForm.Cursor = value; }
		}

		public new DockStyle Dock {
			get { return m_FormWindowStateForm.Dock; }
			set { m_FormWindowStateForm.Dock = value; }
		}

		[System.ComponentModel.Description("Determines whether scrollbars will automatically appear if controls are placed outside the control's client area")]
		[System.ComponentModel.Category("Layout")]
		public bool AutoScroll {
			get { return m_AutoScroll; }
			set { m_AutoScroll = value; }
		}

		[System.ComponentModel.Description("The margin around controls during auto scroll")]
		[System.ComponentModel.Category("Layout")]
		public System.Drawing.Size AutoScrollMargin {
			get { return m_AutoScrollMargin; }
			set { m_AutoScrollMargin = value; }
		}

		[System.ComponentModel.Category("Layout")]
		[System.ComponentModel.Description("The minimum logical size for the auto scroll region")]
		public System.Drawing.Size AutoScrollMinSize {
			get { return m_AutoScrollMinSize; }
			set { m_AutoScrollMinSize = value; }
		}

		public new bool Visible {
			get { return m_Visible; }
			set { m_Visible = value; }
		}

		public new bool Enabled {
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		/// <summary>
		/// Browsable(false) hides this from the property grid, and the empty setter drops assigned
		/// values, so only the base value is ever read.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public new bool UseWaitCursor {
			get { return (base.UseWaitCursor); }
			set { // do nothing
			}
		}

		[System.ComponentModel.Browsable(false)]
		public int Step {
			get { return m_Step; }
			set { m_Step = value; }
		}

		[System.ComponentModel.Browsable(false)]
		public new MenuStrip MainMenuStrip {
			get { return (base.MainMenuStrip); }
			set { //do nothing
			}
		}

		[System.ComponentModel.Browsable(false)]
		public new System.Drawing.Size Size {
			get { return (base.Size); }
			set { //do nothing
			}
		}

		[System.ComponentModel.Browsable(false)]
		public new Padding Margin {
			get { return (base.Margin); }
			set { //do nothing
			}
		}

		public new System.Drawing.Size MaximumSize {
			get { return m_SizeLimitsLabel.MaximumSize; }
			set { m_SizeLimitsLabel.MaximumSize = value; }
		}
		public new System.Drawing.Size MinimumSize {
			get { return m_SizeLimitsLabel.MinimumSize; }
			set { m_SizeLimitsLabel.MinimumSize = value; }
		}
		[System.ComponentModel.Browsable(false)]
		public new Padding Padding {
			get { return (base.Padding); }
			set { //do nothing
			}
		}

		[System.ComponentModel.Browsable(false)]
		public new bool AutoSize {
			get { return (base.AutoSize); }
			set { // do nothing
			}
		}

		[System.ComponentModel.Browsable(false)]
		public new AutoSizeMode AutoSizeMode {
			get { return (base.AutoSizeMode); }
			set { //Do nothing
			}
		}

		[System.ComponentModel.Browsable(false)]
		public new ContextMenuStrip ContextMenuStrip {
			get { return (base.ContextMenuStrip); }
			set { // do nothing
			}
		}

		[System.ComponentModel.Browsable(false)]
		public new AutoValidate AutoValidate {
			get { return (base.AutoValidate); }
			set { // do nothing
			}
		}

		[System.ComponentModel.Browsable(false)]
		public new System.Drawing.Point Location {
			get { return (base.Location); }
			set { base.Location = value; }
		}

		[System.ComponentModel.Browsable(false)]
		public bool Sizing {
			set { m_Sizing = value; }
		}
		[System.ComponentModel.Browsable(false)]
		public int TotalToolsAdded {
			get { return m_TotalToolsAdded; }
			set { m_TotalToolsAdded = value; }
		}
		/// <summary>
		/// For each tool, each of the properties ImageList, StateImageList, LargeImageList and
		/// SmallImageList that the tool exposes is pointed at the list's WrappedTool.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public DesignerImageList DesignerImageList {
			set {
				m_DesignerImageList = value;
				if (m_DesignerImageList != null) {
					foreach (object S in m_AllTools) {
						System.ComponentModel.PropertyDescriptor _P = System.ComponentModel.TypeDescriptor.GetProperties(S).Find("ImageList", false);
						if (_P != null) {
							_P.SetValue(S, m_DesignerImageList.WrappedTool);
						}
						_P = System.ComponentModel.TypeDescriptor.GetProperties(S).Find("StateImageList", false);
						if (_P != null) {
							_P.SetValue(S, m_DesignerImageList.WrappedTool);
						}
						_P = System.ComponentModel.TypeDescriptor.GetProperties(S).Find("LargeImageList", false);
						if (_P != null) {
							_P.SetValue(S, m_DesignerImageList.WrappedTool);
						}
						_P = System.ComponentModel.TypeDescriptor.GetProperties(S).Find("SmallImageList", false);
						if (_P != null) {
							_P.SetValue(S, m_DesignerImageList.WrappedTool);
						}
					}
				} else {
					// Clearing also sets ImageIndex to -1, so no tool keeps an index into the list
					// that has gone.
					foreach (object S in m_AllTools) {
						System.ComponentModel.PropertyDescriptor _P = System.ComponentModel.TypeDescriptor.GetProperties(S).Find("ImageList", false);
						if (_P != null) {
							_P.SetValue(S, null);
						}
						_P = System.ComponentModel.TypeDescriptor.GetProperties(S).Find("StateImageList", false);
						if (_P != null) {
							_P.SetValue(S, null);
						}
						_P = System.ComponentModel.TypeDescriptor.GetProperties(S).Find("LargeImageList", false);
						if (_P != null) {
							_P.SetValue(S, null);
						}
						_P = System.ComponentModel.TypeDescriptor.GetProperties(S).Find("SmallImageList", false);
						if (_P != null) {
							_P.SetValue(S, null);
						}
						_P = System.ComponentModel.TypeDescriptor.GetProperties(S).Find("ImageIndex", false);
						if (_P != null) {
							_P.SetValue(S, -1);
						}

						// These branches match only tools whose ToString returns exactly that type
						// name, and they reset the per-item indexes that the generic lookup cannot
						// reach.
						if (S.ToString() == "System.Windows.Forms.ToolBar") {
							ToolBar toolbar = (ToolBar)S;
							foreach (ToolBarButton button in toolbar.Buttons) {
								button.ImageIndex = -1;
							}
						} else if (S.ToString() == "System.Windows.Forms.TabControl") {
							// The tool holds the TabControl as its first child control, so the
							// pages are reached through Controls[0].
							Control Ctrl = (Control)S;
							TabControl tab = (TabControl)Ctrl.Controls[0];
							foreach (TabPage page in tab.TabPages) {
								page.ImageIndex = -1;
							}
						} else if (S.ToString() == "System.Windows.Forms.ListView") {
							ListView listview = (ListView)S;
							foreach (ListViewItem item in listview.Items) {
								item.ImageIndex = -1;
								item.StateImageIndex = -1;
							}
							foreach (ColumnHeader coloumn in listview.Columns) {
								coloumn.ImageIndex = -1;
							}
						}
					}
				}
			}
		}

		[System.ComponentModel.Category("Design")]
		[System.ComponentModel.Description("The name of your form")]
		public string FormName {
			get { return this.Name; }
			set { this.Name = value; }
		}

		[System.ComponentModel.Category("Design")]
		[System.ComponentModel.Description("Your Form's namespace")]
		public string Namespace {
			get { return m_NameSpace; }
			set { m_NameSpace = value; }
		}

		[System.ComponentModel.Browsable(false)]
		public new object Tag {
			get { return base.Tag; }
			set { // do nothing
			}
		}

		[System.ComponentModel.Browsable(false)]
		public new System.Windows.Forms.ControlBindingsCollection DataBindings {
			get { return base.DataBindings; }
			set { //do nothing
			}
		}

		[System.ComponentModel.Browsable(false)]
		public new bool IsMdiContainer {
			get { return base.IsMdiContainer; }
			set { // do nothing
			}
		}

		[System.ComponentModel.Browsable(false)]
		public new IButtonControl AcceptButton {
			get { return base.AcceptButton; }
			set { // do nothing
			}
		}

		[System.ComponentModel.Browsable(false)]
		public new IButtonControl CancelButton {
			get { return base.CancelButton; }
			set { // do nothing
			}
		}
		[System.ComponentModel.Browsable(false)]
		public new ScrollableControl.DockPaddingEdges DockPadding {
			get { return base.DockPadding; }
			set { // do nothing
			}
		}
		public new FormWindowState WindowState {
			get { return m_FormWindowStateForm.WindowState; }
			set { m_FormWindowStateForm.WindowState = value; }
		}
		/// <summary>
		/// Always reads as Left, whatever is assigned.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public new AnchorStyles Anchor {
			get { return AnchorStyles.Left; }
			set {
				// do nothing
			}
		}
		[System.ComponentModel.Browsable(false)]
		public System.Windows.Forms.Cursor TempCursor {
			set { // do nothing
			}
		}

		/// <summary>
		/// Left clicks and caption clicks are handled here rather than by the base form, and
		/// double-clicks are swallowed.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg) {
				case WM_LMOUSEDOWN:
					// Under Mono an open context menu of a tool captures the mouse for this form;
					// its clicks must reach the menu through the base handler.
					if (Capture) {
						base.WndProc(ref m);
						break;
					}
					// Suppresses cursor updates until the mouse leaves the form.
					m_MouseEnter = false;
					// The low word of lParam holds x and the high word holds y, both client
					// coordinates: 0x00320064 gives x = 100, y = 50.
					int lparam = (int)m.LParam;
					int y = (int)((lparam & 0xFFFF0000) >> 16);
					int x = lparam & 0xFFFF;
					OnMouseDown(new MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 0, x, y, 0));
					break;
				case WM_NCLBUTTONDOWN:
					try {
						// If the parent is not a ToolControl, the cast throws and the empty catch
						// ignores the click.
						ToolControl T = (ToolControl)this.Parent;
						// When no tool was selected to release, the property grid shows this form
						// instead.
						if (!T.FormDesignerControl.ReleaseSelectedTool()) {
							T.ToolPropertyGrid.SelectedObject = this;
						}
					} catch { }

					// The base handler is not called, so a caption click never starts the default
					// move or activation.
					break;
				case WM_SETCURSOR:
					if (m_MouseEnter) {
						base.WndProc(ref m);
					}
					break;
				// Once the mouse leaves while this is hosted in a ToolControl, cursor messages are
				// let through again.
				case WM_MOUSELEAVE:
					if (Parent.GetType().Name == "ToolControl") {
						base.WndProc(ref m);
						m_MouseEnter = true;
					}
					break;
				case WM_LBUTTONDBLCLK:
					break;
				default:
					base.WndProc(ref m);
					break;
			}
		}

		protected override void OnCursorChanged(System.EventArgs e)
		{
			base.OnCursorChanged(e);
		}

		/// <summary>
		/// Every close request is cancelled, so the surface stays open until it is disposed.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = true;
			base.OnClosing(e);
		}

		/// <summary>
		/// Any move snaps the form back to the inset origin.
		/// </summary>
		protected override void OnMove(System.EventArgs e)
		{
			Location = new System.Drawing.Point(SIZINGTHICKNESS, SIZINGTHICKNESS);
			base.OnMove(e);
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			if (!m_Sizing) {
				Graphics GFX = e.Graphics;
				Pen P = new Pen(Color.Red);
				// One pixel on and seven off along lines drawn every 8 pixels gives a grid of dots
				// 8 pixels apart; nothing is drawn while Sizing is set.
				P.DashPattern = new float[] {
					1,
					7
				};
				for (int i = 0; i < Width; i += 8) {
					GFX.DrawLine(P, i, 0, i, Height);
				}
				P.Dispose();
			}
			base.OnPaint(e);
		}

		protected override void OnResize(System.EventArgs e)
		{
			if (Parent != null) {
				// A 400x300 parent gives a 390x290 surface.
				Width = (Parent.Width - 2 * SIZINGTHICKNESS);
				Height = (Parent.Height - 2 * SIZINGTHICKNESS);
			}
			// The base state is forced back to Normal; the public WindowState only reaches the
			// hidden form.
			if (base.WindowState != FormWindowState.Normal) {
				base.WindowState = FormWindowState.Normal;
			}
			base.OnResize(e);
		}

		private void InitForm()
		{
			TopLevel = false;
			Name = "MyForm";
			Text = Name;
			Location = new System.Drawing.Point(SIZINGTHICKNESS, SIZINGTHICKNESS);
			// Reads the hidden form's cursor through the new Cursor property.
			m_TempCursor = Cursor;
		}

		private void AddControls()
		{
		}

		public void SetCursor()
		{
		}

		public void AddToToolList(System.Windows.Forms.Control Tool)
		{
			m_AllTools.Add(Tool);
			// A list set earlier is applied at once, so tools added after the DesignerImageList
			// setter are covered too.
			m_TotalToolsAdded += 1;
			if (this.m_DesignerImageList != null) {
				System.ComponentModel.PropertyDescriptor _P = System.ComponentModel.TypeDescriptor.GetProperties(Tool).Find("ImageList", false);
				if (_P != null) {
					_P.SetValue(Tool, m_DesignerImageList.WrappedTool);
				}
				_P = System.ComponentModel.TypeDescriptor.GetProperties(Tool).Find("LargeImageList", false);
				if (_P != null) {
					_P.SetValue(Tool, m_DesignerImageList.WrappedTool);
				}
				_P = System.ComponentModel.TypeDescriptor.GetProperties(Tool).Find("StateImageList", false);
				if (_P != null) {
					_P.SetValue(Tool, m_DesignerImageList.WrappedTool);
				}
				_P = System.ComponentModel.TypeDescriptor.GetProperties(Tool).Find("SmallImageList", false);
				if (_P != null) {
					_P.SetValue(Tool, m_DesignerImageList.WrappedTool);
				}
			}
		}

		/// <summary>
		/// Removes only the first matching entry; the count of added tools is not reduced.
		/// </summary>
		public void RemoveFromToolList(Control Tool)
		{
			m_AllTools.Remove(Tool);
		}

		public void ClearAllTools()
		{
			m_AllTools.Clear();
		}

		/// <summary>
		/// The last two lines set the stored flags, not the surface's own Visible and Enabled.
		/// </summary>
		public void EnableAllTools()
		{
			for (int i = 0; i < m_AllTools.Count; i++) {
				Control C = (Control)m_AllTools[i];
				C.Enabled = true;
				C.Visible = true;
			}
			Enabled = true;
			Visible = true;
		}

		public bool CheckForToolNameDuplication(string ToolName, Control C)
		{
			if (C != null) {
				foreach (Control S in m_AllTools) {
					// C is skipped, so a tool keeping its own name is not a duplicate; names are
					// compared case-sensitively, and an empty list gives false.
					if ((S != C) && (ToolName == S.Name)) {
						return true;
					}
				}
				return false;
			} else {
				foreach (Control S in m_AllTools) {
					if (ToolName == S.Name) {
						return true;
					}
				}
				return false;
			}
		}

		public void DeleteMenuStrip()
		{
			foreach (Control C in Controls) {
				if (C.GetType().Name == "DesignerMenuStrip") {
					Controls.Remove(C);
					// Stopping after the first removal avoids going on with the enumeration of a
					// collection that has just changed.
					break;
				}
			}
		}
	}
}
