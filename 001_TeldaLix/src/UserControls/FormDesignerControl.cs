using System;
using System.Drawing;
using System.Windows.Forms;
using TeldaLix.Forms;
using TeldaLix.FormControls;

namespace TeldaLix.UserControls
{
	#region FormDesignerControl Class

	/// <summary>
	/// Hosts the form under design inside a tool control, scrolled by the base control's scroll
	/// bars; the virtual client area tracks the tool control's size.
	/// </summary>
	public class FormDesignerControl : TeldaLix.UserControls.UserBaseControl
	{
		#region Private Data Members
		// our form designer form and tool
		private TeldaLix.Forms.FormDesignerForm m_FDesignerForm = new TeldaLix.Forms.FormDesignerForm();
		private TeldaLix.FormControls.ToolControl m_CToolControl = new TeldaLix.FormControls.ToolControl();
		private TeldaLix.FormControls.ToolControl m_CHighlightedToolControl = new TeldaLix.FormControls.ToolControl();
		
		// property grid to display properties of selected tool
		private PropertyGrid m_CToolPropertyGrid;
		// the tool that is selected
		private object m_SelectedTool;
		// the toolbox to see if there is a highlighted tool
		private ToolBox m_ToolBox;
		private string m_ProjectOutputDir = "";
		#endregion

		public FormDesignerControl() : base()
		{
			InitControl();
			AddControls();
		}

		#region Public Properties

		public ToolBox ToolBox
		{
			get {return m_ToolBox;}
			set {m_ToolBox = value;}
		}

		public string ProjectOutputDir
		{
			get {return m_ProjectOutputDir;}
			// Forwarded at once so the tool control always holds the same directory as this
			// control.
			set {m_ProjectOutputDir = value; m_CToolControl.ProjectOutputDir = m_ProjectOutputDir;}
		}

		public PropertyGrid ToolPropertyGrid
		{
			set	{m_CToolPropertyGrid = value; m_CToolControl.ToolPropertyGrid = m_CToolPropertyGrid;}
		}

		public object SelectedTool
		{
			// The tool control receives the selection on every set, so assigning null also clears
			// its selection.
			set {m_SelectedTool = value; m_CToolControl.ToolSelected = m_SelectedTool;}
		}

		public FormDesignerForm FDesignerForm
		{
			get {return m_FDesignerForm;}
		}

		public TeldaLix.FormControls.ToolControl HighlightedToolControl
		{
			get {return m_CHighlightedToolControl;}
			set {m_CHighlightedToolControl = value;}
		}
		#endregion

		#region Initialization Functions

		private void InitControl()
		{
			this.BorderStyle = BorderStyle.Fixed3D;
		} // End of InitControl function

		private void AddControls()
		{
			// set the REAL designer form
			m_CToolControl.EnableDisableButtons(false, false, false, true, true, true, false, false);
			// The tool control wraps the designer form as its tool, so sizing the tool control
			// sizes the form being designed.
			m_CToolControl.DesignerForm = m_FDesignerForm;
			// The designed form stays pinned at the origin; only its size may change, and
			// scrolling places it.
			m_CToolControl.CanMove = false;
			m_CToolControl.SizeButtonColor = Color.Black;
			m_CToolControl.Tool = m_FDesignerForm;
			// The grid field is still null here unless set earlier, so the ToolPropertyGrid setter
			// must forward it again later.
			m_CToolControl.ToolPropertyGrid = m_CToolPropertyGrid;
			m_CToolControl.ToolSelected = null;
			m_CToolControl.BackColor = Color.DarkGray;
			m_CToolControl.FormDesignerControl = this;
			m_CToolControl.SizeChanged += new EventHandler(ToolControlSizeChanged);

			this.Controls.Add(m_CToolControl);
			// Shown after being placed in the tool control, so it appears inside the surface
			// rather than as a separate window.
			m_FDesignerForm.Show();
		} // End of AddControls function
		#endregion

		#region Event Handler Functions
		/// <summary>
		/// Offsets the tool control by the scroll positions, so a resize keeps the visible part
		/// aligned with the bars, then recomputes the scroll range.
		/// </summary>
		private void ToolControlSizeChanged(object sender, EventArgs e)
		{
			m_CToolControl.Left = -m_CHScrollBar.Value;
			m_CToolControl.Top = -m_CVScrollBar.Value;
			UpdateMeasurements();
		} // End of ToolControlSizeChanged function
		#endregion

		#region Helper Functions (Overrides)
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
		} // End of OnPaint function
		
		// Function to update the display before painting
		protected override void UpdateDisplay(Graphics g)
		{} // End of UpdateDisplay function 

		// Updates the size of the virtual client area
		public override void UpdateVirtualClientArea()
		{
			// since no adjustment need to be made, simply assigned the size
			m_VirtualClientSize = m_CToolControl.Size;
		} // End of UpdateVirtualClientArea function
		#endregion

		#region Forwarding Functions
		public bool ReleaseSelectedTool()
		{
			return m_CToolControl.ReleaseSelectedTool();
		} // End of ReleaseSelectedTool function
		#endregion
	}
	#endregion
} // End of TeldaLix.UserControls namespace 
