/*
 * Builds the main window of a C# editing environment: a tabbed source editor, a form designer, a
 * project tree, a compiler message list, a toolbox and a property grid, all docked through a
 * DockableFormsManager. The constructor wires the shared dialogs and managers, builds images, the
 * project tree, menus and controls, and restores preferences and layout from Config.cfg. Tab page
 * 0 is always the welcome page, and every other tab holds one EditBox or ResourceEditor whose Tag
 * is its file path; the project root has fixed DLL, resource and source folders. State is shared
 * through fields: m_FileName carries the path UpdateTabControl keys tabs on, m_CEditBox is a
 * hidden template editor that files are first read into, and m_TSwitchView.ImageIndex (19 in code
 * view, 20 in designer view) is the view-mode flag. Compiling turns the tree's files into csc
 * switches, runs the compiler and parses its output into the message list.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices ;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Specialized;
using TeldaLix.UserControls;
using TeldaLix.FormControls;
using TeldaLix.Dialogs;
using TeldaLix.Enumerations;
using TeldaLix.IO;
using TeldaLix.Managers;


namespace TeldaLix.Forms 
{
	/// <summary>
	/// Menu, toolbar and context-menu handlers act on the control in the selected tab's
	/// Controls[0], so every tab page holds exactly one editor control, and casts assume an EditBox
	/// unless the type name says ResourceEditor.
	/// </summary>
	public class CSharpStudio : Form
	{
		#region Fields

		/// <summary>
		/// Text of the project root at start, and the base file name that TabCloseRequest treats as
		/// a never-saved file, sending it through a Save As dialog instead of a plain save.
		/// </summary>
		private const String				 DEFAULT				 = "Untitled";
		private const String				 FORM_RESOURCES			 = "MyFormResources";
		/// <summary>
		/// Gap in pixels kept around the find and replace boxes by RecalculateStudioLayout;
		/// AddControls also uses it as the find box's drop-down item count.
		/// </summary>
		private const int					 FIND_REPLACE_CONTROL_PADDING = 10;
		/// <summary>
		/// Counts of error and warning lines set by ProcessMessages; the compile handler enables
		/// Run only when m_TotalErrors is zero after a build.
		/// </summary>
		private int							 m_TotalErrors;
		private int							 m_TotalWarnings;
		/// <summary>
		/// Set by MouseDown on the component list so that its Click handler acts only after a
		/// left-button press.
		/// </summary>
		private bool						 m_ComponentListViewLeftMouseButton;
		/// <summary>
		/// True when Config.cfg was missing at startup; OnLoad then shows the first-start notice
		/// once.
		/// </summary>
		private bool						 m_FirstLoad;
		/// <summary>
		/// True when the project has source files and is not ASP.NET; m_MProject_Popup enables
		/// Compile only while it holds.
		/// </summary>
		private bool						 m_FilesToCompile;
		/// <summary>
		/// Set by the welcome page's new-project link and the New Project command; when the project
		/// properties dialog closes with it set, the New File dialog is opened once and the flag
		/// cleared.
		/// </summary>
		private bool						 m_NewProjectClicked;
		/// <summary>
		/// Whether designer moves snap to an 8-pixel step (true) or move by 1 pixel; toggled by
		/// toolbar button 11 and applied each time a designer is built.
		/// </summary>
		private bool						 m_SnapToGrid = true;
		/// <summary>
		/// Result of the last m_MView_ViewSourceSelected call: false when a tool was still held in
		/// the designer, which makes callers that must leave the designer first stop.
		/// </summary>
		private bool						 m_ViewSourceSuccess = true;
		private string						 m_FormResourceFilePath = "";
		/// <summary>
		/// Quoted /r: switches for custom toolbox assemblies, separated by spaces and rebuilt from
		/// empty by AddReferencesForCustomTools before each compile.
		/// </summary>
		private string						 m_CustomToolReferences = "";
		private string						 m_DesignerFormOldName = "MyForm";
		/// <summary>
		/// Value of the property grid row selected before an edit; restored into the control's Name
		/// when a new ToolName is blank or already taken.
		/// </summary>
		private string						 m_ToolOldName = "";
		/// <summary>
		/// Directory the program was started from; Config.cfg, ProjectList.txt, Messages.txt,
		/// Help.chm, ResolveDll.exe and both code completion folders are found under it.
		/// </summary>
		private string						 m_InitialStartDirectory = Environment.CurrentDirectory;
		private string						 m_CompilerPath = "";
		/// <summary>
		/// Path of the file being opened, saved or created; UpdateTabControl looks tabs up by it
		/// and tags new tabs with it, so callers set it before calling.
		/// </summary>
		private string						 m_FileName = "Untitled";
		/// <summary>
		/// Full path of the last built program, set only after a compile with no errors that is not
		/// a library; the non-ASP.NET Run path starts it.
		/// </summary>
		private string						 m_ExecuteProject = "";
		/// <summary>
		/// '¬'-separated project file paths from CreateStringOfProjectFiles, rewritten with /r: and
		/// /res: prefixes by AddLinksForDllsAndResources and then matched against compiler lines by
		/// ProcessMessages.
		/// </summary>
		private string						 m_FilesInProject = "";
		/// <summary>
		/// Quoted, space-separated file arguments for csc, built from m_FilesInProject by
		/// AddLinksForDllsAndResources.
		/// </summary>
		private string						 m_FilesForCompiler = "";
		private string						 m_ProjectName = "Untitled";
		/// <summary>
		/// Project folder under the user's Personal folder; ProcessLayout creates it and its Backup
		/// subfolder at startup, and the project properties dialog can replace it.
		/// </summary>
		private string						 m_ProjectDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"\\C#StudioProjects";
		private string						 m_ProjectOutputDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"\\C#StudioProjects";
		private System.Windows.Forms.FormWindowState m_FormWindowState;
		private MenuStrip					 m_MFormMenu = new MenuStrip();
	    private System.Windows.Forms.ContextMenu 	 m_MEditBoxContextMenu = new System.Windows.Forms.ContextMenu();
		private System.Windows.Forms.ContextMenu	 m_MProjectTreeViewContextMenu = new System.Windows.Forms.ContextMenu();
		private System.Windows.Forms.ContextMenu	 m_MComponentListViewContextMenu = new System.Windows.Forms.ContextMenu();
		private System.Windows.Forms.ToolBar		 m_CToolBar = new System.Windows.Forms.ToolBar();
		/// <summary>
		/// Holds the welcome page at index 0 and one page per open file after it, so every loop
		/// over editor tabs starts at 1.
		/// </summary>
		private TeldaLix.UserControls.TabControl m_CEditTabControl = new TeldaLix.UserControls.TabControl();
		private ToolStripMenuItem					 m_MOpen;
		private ToolStripMenuItem					 m_MNew;
		private ToolStripMenuItem					 m_MFile;
		private ToolStripMenuItem					 m_MEdit;
		private ToolStripMenuItem					 m_MView;
		private ToolStripMenuItem					 m_MProject;
		private ToolStripMenuItem					 m_MSettings;
		private ToolStripMenuItem					 m_MHelp;
		private ToolStripMenuItem					 m_MHtml;
		private ToolStripMenuItem					 m_MPrint;
		private ToolStripMenuItem					 m_MCompile;
		private ToolStripMenuItem					 m_MGotoLine;
		private ToolStripMenuItem					 m_MViewSource;
		private ToolStripMenuItem					 m_MProperties;
		private ToolStripMenuItem					 m_MToolBox;
		private ToolStripMenuItem					 m_MCompilerOutput;
		private ToolStripMenuItem					 m_MProjectExplorer;
		private ToolStripMenuItem					 m_MViewForm;
		private ToolStripMenuItem					 m_MBold;
		private ToolStripMenuItem					 m_MItalic;
		private ToolStripMenuItem					 m_MUnderline;
		private ToolStripMenuItem					 m_MH1;
		private ToolStripMenuItem					 m_MH2;
		private ToolStripMenuItem					 m_MH3;
		private ToolStripMenuItem					 m_MLineBreak;
		private ToolStripMenuItem					 m_MParagraph;
		private ToolStripMenuItem					 m_MHorizontalRule;
		private ToolStripMenuItem					 m_MPreformatted;
		private ToolStripMenuItem					 m_MAlignLeft;
		private ToolStripMenuItem					 m_MCenter;
		private ToolStripMenuItem					 m_MAlignRight;
		private ToolStripMenuItem					 m_MSave;
		private ToolStripMenuItem					 m_MSelectAll;
		private ToolStripMenuItem					 m_MSaveAs;
		private ToolStripMenuItem					 m_MUndo;
		private ToolStripMenuItem					 m_MFind;
		private ToolStripMenuItem					 m_MReplace;
		private ToolStripMenuItem					 m_MCut;
		private ToolStripMenuItem					 m_MCopy;
		private ToolStripMenuItem					 m_MPaste;
		private ToolStripMenuItem					 m_MAddToFind;
		private ToolStripMenuItem					 m_MDelete;
		private ToolStripMenuItem					 m_MRun;
	    private System.Windows.Forms.MenuItem		 m_MCCopy;
		private System.Windows.Forms.MenuItem		 m_MCCut;
		private System.Windows.Forms.MenuItem		 m_MCUndo;
		private System.Windows.Forms.MenuItem		 m_MCPaste;
		private System.Windows.Forms.MenuItem		 m_MCDelete;
		private System.Windows.Forms.MenuItem		 m_MCNewProject;
		private System.Windows.Forms.MenuItem		 m_MCOpenFile;
		private System.Windows.Forms.MenuItem		 m_MCAddFile;
		private System.Windows.Forms.MenuItem		 m_MCRemoveFile;
		private System.Windows.Forms.MenuItem		 m_MCProperties;
		private ToolBarButton						 m_TNew = new ToolBarButton();
		private ToolBarButton						 m_TOpen = new ToolBarButton();
		private ToolBarButton						 m_TSave = new ToolBarButton();
		private ToolBarButton						 m_TCut = new ToolBarButton();
		private ToolBarButton						 m_TCopy = new ToolBarButton();
		private ToolBarButton						 m_TPaste = new ToolBarButton();
		private ToolBarButton						 m_TFind = new ToolBarButton();
		private ToolBarButton						 m_TCompile = new ToolBarButton();
		private ToolBarButton						 m_TRun = new ToolBarButton();
		private ToolBarButton						 m_TSwitchView = new ToolBarButton();
		private ToolBarButton						 m_TSnapToGrid = new ToolBarButton();
		private FindReplaceComboBox					 m_CFindComboBox = new TeldaLix.FormControls.FindReplaceComboBox();
		private FindReplaceComboBox					 m_CReplaceComboBox = new TeldaLix.FormControls.FindReplaceComboBox();
		private System.Windows.Forms.StatusBar		 m_CStatusBar = new StatusBar();
		private StatusBarPanel						 m_CPanel1 = new StatusBarPanel();
		private StatusBarPanel						 m_CPanel2 = new StatusBarPanel();
		private System.Windows.Forms.ImageList		 m_ImageList = new System.Windows.Forms.ImageList();
		private Panel								 m_CPropertiesComponentsPanel = new System.Windows.Forms.Panel();
		private BaseTreeView							 m_CProjectTreeView = new TeldaLix.FormControls.BaseTreeView();
		private CodeCompletionListView				 m_CTypeInfo = new TeldaLix.FormControls.CodeCompletionListView();
		private CodeCompletionLabel					 m_COverloadLabel = new TeldaLix.UserControls.CodeCompletionLabel();
		/// <summary>
		/// Template editor that is never placed in a tab: files are read into it, new tabs copy its
		/// Lines, file type and settings in UpdateTabControl, and the editor preferences are stored
		/// on it.
		/// </summary>
		private EditBox								 m_CEditBox = new TeldaLix.UserControls.EditBox();
		private System.Windows.Forms.ListView		 m_CMessageListView = new ListView();
		private Printer								 m_Printer = new TeldaLix.IO.Printer();
		private CodeCompletionDialog				 m_FCodeCompletionDialog;
		private PreferenceDialog					 m_FPreferenceDialog = new TeldaLix.Dialogs.PreferenceDialog();
		private PropertyDialog						 m_FPropertyDialog = new TeldaLix.Dialogs.PropertyDialog();
		private TipsDialog							 m_FTipsOfTheDayDialog = new TeldaLix.Dialogs.TipsDialog();
		private MenuStripEditDialog					 m_FMenuStripEditDialog = new MenuStripEditDialog();
		private FormDesignerCodeManager				 m_CodeGen = new TeldaLix.Managers.FormDesignerCodeManager();
		private FormDesignerManager					 m_FormGen = new TeldaLix.Managers.FormDesignerManager();
		private ToolBox								 m_CToolBoxControl = new TeldaLix.UserControls.ToolBox();
		private PropertyGrid						 m_CToolPropertyGrid = new System.Windows.Forms.PropertyGrid();
		private System.Windows.Forms.ListView		 m_CComponentListView = new System.Windows.Forms.ListView();
		/// <summary>
		/// Designer surface that m_MView_ViewFormSelected disposes and recreates each time the form
		/// view is opened, so references to it must be refreshed after that call.
		/// </summary>
		private FormDesignerControl					 m_CFormDesignerControl = new FormDesignerControl();
		private NewFileDialog						 m_FNewFileDialog = new TeldaLix.Dialogs.NewFileDialog();
		private OptionMessageDialog					 m_FAspRunMessageDialog = new OptionMessageDialog("The webpage that C#Studio will execute is the currently selected one in the editor.");
		private CodeCompletionManager				 m_CodeCompletion = new CodeCompletionManager();
		private TeldaLix.FormControls.Welcome	 m_WelcomePage = new Welcome();
		/// <summary>
		/// Scratch copy of the welcome page's recent project list, used to append a project path
		/// only when it is not already listed.
		/// </summary>
		private StringCollection					 m_ProjectListCollection = new StringCollection();
		/// <summary>
		/// Paths of open editor tabs, filled just before SaveProjectFile so the project file can
		/// reopen them on the next load.
		/// </summary>
		private StringCollection					 m_OpenTabPagesCollection = new StringCollection();
		/// <summary>
		/// Owns the docking layout: split containers, dock panels and floating windows hosting the
		/// five main controls, and saves or restores that layout with the preferences.
		/// </summary>
		private DockableFormsManager				 m_DockMng = new DockableFormsManager();
		#endregion

		#region P/Invoked methods

		/// <summary>
		/// Given a window handle, stops that window repainting until called again with IntPtr.Zero;
		/// the form locks itself around dock swaps, layout resets and tab reloads.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="LockWindowUpdate", CharSet=CharSet.Auto)]
		private static extern bool LockWindowUpdate( System.IntPtr hWND ) ;
		/// <summary>
		/// Read and write a window's 32-bit values by index; used only on the project tree's style
		/// in CorrectToolTipBug.
		/// </summary>
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		public static extern int GetWindowLong(IntPtr hWnd, int nIndex);
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int  dwNewLong);

		#endregion

		#region ctor

		/// <summary>
		/// Order matters: AddMenu runs before AddContextMenus because the editor context menu's
		/// popup handler sets main menu items, and ProcessLayout runs before AddControls so the
		/// dock panels exist, from saved state or DefaultSplitContainerLayout, when AddControls
		/// hands the main controls to the dock manager.
		/// </summary>
		public CSharpStudio()
		{
			m_FCodeCompletionDialog = new CodeCompletionDialog(m_InitialStartDirectory);
			// The dock manager needs the form, menu strip and toolbar; its Busy and Finished
			// events pause and resume the focused editor's timer, and DockControlClosed re-enables
			// View menu entries.
			m_DockMng.MainApplicationForm = this;
			m_DockMng.MenuStrip = m_MFormMenu;
			m_DockMng.ToolBar = m_CToolBar;
			m_DockMng.SlidingSpeed = 16;
			m_DockMng.DockControlClosed += new DockControlClosedEventHandler(this.DockControlClosed);
			m_DockMng.Busy += new BusyEventHandler(this.DockManagerBusy);
			m_DockMng.Finished += new FinishedEventHandler(this.DockManagerFinished);
			// The panel's Name must stay "Properties": DockControlClosed compares against it and
			// the matching dock panel in DefaultSplitContainerLayout carries the same name.
			m_CPropertiesComponentsPanel.Name = "Properties";
			m_CPropertiesComponentsPanel.Controls.AddRange(new Control[]{m_CToolPropertyGrid, m_CComponentListView});
			m_CodeCompletion.ProjectAutoCompleteDirectory = m_InitialStartDirectory + "\\ProjectCodeCompletion";
			// Code generator, form reader, toolbox and menu editor share one MenuStripEditDialog,
			// so menu information edited in it reaches both code generation and form parsing.
			m_CodeGen.MenuStripInfo = m_FMenuStripEditDialog.MenuStripInfo;
			m_FormGen.MenuStripEditDialog = m_FMenuStripEditDialog;
			m_CToolBoxControl.MenuStripEditDialog = m_FMenuStripEditDialog;
			m_FMenuStripEditDialog.DesignerControl = m_CFormDesignerControl;
			// Manual start position leaves placement to RestoreDefaultLayout or the dock manager's
			// saved state.
			StartPosition = FormStartPosition.Manual;
			Size = new Size (640,480);
			MinimumSize = new Size (400,294);
			CorrectToolTipBug();
			// The completion list and overload label are children of the form itself rather than
			// of a dock panel, so they can float over any panel.
			this.Controls.AddRange(new Control[]{m_COverloadLabel, m_CTypeInfo});
			InitImageList();
			InitProjectTree();
			AddMenu();
			AddContextMenus();
			ProcessLayout();
			AddControls();
			InitWelcomePage();
		}

		#endregion

		#region Temporary fix for tooltip bug

		/// <summary>
		/// Briefly parents the project tree to the form so its window handle exists, reads the
		/// style at index -16 (the Win32 style index), writes it once with bit 0x80 set and once
		/// with that bit cleared, then detaches the tree again; the style ends as read with bit
		/// 0x80 cleared.
		/// </summary>
		public void CorrectToolTipBug()
		{
			this.Controls.Add(m_CProjectTreeView);
			int style = GetWindowLong(m_CProjectTreeView.Handle, -16);
			SetWindowLong(m_CProjectTreeView.Handle,-16, style | 0x80);
			SetWindowLong(m_CProjectTreeView.Handle,-16, style & ~0x80);
			this.Controls.Remove(m_CProjectTreeView);
		}

		#endregion

		#region Dockmanager event methods

		/// <summary>
		/// Runs while the dock manager moves panels: the editor in the selected tab stops its timer
		/// if it holds focus, and DockManagerFinished resumes it under the same tests. Index 0 is
		/// skipped because the welcome page has no editor.
		/// </summary>
		private void DockManagerBusy(object sender, EventArgs e)
		{
			if(m_CEditTabControl.SelectedIndex > 0)
			{
				// Compared by type name, so a ResourceEditor tab is left alone.
				if(m_CEditTabControl.TabPages[m_CEditTabControl.SelectedIndex].Controls[0].GetType().Name == "EditBox")
				{
					EditBox CEditBox = (EditBox)m_CEditTabControl.TabPages[m_CEditTabControl.SelectedIndex].Controls[0];
					if(CEditBox.ContainsFocus == true)
					{
						CEditBox.SuspendTimer();
					}
				}
			}
		}

		private void DockManagerFinished(object sender, EventArgs e)
		{
			if(m_CEditTabControl.SelectedIndex > 0)
			{
				if(m_CEditTabControl.TabPages[m_CEditTabControl.SelectedIndex].Controls[0].GetType().Name == "EditBox")
				{
					EditBox CEditBox = (EditBox)m_CEditTabControl.TabPages[m_CEditTabControl.SelectedIndex].Controls[0];
					if(CEditBox.ContainsFocus == true)
					{
						CEditBox.ResumeTimer();
					}
				}
			}
		}

		#region Dockmanager DockControlClosed methods

		/// <summary>
		/// For every control the dock manager reports closed, re-enables the View entry that brings
		/// it back; the names compared are the Name values set in AddControls and in the
		/// constructor.
		/// </summary>
		private void DockControlClosed(object sender, EventArgs e)
		{
			foreach(string _s in m_DockMng.ClosedControls)
			{
				if(_s == m_CProjectTreeView.Name)
				{
					m_MProjectExplorer.Enabled = true;
				}
				else if(_s == m_CMessageListView.Name)
				{
					m_MCompilerOutput.Enabled = true;
				}
				else if(_s == m_CPropertiesComponentsPanel.Name)
				{
					m_MProperties.Enabled = true;
				}
				else if(_s == m_CToolBoxControl.Name)
				{
					m_MToolBox.Enabled = true;
				}
			}
		}

		#endregion

		#endregion

		#region RestoreDefaultLayout

		/// <summary>
		/// Resets window and editor defaults: the form fills the primary screen's working area less
		/// 60 pixels each way at (30,30), so a 1920x1040 area gives 1860x980. It also turns on auto
		/// indent and highlighting, sets tab size 2 and shows the ASP.NET run and image list
		/// notices again.
		/// </summary>
		private void RestoreDefaultLayout()
		{
			Rectangle _rWorkingRect = Screen.PrimaryScreen.WorkingArea;
			//Workaround to get correct resizing...first time around
			StartPosition = FormStartPosition.Manual;
			WindowState = FormWindowState.Normal;
			Size = new Size (640,480);
			// The split layout is built while the form is 640x480, so its fixed splitter distances
			// are set against that size before the enlargement below.
			DefaultSplitContainerLayout();
			Size = new Size(_rWorkingRect.Width-60,_rWorkingRect.Height-60);
			Location = new System.Drawing.Point(30,30);
			// Example: a form 980 pixels high leaves 750 pixels for the editor tabs.
			m_CEditTabControl.Height = this.Height-230;
			m_CEditBox.AutoIndent = true;
			m_CEditBox.SyntaxHighlight = true;
			m_CEditBox.TabSize = 2;
			m_FAspRunMessageDialog.Display = true;
			m_CToolBoxControl.AddToolMessageDisplay = false;
			m_CToolBoxControl.UseImageListMessage = true;
		}

		#endregion

		#region ProcessLayout

		/// <summary>
		/// Startup configuration: locates the compiler, makes sure the projects folder and its
		/// Backup folder exist, reads Config.cfg and fills the welcome page's recent list from
		/// ProjectList.txt.
		/// </summary>
		private void ProcessLayout()
		{
			GetCompilerPath();
			System.IO.Directory.CreateDirectory(m_ProjectDir);
			System.IO.Directory.CreateDirectory(m_ProjectDir+"\\Backup");
			FileIO _cCustomConfigFile = null;
			// Relative path, so it is read from the current directory, which at construction is
			// m_InitialStartDirectory, where SavePreferences writes the file.
			if(!File.Exists("Config.cfg"))
			{
				m_FirstLoad = true;
				RestoreDefaultLayout();
				return;
			}
			try
			{
				// Lines are read in the exact order SavePreferences writes them; adding a setting
				// means changing both methods together, or every later line, including the dock
				// state, shifts.
				_cCustomConfigFile = new FileIO("Config.cfg",Enumerations.Access.OpenTextRead);
				m_FTipsOfTheDayDialog.TipNumber = Convert.ToInt32(_cCustomConfigFile.ReadLineOfText());
				m_CEditBox.SyntaxHighlight = Convert.ToBoolean(_cCustomConfigFile.ReadLineOfText());
				m_CEditBox.CodeCompletion = Convert.ToBoolean(_cCustomConfigFile.ReadLineOfText());
				m_CEditBox.TabSize = Convert.ToInt32(_cCustomConfigFile.ReadLineOfText());
				m_FPreferenceDialog.LineNumbers = Convert.ToBoolean(_cCustomConfigFile.ReadLineOfText());
				m_FPreferenceDialog.FontSize = Convert.ToInt32(_cCustomConfigFile.ReadLineOfText());
				m_FPreferenceDialog.TipsOfTheDay = Convert.ToBoolean(_cCustomConfigFile.ReadLineOfText());
				m_FPreferenceDialog.UnsafeKeyword = Convert.ToBoolean(_cCustomConfigFile.ReadLineOfText());
				m_FPreferenceDialog.DebugSwitch = Convert.ToBoolean(_cCustomConfigFile.ReadLineOfText());
				m_FAspRunMessageDialog.Display = Convert.ToBoolean(_cCustomConfigFile.ReadLineOfText());
				m_CToolBoxControl.UserControlReferences = _cCustomConfigFile.ReadLineOfText();
				m_CToolBoxControl.AddToolMessageDisplay = Convert.ToBoolean(_cCustomConfigFile.ReadLineOfText());
				m_CToolBoxControl.UseImageListMessage = Convert.ToBoolean(_cCustomConfigFile.ReadLineOfText());
				m_CToolBoxControl.UseSplitterMessage = Convert.ToBoolean(_cCustomConfigFile.ReadLineOfText());
				m_CToolBoxControl.UseMenuStripMessageDisplay = Convert.ToBoolean(_cCustomConfigFile.ReadLineOfText());
				m_FCodeCompletionDialog.Display = Convert.ToBoolean(_cCustomConfigFile.ReadLineOfText());
				// The dock manager reads its own state from the rest of the file; when it reports
				// failure the default split layout is built instead.
				if(!m_DockMng.RestoreState(_cCustomConfigFile, this))   DefaultSplitContainerLayout();
	
			}
			catch
			{
				// Any missing or unparsable line, such as text Convert cannot turn into a number
				// or boolean, drops every setting to the defaults.
				MessageBox.Show("An error occurred when attemping to load preferences. Resorting to default configuration.","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
				RestoreDefaultLayout();
			}
			finally{	if(_cCustomConfigFile!=null)		_cCustomConfigFile.CloseAll(); }
			FileIO _cProjectList = null;
			try
			{
				// One project path per line; a missing or unreadable file empties the list through
				// the catch.
				_cProjectList = new FileIO("ProjectList.txt",Enumerations.Access.OpenTextRead);
				m_WelcomePage.Items = _cProjectList.ReadTextFileToArray();
				m_WelcomePage.RefreshList();
			}
			catch
			{
				m_WelcomePage.ClearList();
			}
			finally	{if(_cProjectList!=null)_cProjectList.CloseAll();}
		}
		#endregion

		#region Menu

		/// <summary>
		/// Builds the main menu strip. Each top-level menu has a DropDownOpening handler that
		/// enables or disables its items from the selected tab and the view mode just before the
		/// menu opens.
		/// </summary>
		private void AddMenu()
		{
			ResourceManager MyResource = new ResourceManager("C#Studio3Resources",Assembly.GetExecutingAssembly());

			 //**********//
			//*** File ***//
	   		//************//
			m_MFormMenu.Items.Add(m_MFile = new ToolStripMenuItem("&File"));
			m_MFile.DropDownItems.Add(m_MNew = new ToolStripMenuItem("New",(Image)MyResource.GetObject("new")));
				// White in the icon bitmaps is drawn transparent; the same applies to each
				// ImageTransparentColor below.
				m_MNew.ImageTransparentColor = Color.White;
				// The New and Open submenu items are kept in no field; the shortcut code further
				// down reaches them by index 0 and 1, so their order must stay as added.
				m_MNew.DropDownItems.Add(new ToolStripMenuItem("New Project",null,new System.EventHandler(m_MProject_NewProjectSelected),Keys.N | Keys.Shift | Keys.Control));
				m_MNew.DropDownItems.Add (new ToolStripMenuItem("New File",null,new System.EventHandler(m_MFile_NewSelected),Keys.N | Keys.Control));
			m_MFile.DropDownItems.Add (m_MOpen = new ToolStripMenuItem("Open...",(Image)MyResource.GetObject("openfold")));
				m_MOpen.ImageTransparentColor = Color.White;
				m_MOpen.DropDownItems.Add(new ToolStripMenuItem("Open Project",null,new System.EventHandler(m_MProject_LoadProjectSelected),Keys.O | Keys.Shift | Keys.Control));
				m_MOpen.DropDownItems.Add(new ToolStripMenuItem("Open File",null,new System.EventHandler(m_MFile_OpenSelected),Keys.O | Keys.Control));
			m_MFile.DropDownItems.Add(m_MSave = new ToolStripMenuItem("Save",(Image)MyResource.GetObject("save"),new System.EventHandler(m_MFile_SaveSelected),Keys.S | Keys.Control));
				m_MSave.ImageTransparentColor = Color.White;
			m_MFile.DropDownItems.Add(m_MSaveAs = new ToolStripMenuItem("Save As...",null,new System.EventHandler(m_MFile_SaveAsSelected)));
			m_MFile.DropDownItems.Add(new ToolStripSeparator());
			m_MFile.DropDownItems.Add(new ToolStripMenuItem("Page Setup...",null,new System.EventHandler(m_MFile_PageSetupSelected)));
			m_MFile.DropDownItems.Add(m_MPrint = new ToolStripMenuItem("Print...",(Image)MyResource.GetObject("Print"),new System.EventHandler(m_MFile_PrintSelected),Keys.P | Keys.Control));
				m_MPrint.ImageTransparentColor = Color.White;
			m_MFile.DropDownItems.Add(new ToolStripSeparator());
			m_MFile.DropDownItems.Add(new ToolStripMenuItem("Exit",null,new System.EventHandler(m_MFile_ExitSelected)));
			m_MFile.DropDownOpening +=new EventHandler(m_MFile_Popup);

			 //**********//
			//*** Edit ***//
	   		//************//
			m_MFormMenu.Items.Add(m_MEdit= new ToolStripMenuItem("&Edit"));
			m_MEdit.DropDownItems.Add(m_MUndo = new ToolStripMenuItem("Undo",null,new System.EventHandler(m_MEdit_UndoSelected),Keys.Z | Keys.Control));
			m_MEdit.DropDownItems.Add(new ToolStripSeparator());
			m_MEdit.DropDownItems.Add(m_MCut = new ToolStripMenuItem("Cut",(Image)MyResource.GetObject("cut"),new System.EventHandler(m_MEdit_CutSelected),Keys.X | Keys.Control));
				m_MCut.ImageTransparentColor = Color.White;
			m_MEdit.DropDownItems.Add(m_MCopy = new ToolStripMenuItem("Copy",(Image)MyResource.GetObject("copy"),new System.EventHandler(m_MEdit_CopySelected),Keys.C | Keys.Control));
				m_MCopy.ImageTransparentColor = Color.White;
			m_MEdit.DropDownItems.Add(m_MPaste = new ToolStripMenuItem("Paste",(Image)MyResource.GetObject("paste"),new System.EventHandler(m_MEdit_PasteSelected),Keys.V | Keys.Control));
				m_MPaste.ImageTransparentColor = Color.White;
			m_MEdit.DropDownItems.Add(m_MDelete = new ToolStripMenuItem("Delete",null,new System.EventHandler(m_MEdit_DeleteSelected)));
			m_MEdit.DropDownItems.Add(new ToolStripSeparator());
			m_MEdit.DropDownItems.Add(m_MFind = new ToolStripMenuItem("Find...",(Image)MyResource.GetObject("find"),new System.EventHandler(m_MEdit_FindSelected),Keys.F | Keys.Control));
				m_MFind.ImageTransparentColor = Color.White;
			m_MEdit.DropDownItems.Add(m_MAddToFind = new ToolStripMenuItem("Add to Find",null,new System.EventHandler(m_MEdit_AddToFindSelected)));
			m_MEdit.DropDownItems.Add(m_MReplace = new ToolStripMenuItem("Replace...",null,new System.EventHandler(m_MEdit_ReplaceSelected),Keys.H | Keys.Control));
			m_MEdit.DropDownItems.Add(new ToolStripSeparator());
			m_MEdit.DropDownItems.Add(m_MGotoLine = new ToolStripMenuItem("Goto Line",null,new System.EventHandler(m_MEdit_GotoLineSelected),Keys.G | Keys.Control));
			m_MEdit.DropDownItems.Add(new ToolStripSeparator());
			m_MEdit.DropDownItems.Add(m_MSelectAll = new ToolStripMenuItem("Select All",null,new System.EventHandler(m_MEdit_SelectAllSelected),Keys.A | Keys.Control));
			// Mono's ToolStripMenuItem(text, image, onClick, shortcutKeys) drops the shortcut, so the
			// File and Edit shortcuts are set again, once the laid out menus have made the items theirs.
			m_MFile.DropDown.PerformLayout();
			m_MEdit.DropDown.PerformLayout();
			m_MNew.DropDown.PerformLayout();
			m_MOpen.DropDown.PerformLayout();
			((ToolStripMenuItem)m_MNew.DropDownItems[0]).ShortcutKeys = Keys.N | Keys.Shift | Keys.Control;
			((ToolStripMenuItem)m_MNew.DropDownItems[1]).ShortcutKeys = Keys.N | Keys.Control;
			((ToolStripMenuItem)m_MOpen.DropDownItems[0]).ShortcutKeys = Keys.O | Keys.Shift | Keys.Control;
			((ToolStripMenuItem)m_MOpen.DropDownItems[1]).ShortcutKeys = Keys.O | Keys.Control;
			m_MUndo.ShortcutKeys = Keys.Z | Keys.Control;
			m_MCut.ShortcutKeys = Keys.X | Keys.Control;
			m_MCopy.ShortcutKeys = Keys.C | Keys.Control;
			m_MPaste.ShortcutKeys = Keys.V | Keys.Control;
			m_MFind.ShortcutKeys = Keys.F | Keys.Control;
			m_MReplace.ShortcutKeys = Keys.H | Keys.Control;
			m_MGotoLine.ShortcutKeys = Keys.G | Keys.Control;
			m_MSelectAll.ShortcutKeys = Keys.A | Keys.Control;
			m_MSave.ShortcutKeys = Keys.S | Keys.Control;
			m_MPrint.ShortcutKeys = Keys.P | Keys.Control;
			m_MEdit.DropDownOpening +=new EventHandler(m_MEdit_Popup);

			 //**********//
			//*** View ***//
	   		//************//
			m_MFormMenu.Items.Add(m_MView = new ToolStripMenuItem("&View"));
			m_MView.DropDownItems.Add(m_MCompilerOutput = new ToolStripMenuItem("Compiler Output",null,new System.EventHandler(m_MView_CompilerOutputSelected)));
				// The four panel entries start disabled because their panels are shown; closing a
				// panel re-enables its entry through DockControlClosed, and choosing it floats the
				// panel again and disables the entry.
				m_MCompilerOutput.Enabled = false;
			m_MView.DropDownItems.Add(m_MProjectExplorer= new ToolStripMenuItem("Project Explorer",null,new System.EventHandler(m_MView_ProjectExplorerSelected)));
				m_MProjectExplorer.Enabled = false;
			m_MView.DropDownItems.Add(m_MProperties = new ToolStripMenuItem("Properties",null,new System.EventHandler(m_MView_PropertiesSelected)));
				m_MProperties.Enabled = false;
			m_MView.DropDownItems.Add(m_MToolBox = new ToolStripMenuItem("ToolBox",null,new System.EventHandler(m_MView_ToolBoxSelected)));
				m_MToolBox.Enabled = false;
			m_MView.DropDownItems.Add(new ToolStripSeparator());
			m_MView.DropDownItems.Add(m_MViewSource = new ToolStripMenuItem("View Source",(Image)MyResource.GetObject("code"),new System.EventHandler(m_MView_ViewSourceSelected)));
				m_MViewSource.ImageTransparentColor = Color.White;
			m_MView.DropDownItems.Add(m_MViewForm = new ToolStripMenuItem("View Form",(Image)MyResource.GetObject("form"),new System.EventHandler(m_MView_ViewFormSelected)));
			m_MView.DropDownItems.Add(new ToolStripSeparator());
			m_MView.DropDownItems.Add(new ToolStripMenuItem("Restore C#Studio Layout",null,new System.EventHandler(m_MView_RestoreLayoutSelected)));
			m_MView.DropDownOpening +=new EventHandler(m_MView_Popup);

			 //**************//
			//*** Project ***//
   			//****************//
			m_MFormMenu.Items.Add(m_MProject= new ToolStripMenuItem("&Project"));
			m_MProject.DropDownItems.Add(m_MCompile = new ToolStripMenuItem("Compile",(Image)MyResource.GetObject("compile"),new System.EventHandler(m_MProject_CompileSelected)));
				m_MCompile.ImageTransparentColor = Color.White;
			m_MProject.DropDownItems.Add(m_MRun = new ToolStripMenuItem("Run",(Image)MyResource.GetObject("run"),new System.EventHandler(m_MProject_RunSelected)));
				m_MRun.ImageTransparentColor = Color.White;
			m_MProject.DropDownOpening +=new EventHandler(m_MProject_Popup);
 
			 //***************//
			//*** Settings ***//
   			//*****************//
			m_MFormMenu.Items.Add( m_MSettings = new ToolStripMenuItem("&Settings"));
			m_MSettings.DropDownItems.Add(new ToolStripMenuItem("Preferences",null,new System.EventHandler(m_MSettings_PreferencesSelected)));

			 //*************//
			//*** Html ***//
   			//**************//
			m_MFormMenu.Items.Add( m_MHtml = new ToolStripMenuItem("&Html"));
			m_MHtml.DropDownItems.Add(m_MBold = new ToolStripMenuItem("Bold",null,new System.EventHandler(m_MHtml_BoldSelected)));
			m_MHtml.DropDownItems.Add(m_MItalic = new ToolStripMenuItem("Italic",null,new System.EventHandler(m_MHtml_ItalicSelected)));
			m_MHtml.DropDownItems.Add(m_MUnderline= new ToolStripMenuItem("Underline",null,new System.EventHandler(m_MHtml_UnderlineSelected)));
			m_MHtml.DropDownItems.Add(new ToolStripSeparator());
			m_MHtml.DropDownItems.Add(m_MH1 = new ToolStripMenuItem("H1",null,new System.EventHandler(m_MHtml_H1Selected)));
			m_MHtml.DropDownItems.Add(m_MH2 = new ToolStripMenuItem("H2",null,new System.EventHandler(m_MHtml_H2Selected)));
			m_MHtml.DropDownItems.Add(m_MH3 = new ToolStripMenuItem("H3",null,new System.EventHandler(m_MHtml_H3Selected)));
			m_MHtml.DropDownItems.Add(new ToolStripSeparator());
			m_MHtml.DropDownItems.Add(m_MLineBreak = new ToolStripMenuItem("LineBreak",null,new System.EventHandler(m_MHtml_LineBreakSelected)));
			m_MHtml.DropDownItems.Add(m_MParagraph = new ToolStripMenuItem("Paragraph",null,new System.EventHandler(m_MHtml_ParagraphSelected)));
			m_MHtml.DropDownItems.Add(m_MHorizontalRule= new ToolStripMenuItem("Horizontal Rule",null,new System.EventHandler(m_MHtml_HorizontalRuleSelected)));
			m_MHtml.DropDownItems.Add(new ToolStripSeparator());
			m_MHtml.DropDownItems.Add(m_MPreformatted= new ToolStripMenuItem("Preformatted",null,new System.EventHandler(m_MHtml_PreformattedSelected)));
			m_MHtml.DropDownItems.Add(new ToolStripSeparator());
			m_MHtml.DropDownItems.Add(m_MAlignLeft= new ToolStripMenuItem("AlignLeft",null,new System.EventHandler(m_MHtml_AlignLeftSelected)));
			m_MHtml.DropDownItems.Add(m_MCenter = new ToolStripMenuItem("Center",null,new System.EventHandler(m_MHtml_CenterSelected)));
			m_MHtml.DropDownItems.Add(m_MAlignRight= new ToolStripMenuItem("Align Right",null,new System.EventHandler(m_MHtml_AlignRightSelected)));
			m_MHtml.DropDownOpening +=new EventHandler(m_MHtml_Popup);

			 //************//
			//*** Help ***//
   			//**************//
			m_MFormMenu.Items.Add( m_MHelp = new ToolStripMenuItem("&Help"));
			m_MHelp.DropDownItems.Add(new ToolStripMenuItem("Help Topics",null,new System.EventHandler(m_MHelp_HelpTopicsSelected)));
			m_MHelp.DropDownItems.Add(new ToolStripMenuItem("About C# Studio",null,new System.EventHandler(m_MHelp_AboutSelected)));
			m_MHelp.DropDownItems.Add(new ToolStripSeparator());
			m_MHelp.DropDownItems.Add(new ToolStripMenuItem("Check for updates",null,new System.EventHandler(m_MHelp_CheckForUpdatesSelected)));

			// Paste and Run start disabled: Paste until a cut, copy or Edit popup finds pasteable
			// text, Run until a build succeeds or an ASP.NET project has files.
			m_MPaste.Enabled = false;
			m_MRun.Enabled   = false;
			// Registers the strip as the form's main menu so its shortcut keys are processed by
			// the form.
			MainMenuStrip = m_MFormMenu;
		}
		#endregion

		#region AddContextMenus

		/// <summary>
		/// Editor context items reuse the main Edit handlers, and m_MEdit_Popup keeps both item
		/// sets and the toolbar in step, so the m_MC fields must exist before that handler first
		/// runs.
		/// </summary>
		private void AddContextMenus()
		{
			//******************//
			//*** EditBox ***//
			//******************//
			m_MEditBoxContextMenu.MenuItems.Add(m_MCUndo = new System.Windows.Forms.MenuItem("Undo",new System.EventHandler(m_MEdit_UndoSelected)));
			m_MEditBoxContextMenu.MenuItems.Add(new System.Windows.Forms.MenuItem("-"));
			m_MEditBoxContextMenu.MenuItems.Add(m_MCCut = new System.Windows.Forms.MenuItem("Cut",new System.EventHandler(m_MEdit_CutSelected)));
			m_MEditBoxContextMenu.MenuItems.Add(m_MCCopy = new System.Windows.Forms.MenuItem("Copy",new System.EventHandler(m_MEdit_CopySelected)));
			m_MEditBoxContextMenu.MenuItems.Add(m_MCPaste = new System.Windows.Forms.MenuItem("Paste",new System.EventHandler(m_MEdit_PasteSelected)));
			m_MEditBoxContextMenu.MenuItems.Add(m_MCDelete = new System.Windows.Forms.MenuItem("Delete",new System.EventHandler(m_MEdit_DeleteSelected)));
			m_MEditBoxContextMenu.MenuItems.Add(new System.Windows.Forms.MenuItem("-"));
			m_MEditBoxContextMenu.MenuItems.Add(new System.Windows.Forms.MenuItem("Select All",new System.EventHandler(m_MEdit_SelectAllSelected)));
			m_MEditBoxContextMenu.Popup += new EventHandler(m_MEdit_Popup);
			m_MCPaste.Enabled = false;
			// This one menu object is shared: UpdateTabControl gives the same instance to every
			// new editor tab.
			m_CEditBox.ContextMenu = m_MEditBoxContextMenu;

			//**********************//
			//*** ProjectTreeView ***//
			//**********************//
			m_MProjectTreeViewContextMenu.MenuItems.Add(m_MCNewProject = new System.Windows.Forms.MenuItem("New Project", new System.EventHandler(m_MCNewProject_NewProjectSelected)));
			m_MProjectTreeViewContextMenu.MenuItems.Add(m_MCOpenFile = new System.Windows.Forms.MenuItem("Open File",new System.EventHandler(m_MCOpenFile_OpenFileSelected)));
			m_MProjectTreeViewContextMenu.MenuItems.Add("-");
			m_MProjectTreeViewContextMenu.MenuItems.Add(m_MCAddFile = new System.Windows.Forms.MenuItem("Add File",new System.EventHandler(m_MCAddFile_AddFileSelected)));
			m_MProjectTreeViewContextMenu.MenuItems.Add(m_MCRemoveFile = new System.Windows.Forms.MenuItem("Remove File",new System.EventHandler(m_MCRemoveFile_RemoveFileSelected)));
			m_MProjectTreeViewContextMenu.MenuItems.Add("-");
			m_MProjectTreeViewContextMenu.MenuItems.Add(m_MCProperties = new System.Windows.Forms.MenuItem("Properties",new System.EventHandler(m_MCProperties_PropertiesSelected)));
			// The popup handler enables items for the node under the cursor, which the tree's
			// MouseDown handler selects.
			m_MProjectTreeViewContextMenu.Popup +=new EventHandler(m_MProjectTreeViewContextMenu_Popup);
			m_CProjectTreeView.ContextMenu = m_MProjectTreeViewContextMenu;
			
			//***************************//
			//*** ComponentListView ****//
			//**************************//
			m_MComponentListViewContextMenu.MenuItems.Add(new System.Windows.Forms.MenuItem("Delete",new System.EventHandler(m_ComponentListView_DeleteSelected)));

		}

		#endregion

		#region AddControls

		/// <summary>
		/// Configures every child control and wires its events, then hands the five main controls
		/// to the dock manager and adds the menu, toolbar and status bar to the form.
		/// </summary>
		private void AddControls()
		{
			// StatusBar-Panel
			m_CPanel1.Text = "No file loaded";
			// Panel 1 stretches for file status text; panel 2 sizes to the line and column text
			// that editors write into it.
			m_CPanel1.AutoSize = StatusBarPanelAutoSize.Spring;
			m_CPanel2.Text = "----------";
			m_CPanel2.AutoSize = StatusBarPanelAutoSize.Contents;
			m_CStatusBar.Panels.Add(m_CPanel1);
			m_CStatusBar.Panels.Add(m_CPanel2);
			m_CStatusBar.ShowPanels = true;
			m_CStatusBar.Dock = DockStyle.Bottom;
			
			// EditTabControl
			m_CEditTabControl.Dock = DockStyle.Fill;
			// This Name matches the dock panel hosting the editor; the designer control below gets
			// the same Name, and SwapControl exchanges the two in that place.
			m_CEditTabControl.Name = "EditTabControl";
			m_CEditTabControl.TabStop = false;
			m_CEditTabControl.SelectedIndexChanged +=new SelectedIndexChangedEventHandler(m_CEditTabControl_SelectedIndexChanged);
			m_CEditTabControl.TabCloseRequest +=new TeldaLix.UserControls.TabCloseRequestEventHandler(m_CEditTabControl_TabCloseRequest);

			// ProjectTreeView
			m_CProjectTreeView.Dock = DockStyle.Fill;
			// Compared in DockControlClosed and equal to the Name of the explorer's dock panel.
			m_CProjectTreeView.Name = "Project Explorer";
			m_CProjectTreeView.BorderStyle = BorderStyle.None;
			m_CProjectTreeView.ImageList = m_ImageList;
			// Sorted keeps children alphabetical; DLL Files, Resource Files and Source Files
			// already sort in the order InitProjectTree adds them, so the fixed indices 0, 1 and 2
			// used throughout stay valid.
			m_CProjectTreeView.Sorted = true;
			m_CProjectTreeView.TabStop = false;
			m_CProjectTreeView.DoubleClick += new EventHandler(m_CProjectTreeView_DoubleClicked);
			m_CProjectTreeView.MouseDown += new System.Windows.Forms.MouseEventHandler(m_CProjectTreeView_MouseButtonDown);

			//EditBox
			m_CEditBox.Dock = DockStyle.Fill;
			m_CEditBox.Font = new Font("Courier New", 10);
			m_CEditBox.ContextMenu = m_MEditBoxContextMenu;
			m_CEditBox.LineColumnPanel = m_CPanel2;
			m_CEditBox.TypeInfo = m_CTypeInfo;
			m_CEditBox.MainForm = this;
			// Folder the editor's completion data is read from; new tabs get the same path in
			// UpdateTabControl.
			m_CEditBox.AutoCompleteDirectory = m_InitialStartDirectory + "\\CodeCompletion";
			
			//form designer
			m_CFormDesignerControl.BackColor = Color.White;
			m_CFormDesignerControl.Dock = DockStyle.Top;
			m_CFormDesignerControl.ToolPropertyGrid = m_CToolPropertyGrid;
			m_CFormDesignerControl.Name = "EditTabControl";
			m_CFormDesignerControl.ToolBox = m_CToolBoxControl;

			// FindComboBox
			m_CFindComboBox.Left = 323;
			m_CFindComboBox.Width = 300;
			m_CFindComboBox.Top = 1;
			m_CFindComboBox.Font = new Font("Courier", 10);
			m_CFindComboBox.MaxDropDownItems = FIND_REPLACE_CONTROL_PADDING;
			m_CFindComboBox.TabStop = false;

			// ReplaceComboBox
			m_CReplaceComboBox.Left = 638;
			m_CReplaceComboBox.Width = 150;
			m_CReplaceComboBox.Top = 1;
			m_CReplaceComboBox.Font = new Font("Courier", 10);
			m_CReplaceComboBox.TabStop = false;

			// ToolBar
			m_CToolBar.ButtonSize = new Size(16,15);
			m_CToolBar.ImageList = m_ImageList;
			m_CToolBar.BorderStyle= BorderStyle.FixedSingle;
			m_CToolBar.ButtonClick += new ToolBarButtonClickEventHandler(m_CToolBar_ButtonClicked);
			m_CToolBar.Dock = DockStyle.Top;

			// Image indices refer to m_ImageList as filled by InitImageList: 7 new, 3 open folder,
			// 8 save, 9 to 12 cut, copy, paste and find, 13 compile, 18 run, 19 form and 22 the
			// snap image.
			m_TNew.ToolTipText = "New document";
			m_TNew.ImageIndex = 7;
			m_TOpen.ToolTipText = "Open document";
			m_TOpen.ImageIndex = 3;
			m_TSave.ToolTipText = "Save document";
			m_TSave.ImageIndex = 8;
			m_TSave.Enabled = false;
			m_TCut.ToolTipText = "Cut";
			m_TCut.ImageIndex = 9;
			m_TCut.Enabled = false;
			m_TCopy.ToolTipText = "Copy";
			m_TCopy.ImageIndex = 10;
			m_TCopy.Enabled = false;
			m_TPaste.ToolTipText = "Paste";
			m_TPaste.ImageIndex = 11;
			m_TPaste.Enabled = false;
			m_TFind.ToolTipText = "Find";
			m_TFind.ImageIndex = 12;
			m_TFind.Enabled = false;
			m_TCompile.ToolTipText = "Build project";
			m_TCompile.ImageIndex = 13;
			m_TCompile.Enabled = false;
			m_TRun.ToolTipText = "Run project";
			m_TRun.ImageIndex = 18;
			m_TRun.Enabled = false;
			m_TSwitchView.ToolTipText = "Switch view";
			m_TSwitchView.ImageIndex = 19;
			m_TSwitchView.Enabled = false;
			// Snapping starts on, so the button shows image 22 and offers releasing;
			// m_CToolBar_ButtonClicked swaps image and tip each time it is pressed.
			m_TSnapToGrid.ToolTipText = "Release tool from grid";
			m_TSnapToGrid.ImageIndex = 22;
			m_TSnapToGrid.Enabled = false;
			// One separator object is placed four times in the button list below.
			ToolBarButton SeparatorButton = new ToolBarButton();
			SeparatorButton.Style = ToolBarButtonStyle.Separator;
			// Positions in this array are the case values in m_CToolBar_ButtonClicked (New 0, Open
			// 1, Save 2, Cut 4, Copy 5, Paste 6, Find 8, switch view 10, snap 11, Compile 13, Run
			// 14); reordering it changes which command each button runs.
			m_CToolBar.Buttons.AddRange(new ToolBarButton[]{m_TNew,m_TOpen,m_TSave,SeparatorButton,m_TCut,m_TCopy,m_TPaste,SeparatorButton,m_TFind,SeparatorButton,m_TSwitchView,m_TSnapToGrid,SeparatorButton,m_TCompile,m_TRun});
			m_CToolBar.Controls.AddRange(new Control[]{m_CFindComboBox,m_CReplaceComboBox});

			// CompilerOutput - ListView
			m_CMessageListView.Dock = DockStyle.Fill;
			m_CMessageListView.Name = "Compiler Output";
			m_CMessageListView.HideSelection = false;
			m_CMessageListView.BorderStyle = BorderStyle.None;
			m_CMessageListView.Font = new Font("Courier", 10);
			m_CMessageListView.BackColor = Color.White;
			m_CMessageListView.ForeColor = Color.Black;
			m_CMessageListView.View = View.Details;
			m_CMessageListView.GridLines = true;
			m_CMessageListView.SmallImageList = m_ImageList;
			m_CMessageListView.FullRowSelect = true;
			m_CMessageListView.MultiSelect = false;
			m_CMessageListView.TabStop = false;
			m_CMessageListView.Click += new EventHandler(m_CMessageListView_Clicked);
			// Column order is relied on: ProcessMessages fills File, Line, Col and Message in this
			// order, and m_CMessageListView_Clicked reads Line and Col as SubItems[2] and [3].
			m_CMessageListView.Columns.Add("Type", 50, HorizontalAlignment.Left);
			m_CMessageListView.Columns.Add("File", 140, HorizontalAlignment.Left);
			m_CMessageListView.Columns.Add("Line", 50, HorizontalAlignment.Left);
			m_CMessageListView.Columns.Add("Col", 50, HorizontalAlignment.Left);
			m_CMessageListView.Columns.Add("Message", 2250, HorizontalAlignment.Left);
			
			// Properties - PropertyGrid
			m_CToolPropertyGrid.Dock = DockStyle.Fill;
			m_CToolPropertyGrid.CommandsVisibleIfAvailable = true;
			m_CToolPropertyGrid.Name = "Properties";
			// Grid, toolbox and component list stay disabled until a form is opened in the
			// designer.
			m_CToolPropertyGrid.Enabled = false;
			m_CToolPropertyGrid.Tag = null;
			m_CToolPropertyGrid.PropertyValueChanged +=new PropertyValueChangedEventHandler(m_CToolPropertyGrid_PropertyValueChanged);
			m_CToolPropertyGrid.SelectedGridItemChanged +=new SelectedGridItemChangedEventHandler(m_CToolPropertyGrid_SelectedGridItemChanged);

			//ToolBox
			m_CToolBoxControl.FormDesignerControl = m_CFormDesignerControl;
			m_CToolBoxControl.Name = "ToolBox";
			m_CToolBoxControl.ComponentListView = m_CComponentListView;
			m_CToolBoxControl.Enabled = false;
			m_FormGen.ToolBox = m_CToolBoxControl;

			// ComponentListView
			m_CComponentListView.Height = 73;
			m_CComponentListView.Visible= true;
			m_CComponentListView.Enabled = false;
			m_CComponentListView.Dock = DockStyle.Bottom;
			m_CComponentListView.View = View.Details;
			m_CComponentListView.GridLines = true;
			m_CComponentListView.HideSelection = false;
			m_CComponentListView.FullRowSelect = true;
			m_CComponentListView.MultiSelect = false;
			m_CComponentListView.Sorting = SortOrder.Ascending;
			m_CComponentListView.ContextMenu = m_MComponentListViewContextMenu;
			m_CComponentListView.Resize += new EventHandler(m_CComponentListView_Resize);
			m_CComponentListView.MouseDown +=new System.Windows.Forms.MouseEventHandler(m_CComponentListView_MouseDown);
			m_CComponentListView.Click +=new EventHandler(m_CComponentListView_Clicked);
			// Rows whose second column reads "MenuStrip" are treated as the form's menu strip by
			// the click, delete and code generation paths.
			m_CComponentListView.Columns.Add("Type", 42, HorizontalAlignment.Left);
			// The name column starts as wide as the list; m_CComponentListView_Resize keeps it so.
			m_CComponentListView.Columns.Add("Component Name", m_CComponentListView.Width, HorizontalAlignment.Left);
			
			//DockManager
			m_DockMng.AddControlsToDockControls(new Control[]{m_CProjectTreeView,m_CEditTabControl,m_CMessageListView,m_CToolBoxControl,m_CPropertiesComponentsPanel});
			
			//AutoCompleteInfo
			m_CTypeInfo.Overload = m_COverloadLabel;

			//Form
			this.Controls.AddRange(new Control[]{m_MFormMenu,m_CToolBar,m_CStatusBar});
			//Make sure that the StatusBar not cover the other controls
			m_DockMng.StatusBar = m_CStatusBar;
			// Set again after the controls are added to the form.
			m_CPanel1.Text = "No file loaded";
		}

		#endregion

		#region DefaultLayout-SplitContainers

		/// <summary>
		/// Builds the default layout: project explorer on the left, the editor above the compiler
		/// output in the middle, and the toolbox above the properties panel on the right. Each
		/// DockableControl's Name equals the Name of the control meant to fill it.
		/// </summary>
		private void DefaultSplitContainerLayout()
		{
			//Creating 5 dockcontrols, with titel and assigns it a control (which then will form it)
			DockableControl _cDock1 = new DockableControl();
			DockableControl _cDock2 = new DockableControl();
			DockableControl _cDock3 = new DockableControl();
			DockableControl _cDock4 = new DockableControl();
			DockableControl _cDock5 = new DockableControl();
			_cDock2.Title = "EditTabControl";
			_cDock2.Name = "EditTabControl";
			_cDock2.Locked = true;
			_cDock2.Dock = DockStyle.Fill;
			_cDock1.Title = "Project Explorer";
			_cDock1.Name = "Project Explorer";
			_cDock1.Dock = DockStyle.Fill;
			_cDock3.Title = "Compiler Output";
			_cDock3.Name = "Compiler Output";
			_cDock3.Dock = DockStyle.Fill;
			_cDock5.Title = "Properties";
			_cDock5.Name = "Properties" ;
			_cDock5.Dock = DockStyle.Fill;
			_cDock4.Title = "ToolBox";
			_cDock4.Name = "ToolBox";
			_cDock4.Dock = DockStyle.Fill;
			// Creating 4 Splitcontainers and setting their settings.
			SplitContainer _cSplit4 = new SplitContainer();  
			_cSplit4.Orientation = Orientation.Horizontal;
			_cSplit4.Panel1.Controls.Add(_cDock4);
			_cSplit4.Panel2.Controls.Add(_cDock5);
			_cSplit4.Dock = DockStyle.Fill;
			SplitContainer _cSplit3 = new SplitContainer(); 
			_cSplit3.Orientation = Orientation.Horizontal;
			_cSplit3.Panel1.Controls.Add(_cDock2);
			_cSplit3.Panel2.Controls.Add(_cDock3);
			_cSplit3.Dock = DockStyle.Fill;
			SplitContainer _cSplit2 = new SplitContainer();
			_cSplit2.Orientation = Orientation.Vertical;
			_cSplit2.Panel1.Controls.Add(_cSplit3);
			_cSplit2.Panel2.Controls.Add(_cSplit4);
			_cSplit2.Dock = DockStyle.Fill;
			SplitContainer _cSplit1 = new SplitContainer();
			_cSplit1.Orientation = Orientation.Vertical;
			_cSplit1.Panel1.Controls.Add(_cDock1);
			_cSplit1.Panel2.Controls.Add(_cSplit2);
			_cSplit1.Dock = DockStyle.Fill;

			//Adding the object to the DockableFormsManager object.
			m_DockMng.AddDockControl(_cDock1);
			m_DockMng.AddDockControl(_cDock2);
			m_DockMng.AddDockControl(_cDock3);
			m_DockMng.AddDockControl(_cDock4);
			m_DockMng.AddDockControl(_cDock5);
			m_DockMng.AddSplitContainer(_cSplit1);
			m_DockMng.AddSplitContainer(_cSplit2);
			m_DockMng.AddSplitContainer(_cSplit3);
			m_DockMng.AddSplitContainer(_cSplit4);
			Controls.Add(_cSplit1);
			// Menu, toolbar and status bar are added again after the split container, changing
			// their place relative to it in the form's Controls.
			this.Controls.AddRange(new Control[]{m_MFormMenu,m_CToolBar,m_CStatusBar});
			
			//Managing the sizes of the splitcontrols to default setting.
			_cSplit1.SplitterDistance = 100;
			_cSplit2.SplitterDistance = 300;
			_cSplit3.SplitterDistance = 420;
	
			//Make sure that the StatusBar not cover the other controls
			m_DockMng.StatusBar = m_CStatusBar;
		}

		#endregion

		#region InitImageList

		/// <summary>
		/// Adding order defines every ImageIndex used in this class, from 0 (error) to 22
		/// (SnapToGrid); inserting an image shifts all later indices, including 19 and 20 that mark
		/// the view mode.
		/// </summary>
		private void InitImageList()
		{
			ResourceManager MyResource = new ResourceManager("C#Studio3Resources",Assembly.GetExecutingAssembly());
			m_ImageList.Images.Add((Image)MyResource.GetObject("error"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("alert"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("info"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("openfold"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("closed"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("ms"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("leaf"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("new"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("save"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("cut"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("copy"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("paste"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("find"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("compile"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("exe"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("arrowleft"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("arrowright"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("cog"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("run"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("form"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("code"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("ReleaseFromGrid"));
			m_ImageList.Images.Add((Image)MyResource.GetObject("SnapToGrid"));
			m_ImageList.TransparentColor = Color.White;
		}

		#endregion

		#region GetCompilerPath

		/// <summary>
		/// Looks for csc.exe in the directory of the running runtime; CompilerPresent checks that
		/// it exists before a build. The window title shows the runtime version with its leading
		/// 'v' removed.
		/// </summary>
		private void GetCompilerPath()
		{
			m_CompilerPath = Path.Combine(System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory(), "csc.exe");
			this.Text = "C#Studio - Using Framework Version: " + System.Runtime.InteropServices.RuntimeEnvironment.GetSystemVersion().TrimStart(new char[]{'v'});
		}
		#endregion

		#region InitProjectTree

		/// <summary>
		/// Creates the root node and its three folders; their positions (0 DLL, 1 resources, 2
		/// sources) are used as indices throughout. The root's Tag is the .prj path, rewritten when
		/// a project is loaded or its properties change.
		/// </summary>
		private void InitProjectTree()
		{
			TreeNode TopNode = new TreeNode(DEFAULT);
			TreeNode SourceFile = new TreeNode("Source Files");
			TreeNode DLLFile = new TreeNode("DLL Files");
			TreeNode ResourceFile = new TreeNode("Resource Files");
			TopNode.Tag = Environment.CurrentDirectory + "\\Untitled.prj";
			// Index 5 is the "ms" image and 4 the "closed" folder image.
			TopNode.ImageIndex = 5;
			TopNode.SelectedImageIndex = 5;
			SourceFile.ImageIndex = 4;
			SourceFile.SelectedImageIndex = 4; 
			DLLFile.ImageIndex = 4;
			DLLFile.SelectedImageIndex = 4; 
			ResourceFile.ImageIndex = 4;
			ResourceFile.SelectedImageIndex = 4; 
			m_CProjectTreeView.Nodes.Add(TopNode);
			m_CProjectTreeView.Nodes[0].Nodes.Add(DLLFile);
			m_CProjectTreeView.Nodes[0].Nodes.Add(ResourceFile);
			m_CProjectTreeView.Nodes[0].Nodes.Add(SourceFile);
		}
		#endregion

		#region InitWelcomePage

		/// <summary>
		/// Creates tab page 0, the welcome page, which TabCloseRequest never closes; its new and
		/// open links and its recent project selection are wired to the project handlers.
		/// </summary>
		private void InitWelcomePage()
		{
			TeldaLix.UserControls.TabPage page = new TeldaLix.UserControls.TabPage("Welcome...", null, false);
			ResourceManager resources = new ResourceManager("C#Studio3Resources",Assembly.GetExecutingAssembly());
			m_WelcomePage.HeaderImage = (Image)(resources.GetObject("TopBanner"));
			m_WelcomePage.FooterImage = (Image)(resources.GetObject("BottomBanner"));
			m_WelcomePage.WelcomeImage = (Image)(resources.GetObject("Welcome"));
			m_WelcomePage.LeftPadding = 20;
			m_WelcomePage.RightPadding = 20;
			m_WelcomePage.NewProject.Click +=new EventHandler(WelcomeNewProject_Clicked);
			m_WelcomePage.OpenProject.Click +=new EventHandler(m_MProject_LoadProjectSelected);
			m_WelcomePage.FileSelected +=new TeldaLix.FormControls.FileSelectedEventHandler(m_WelcomePage_FileSelected);
			page.Controls.Add(m_WelcomePage);
			m_CEditTabControl.TabPages.Add(page);
			
		}

		#endregion

		#region CopyProjectDllsToExeDirectory

		private void CopyProjectDllsToExeDirectory()
		{
 				// Each DLL node holds its source path in Tag and its file name in Text; the file
 				// is copied into the output folder, overwriting, unless the source already is that
 				// target path. A failure is reported and the remaining DLLs are still copied.
 				foreach (TreeNode _DllFile in m_CProjectTreeView.Nodes[0].Nodes[0].Nodes)
				{
					try
					{
						if(_DllFile.Tag.ToString() != m_ProjectOutputDir+"\\"+_DllFile.Text)
						{
							File.Copy(_DllFile.Tag.ToString(),m_ProjectOutputDir+"\\"+_DllFile.Text,true);
						}
					}
					catch
					{
						MessageBox.Show("Could not copy file "+_DllFile.Text+".dll to project output directory. Project may not run properly.", "Information",MessageBoxButtons.OK,MessageBoxIcon.Error);
					}
				}
		}

		#endregion

		#region LoadProject

		/// <summary>
		/// Reads a .prj file in the order SaveProjectFile writes it, after first saving the current
		/// project; callers run CloseAllOpenEditorFiles before, so m_OpenTabPagesCollection holds
		/// the tabs that save records. It fills the tree, recent list, search history and
		/// completion data and reopens the listed tabs. A failure partway ends loading silently
		/// with whatever was read.
		/// </summary>
		private void LoadProject(string FileName)
		{
			FileIO FileLoader = null;
			try
			{
				SaveProjectFile();
				m_CPanel1.Text = "Loading project "+Path.GetFileNameWithoutExtension(FileName);
				FileLoader = new FileIO(FileName,Enumerations.Access.OpenTextRead);
				// As for a new project, so an empty icon line leaves no icon from the last project.
				m_FPropertyDialog.New();
				// A first line that is a boolean is the AutoCreateSubDir flag followed by the
				// name; otherwise Convert throws and the line itself is taken as the project name.
				string s =FileLoader.ReadLineOfText();
				try
				{
					m_FPropertyDialog.AutoCreateSubDir = Convert.ToBoolean(s);
					m_ProjectName = FileLoader.ReadLineOfText();
				}
				catch
				{
					m_ProjectName = s;
				}
				m_ProjectDir = FileLoader.ReadLineOfText();
				m_ProjectOutputDir = FileLoader.ReadLineOfText();
				m_FPropertyDialog.IconFileName = FileLoader.ReadLineOfText();		
				m_CProjectTreeView.Nodes[0].Text = m_ProjectName;
				m_CProjectTreeView.Nodes[0].Tag = m_ProjectDir+"\\"+m_ProjectName+".prj";
				// The project path is appended to the welcome list only when absent, so reloading
				// a project adds no duplicate.
				m_ProjectListCollection.Clear();
				m_ProjectListCollection.AddRange(m_WelcomePage.Items);
				if (!m_ProjectListCollection.Contains((string) m_CProjectTreeView.Nodes[0].Tag))
				{
					m_ProjectListCollection.Add((string) m_CProjectTreeView.Nodes[0].Tag);
					string[] _aItems  = new string[m_ProjectListCollection.Count];
					m_ProjectListCollection.CopyTo(_aItems,0);
					m_WelcomePage.Items = _aItems;
					m_WelcomePage.RefreshList();
				}
				m_CProjectTreeView.Nodes[0].Nodes[0].Nodes.Clear();
				m_CProjectTreeView.Nodes[0].Nodes[1].Nodes.Clear();
				m_CProjectTreeView.Nodes[0].Nodes[2].Nodes.Clear();
				try
				{
					// Each folder is restored in its own try, so a bad line leaves only that
					// folder empty. The numbers 17 and 6 equal the image indices that
					// m_MCAddFile_AddFileSelected gives DLL nodes and other file nodes.
					m_CProjectTreeView.Nodes[0].Nodes[0].Nodes.AddRange(FileLoader.ReadCollectionFromTextLine(ItemInfo.Both,'¬',17,17));
				}
				catch{}
				try
				{ 
					m_CProjectTreeView.Nodes[0].Nodes[1].Nodes.AddRange(FileLoader.ReadCollectionFromTextLine(ItemInfo.Both,'¬',6,6));
				}
				catch{}
				try
				{ 
					m_CProjectTreeView.Nodes[0].Nodes[2].Nodes.AddRange(FileLoader.ReadCollectionFromTextLine(ItemInfo.Both,'¬',6,6));
				}
				catch{}
				m_CodeCompletion.AutoCompleteDirectory = m_InitialStartDirectory + "\\CodeCompletion";
				// Completion data for the project's sources is prepared from their full paths
				// before the DLLs are resolved.
				m_CodeCompletion.PrepareProjectSourceFilesCodeCompletion(m_CProjectTreeView.StringArrayFromNodeCollection(m_CProjectTreeView.Nodes[0].Nodes[2].Nodes,true),true);
				try
				{
					Process _pDllResolver = new Process();
					// Combined with the system's separator: Mono takes the started program's folder,
					// where it finds CSharpStudio.exe, from the path's last '/'.
					_pDllResolver.StartInfo.FileName = Path.Combine(m_InitialStartDirectory, "ResolveDll.exe");
					// Arguments are the quoted project completion folder and the quoted '¬'-joined
					// DLL paths; WaitForExit blocks until the resolver finishes.
					_pDllResolver.StartInfo.Arguments = '"'+m_InitialStartDirectory+"\\ProjectCodeCompletion"+'"'+" "+'"'+ m_CProjectTreeView.StringFromNodeCollection(m_CProjectTreeView.Nodes[0].Nodes[0].Nodes,true,'¬')+'"';
					_pDllResolver.StartInfo.CreateNoWindow = true;
					_pDllResolver.StartInfo.RedirectStandardOutput = false;
					_pDllResolver.StartInfo.UseShellExecute = false;
					_pDllResolver.Start();
					_pDllResolver.WaitForExit();
				}
				catch
				{
					MessageBox.Show("Cannot locate C#Studio installation file 'ResolveDll.exe'. Please reinstall C#Studio.", "Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
				}
				// These four type flags follow the three file lines and are read even when the
				// resolver could not start.
				m_FPropertyDialog.DotNetExe = Convert.ToBoolean(FileLoader.ReadLineOfText());
				m_FPropertyDialog.WinExe = Convert.ToBoolean(FileLoader.ReadLineOfText());
				m_FPropertyDialog.Dll    = Convert.ToBoolean(FileLoader.ReadLineOfText());
				m_FPropertyDialog.AspNet = Convert.ToBoolean(FileLoader.ReadLineOfText());
				m_FilesToCompile = false;
				m_TCompile.Enabled = false;
				m_MRun.Enabled   = false;
				m_TRun.Enabled = false;
				m_CPanel1.Text = "Finished loading project "+Path.GetFileNameWithoutExtension(FileName);
				// Sources in a non-ASP.NET project enable Compile; sources in an ASP.NET project
				// enable Run instead, since pages are not built here.
				if(m_CProjectTreeView.Nodes[0].Nodes[2].Nodes.Count > 0 && m_FPropertyDialog.AspNet == false)
				{
					m_FilesToCompile = true;
					m_TCompile.Enabled = true;
				}
				else if(m_CProjectTreeView.Nodes[0].Nodes[2].Nodes.Count > 0 && m_FPropertyDialog.AspNet == true)
				{
					m_MRun.Enabled = true;
					m_TRun.Enabled = true;
				}
				m_CFindComboBox.ClearItems();
				m_CReplaceComboBox.ClearItems();
				m_CFindComboBox.AddItems(FileLoader.ReadTextLineToArray('¬'));
				m_CReplaceComboBox.AddItems(FileLoader.ReadTextLineToArray('¬'));
				// Opening previously opened tabpages
				string[] _aOpenTabPages = FileLoader.ReadTextLineToArray('¬');
				LockWindowUpdate(this.Handle);
				foreach(string CurrItem in _aOpenTabPages)
				{
					if(System.IO.File.Exists(CurrItem) == true)
					{
						m_FileName = CurrItem;
						// The type is set on the template editor before opening; for example
						// "Form1.ascx.cs" has a name without extension ending ".ascx", so it
						// becomes a web control although it ends in .cs.
						if(Path.GetExtension(m_FileName).ToUpper() == ".TXT")
						{
							m_CEditBox.FileType = FileType.Text;
						}
						else if(Path.GetFileNameWithoutExtension(m_FileName).EndsWith(".ascx"))
						{
							m_CEditBox.FileType = FileType.WebControl;
						}
						else if(Path.GetExtension(m_FileName).ToUpper() == ".CS")
						{
							m_CEditBox.FileType = FileType.Source;
						}
						else if(Path.GetExtension(m_FileName).ToUpper() == ".XML")
						{
							m_CEditBox.FileType = FileType.Xml;
						}
						else if(Path.GetExtension(m_FileName).ToUpper() == ".ASPX")
						{
							m_CEditBox.FileType = FileType.AspNet;
						}
						// .resources files open in a ResourceEditor tab; any other file is read
						// into the template editor and then copied into a new tab.
						if(Path.GetExtension(m_FileName).ToUpper() == ".RESOURCES")
						{
							UpdateTabControl(false,false,false,false,true);
						}
						else
						{
							m_CEditBox.OpenFile(ref m_CPanel1,ref m_FileName,m_FileName);
							UpdateTabControl(false,false,false,false,false);
						}
					}
				}
				
			}
			catch{}
			finally{if(FileLoader != null) FileLoader.CloseAll();
					// Runs even when loading failed, so the designer uses whatever output folder
					// has been read by then.
					m_CFormDesignerControl.ProjectOutputDir = m_ProjectOutputDir;
					}
			// Unlocks painting on every path, including when the lock above was never reached.
			LockWindowUpdate(IntPtr.Zero);
		}
		#endregion

		#region CloseAllOpenEditorFiles

		/// <summary>
		/// Closes every editor tab from the last down to index 1, asking to save each modified one;
		/// returns true when the user presses Cancel, leaving that tab and those before it open,
		/// and false once all are closed. Each path is first recorded in m_OpenTabPagesCollection,
		/// last tab first, for SaveProjectFile; called with no tabs open, it only empties that
		/// collection.
		/// </summary>
		private bool CloseAllOpenEditorFiles()
		{
			int _iTabPageCounter;
			DialogResult Result;
			EditBox CEditBox;
			ResourceEditor CResourceEdit;
			// ImageIndex 20 means the designer is showing; its code is written back first so the
			// editor holds the designer's changes.
			if(m_TSwitchView.ImageIndex == 20)
			{
				m_MView_ViewSourceSelected(null, null);
			}
			m_OpenTabPagesCollection.Clear();
			for(_iTabPageCounter=(m_CEditTabControl.TabPages.Count-1); _iTabPageCounter>0; _iTabPageCounter--)
			{
				m_OpenTabPagesCollection.Add(m_CEditTabControl.TabPages[_iTabPageCounter].Tag.ToString());
				// Selecting the tab shows the user which file the prompt is about.
				m_CEditTabControl.SelectedIndex = _iTabPageCounter;
				m_FileName = ((string)m_CEditTabControl.TabPages[_iTabPageCounter].Tag);
				if(m_CEditTabControl.TabPages[_iTabPageCounter].Controls[0].GetType().Name != "ResourceEditor")
				{
					CEditBox = (EditBox)m_CEditTabControl.TabPages[_iTabPageCounter].Controls[0];
					if(CEditBox.Modified == true)
					{
						Result = MessageBox.Show("The file "+m_FileName+" has been changed.\n\nWould you like to save changes?","Query",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Question);
						switch(Result)
						{
							case DialogResult.Yes:
								CEditBox.SaveMyFile(m_FileName);
								break;
							case DialogResult.No:
								break;
							case DialogResult.Cancel:
							default:
								// Cancel, or any other result, stops at once; tabs already removed
								// stay closed.
								return true;
						}
					}
				}
				else
				{
					CResourceEdit = (ResourceEditor)m_CEditTabControl.TabPages[_iTabPageCounter].Controls[0];
					if(CResourceEdit.Modified == true)
					{
						Result = MessageBox.Show("The file "+m_FileName+" has been changed.\n\nWould you like to save changes?","Query",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Question);
						switch(Result)
						{
							case DialogResult.Yes:
								CResourceEdit.SaveResourceFile();
								break;
							case DialogResult.No:
								break;
							case DialogResult.Cancel:
							default:
								return true;
						}
					}
				}
				m_CEditTabControl.RemoveSelectedTab();
			}
			return false;
		}
		#endregion

		#region UpdateTabControl

		/// <summary>
		/// Shows m_FileName in a tab: selects its tab if open, otherwise creates an editor tab that
		/// copies m_CEditBox's text and settings, or a ResourceEditor tab. WinForm also creates an
		/// empty .resources file and asks whether to generate a Main method; AspNet and Source
		/// insert the New File dialog's templates; NewFile on an already open path resets that
		/// editor.
		/// </summary>
		private void UpdateTabControl( bool WinForm , bool AspNet , bool Source , bool NewFile, bool Resource)
		{
			bool NewTab = true;
			int iExistingTabIndex = 0;
			DialogResult Result;
			EditBox CEditBox;
			EditBox CCurrentEditBox;
			m_TSave.Enabled = true;
			// Starts at 1 to skip the welcome page; paths are matched by exact string comparison,
			// so differing case or separators give a second tab.
			for(int i=1;i<m_CEditTabControl.TabPages.Count;i++)
			{
				if(m_CEditTabControl.TabPages[i].Tag.ToString() == m_FileName)
				{
					NewTab = false;
					iExistingTabIndex = i;
					if(NewFile == true && Resource == false)
					{
						// This resets the matching tab i, which is then selected below.
						CCurrentEditBox = (EditBox)m_CEditTabControl.TabPages[i].Controls[0];
						CCurrentEditBox.FileType = m_CEditBox.FileType;
						CCurrentEditBox.Reset(ref m_CPanel1, ref m_FileName);
					}
					break;
				}
			}
			if(NewTab == true && Resource == false)
			{
				TeldaLix.UserControls.TabPage CTab = new TeldaLix.UserControls.TabPage();
				CEditBox = new EditBox();
				CEditBox.LineColumnPanel = m_CPanel2;
				CEditBox.Font = new Font("Courier New", 10);
				CEditBox.ContextMenu = m_MEditBoxContextMenu;
				// The new editor takes its text from the template editor, which callers fill by
				// opening or resetting it just before this call.
				CEditBox.Lines = m_CEditBox.Lines;
				CEditBox.VirtualClientSize = m_CEditBox.VirtualClientSize;
				CEditBox.BackColor = m_CEditBox.BackColor;
				CEditBox.ForeColor = m_CEditBox.ForeColor;
				CEditBox.MessageListView = m_CMessageListView;
				CEditBox.TabSize = m_CEditBox.TabSize;
				CEditBox.FileType = m_CEditBox.FileType;
				CEditBox.TypeInfo = m_CEditBox.TypeInfo;
				CEditBox.MainForm = m_CEditBox.MainForm;
				CEditBox.CodeCompletion = m_CEditBox.CodeCompletion;
				CEditBox.SyntaxHighlight = m_CEditBox.SyntaxHighlight;
				CEditBox.AutoCompleteDirectory = m_InitialStartDirectory + "\\CodeCompletion";
				CEditBox.AutoCompleteProjectDirectory = m_InitialStartDirectory + "\\ProjectCodeCompletion";
				CEditBox.SelectionChanged +=new SelectionStatusEventHandler(m_CEditBox_SelectionChanged);
				if(WinForm == true)
				{
					FileIO FileCreator = null;
					try
					{	
						TreeNode _rc = new TreeNode(System.IO.Path.GetFileNameWithoutExtension(m_FileName)+".resources");
						_rc.Tag = m_ProjectDir+"\\"+_rc.Text;
						_rc.ImageIndex = 6;
						_rc.SelectedImageIndex = 6;
						// Opening with CreateBinaryWrite creates or empties the resource file, so
						// the form has one from the start.
						FileCreator = new FileIO((string) _rc.Tag,Enumerations.Access.CreateBinaryWrite);
						// Duplication tests whether a node with this name is already among the
						// resource files, keeping one node per form.
						if(m_CProjectTreeView.Duplication(m_CProjectTreeView.Nodes[0].Nodes[1].Nodes,_rc) == false)
						{
							m_CProjectTreeView.Nodes[0].Nodes[1].Nodes.Add (_rc);
						}
						Result = MessageBox.Show("Do you require void main creating for this form?","Query",MessageBoxButtons.YesNo,MessageBoxIcon.Question);
						if(Result == DialogResult.Yes)
						{
							m_CodeGen.InitializeCode(CEditBox, true );
						}
						else
						{
							m_CodeGen.InitializeCode(CEditBox, false );
						}
						// A copy of the generated form source goes to the Backup folder;
						// m_MView_ViewFormSelected offers such a copy when parsing a form fails.
						CEditBox.SaveFile(m_ProjectDir+"\\Backup\\"+System.IO.Path.GetFileName(m_FileName));
					}
					catch
					{
							MessageBox.Show("Could not create resource file","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
					}
					finally{if(FileCreator != null) FileCreator.CloseAll();}
				}
				if(AspNet == true)
				{
					CEditBox.InsertTextAutoAdjust(m_FNewFileDialog.AspNetTemplate,1);
				}
				if(Source == true)
				{
					CEditBox.InsertTextAutoAdjust(m_FNewFileDialog.ConsoleTemplate,1);
				}
				CTab.Text = System.IO.Path.GetFileName(m_FileName);
				CTab.Tag = m_FileName;
				CTab.Controls.Add(CEditBox);
				m_CEditTabControl.TabPages.Add(CTab);
				// A new tab is always the last page.
				m_CEditTabControl.SelectedIndex = m_CEditTabControl.TabPages.Count-1;
				// Decides from the new editor's text whether the switch view button is enabled.
				ManageFormDesignerToolBarButtons(CEditBox);
			}
			else if(NewTab == true && Resource == true)
			{
				ResourceEditor CNewResEdit = new ResourceEditor();
				TeldaLix.UserControls.TabPage CTab = new TeldaLix.UserControls.TabPage();
				CNewResEdit.LoadResourceFile(m_FileName, true);
				CTab.Text = System.IO.Path.GetFileName(m_FileName);
				CTab.Tag = m_FileName;
				CTab.Controls.Add(CNewResEdit);
				m_CEditTabControl.TabPages.Add(CTab);
				m_CEditTabControl.SelectedIndex = m_CEditTabControl.TabPages.Count-1;
			}
			else
			{
				m_CEditTabControl.SelectedIndex = iExistingTabIndex;
			}
			
			m_CPanel1.Text = "FILE: "+m_FileName;
			// Re-syncs Edit items and toolbar buttons for whichever tab is now selected.
			m_MEdit_Popup(null,null);
			
		}

		#region UpdateLoadedResourceFileWithFormDesignerModifications
		/// <summary>
		/// After the designer writes a form's .resources file, any open tab at that path reloads it
		/// so it does not show old entries; the matching tab is assumed to be a ResourceEditor.
		/// </summary>
		private void UpdateLoadedResourceFileWithFormDesignerModifications(string Path)
		{
			ResourceEditor CResourceEditor;
			for(int i=1;i<m_CEditTabControl.TabPages.Count;i++)
			{
				if(Path == m_CEditTabControl.TabPages[i].Tag.ToString())
				{  
					CResourceEditor = (ResourceEditor)m_CEditTabControl.TabPages[i].Controls[0]; 	
					CResourceEditor.LoadResourceFile(Path, false);
				}
			}
		}
		#endregion

		#region ManageFormDesignerToolBarButtons

		/// <summary>
		/// Switch view is enabled only for an editor whose text contains the form marker
		/// m_CodeGen.FormIDCode; FindLineNumber gives -1 when the marker is absent.
		/// </summary>
		private void ManageFormDesignerToolBarButtons( EditBox CEditBox)
		{
			m_MEdit_Popup(null,null);
			if(CEditBox.FindLineNumber(m_CodeGen.FormIDCode,false) == -1)
			{
				m_TSwitchView.Enabled = false;
			}
			else
			{
				m_TSwitchView.Enabled = true;
			}
		}

		#endregion

		#endregion

		#region AddReferencesForCustomTools

		//This string adds custom controls located on the toolbox to be referenced upon compilation
		private void AddReferencesForCustomTools()
		{
			// Runs only once a custom tool has been added to the toolbox. Each project source is
			// read into a throwaway editor; in form sources, each line between the declaration
			// start and end markers is taken as a field declaration and its second word as a type
			// name.
			m_CustomToolReferences = "";
			string CurrentFile = "";
			// A throwaway panel receives the status text that OpenFileChecked writes.
			StatusBarPanel PathPanel = new StatusBarPanel();
			if(m_CToolBoxControl.CustomToolAdded == true)
			{
				for(int i=0;i<m_CProjectTreeView.Nodes[0].Nodes[2].Nodes.Count;i++)
				{
					EditBox CEditBox = new EditBox();
					CEditBox.OpenFileChecked("Source files (*.cs)|*.cs",ref PathPanel,ref CurrentFile,(string) m_CProjectTreeView.Nodes[0].Nodes[2].Nodes[i].Tag);
					try
					{
						if(CEditBox.FindLineNumber(m_CodeGen.FormIDCode,false) != -1)
						{
							// Adding one turns the -1 not-found result into 0, so the test below
							// also rejects a missing marker; reading then starts one line past the
							// marker's number.
							int iFoundAt = CEditBox.FindLineNumber(m_CodeGen.ObjectDeclarationStart,false);
							iFoundAt++;
							if(iFoundAt != 0)
							{
								string sLine;
								sLine = CEditBox.GetLine(iFoundAt++);
								// Example: "    private MyTool myTool1;" becomes "private MyTool
								// myTool1", whose second word is "MyTool".
								string sLineTrimmed = sLine.TrimStart(new char[]{' '}).TrimEnd(new char[]{';'});
								while(sLineTrimmed.IndexOf(m_CodeGen.ObjectDeclarationEnd) == -1)
								{
									try
									{
										string[] sTok;
										string sTypeName;
										sTok = sLineTrimmed.Split(new char[]{' '});
										sTypeName = sTok[1];
										// Only toolbox entries from index 30 upward are compared
										// with the type name.
										for(int j = 30; j<m_CToolBoxControl.Tools.Count; j++)
										{
											ToolBoxEntry CCurrentTool = (ToolBoxEntry)m_CToolBoxControl.Tools[j];
											if(sTypeName == CCurrentTool.Tool.ToString())
											{
												string sAssemblyPath;
												// Each matching tool object has a public
												// AssemblyPath property, read through reflection
												// because the tool's type is known only at run time.
												sAssemblyPath = (string)CCurrentTool.Tool.GetType().InvokeMember("AssemblyPath", BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, CCurrentTool.Tool, null);
												string sAdd = '"'+"/r:"+ sAssemblyPath +'"';
												try
												{
													// The assembly is copied next to the build output,
													// overwriting, unless it already lies there.
													if(sAssemblyPath != m_ProjectOutputDir+"\\"+Path.GetFileName(sAssemblyPath))	System.IO.File.Copy(sAssemblyPath,m_ProjectOutputDir+"\\"+Path.GetFileName(sAssemblyPath),true);
												}
												catch
												{
													MessageBox.Show("Cannot copy assembly "+Path.GetFileName(sAssemblyPath)+" to project output directory "+m_ProjectOutputDir+". Project may not run correctly" , "Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
												}
												// A tool used in several forms is referenced once.
												if(m_CustomToolReferences.IndexOf (sAdd) == -1)
												{
													m_CustomToolReferences = m_CustomToolReferences + sAdd+" ";
												}
												
											}
										}
									}
									catch
									{
										// A line with fewer than two words, or any other error,
										// ends the scan of this file.
										break;
									}
									sLine = CEditBox.GetLine(iFoundAt++);
									sLineTrimmed = sLine.TrimStart(new char[]{' '}).TrimEnd(new char[]{';'});
								}
							
							}
						}
					}
					catch
					{
					}
				}
			}
		}
		#endregion

		#region AddLinksForDllsAndResources

		private void AddLinksForDllsAndResources()
		{
			string [] _aResTokens;
			// Turns the '¬' list into csc arguments by extension and rewrites the list with the
			// same prefixes. Example: "a.dll¬r.resources¬x.cs¬" gives the quoted arguments
			// /r:a.dll, /res:r.resources and x.cs, and the list "/r:a.dll¬/res:r.resources¬x.cs¬".
			// Empty entries, such as after the final '¬', are dropped.
			_aResTokens = m_FilesInProject.Split(new Char []{'¬'});
			m_FilesInProject = "";
			m_FilesForCompiler = "";
			foreach(String _s in _aResTokens)
			{
				if(_s != "")
				{
					if(System.IO.Path.GetExtension(_s).ToUpper() == ".DLL")
					{
						m_FilesForCompiler += @"""/r:"+_s+@""" ";
						m_FilesInProject +="/r:"+_s+"¬";
					}
					else if(System.IO.Path.GetExtension(_s).ToUpper() == ".RESOURCES")
					{
						m_FilesForCompiler += @"""/res:"+_s+@""" ";
						m_FilesInProject +="/res:"+_s+"¬";
					}
					else 
					{
						m_FilesForCompiler += @""""+_s+@""" ";
						m_FilesInProject +=_s+"¬";
					}
				}
			}
		}
		#endregion

		#region CompilerPresent

		private bool CompilerPresent()
		{
			// Checks the path GetCompilerPath built at startup.
			if(System.IO.File.Exists(m_CompilerPath)) 
				return true;

			return false;
		}
		
		#endregion

		#region ProcessMessages

		/// <summary>
		/// Parses saved compiler output, one message per line, into message list rows: image 1 and
		/// m_TotalWarnings for lines containing "warning CS", image 0 and m_TotalErrors for all
		/// others. A line is linked to a project file when that file's path, less its first
		/// character, appears within the line's first five characters; the /fullpaths switch makes
		/// csc begin lines with full paths.
		/// </summary>
		private void ProcessMessages(string FileName)
		{
			
			FileIO FileLoader = new FileIO(FileName,Enumerations.Access.OpenTextRead);
			m_TotalErrors = 0;
			m_TotalWarnings = 0;
			try
			{
				bool match = false;
				int iNumberLength;
				string [] sResTokens;
				sResTokens = m_FilesInProject.Split(new char[]{'¬'});
				string line1 = FileLoader.ReadLineOfText();
				// The loop ends only by throwing on an empty line, so the catch always appends the
				// totals row; a parsing error on any line also lands there, keeping the rows
				// already added.
				if(line1.Length == 0) {throw new Exception();}
				int iErrorLine = 0;
				int iDelimiterIndex = 0;
				while( line1 != "" )
				{
					match = false;
					ListViewItem LvItem = new ListViewItem();
					if(line1.IndexOf("warning CS") != -1)
					{
						LvItem.ImageIndex = 1;
						m_TotalWarnings++;
					}
					else
					{
						LvItem.ImageIndex = 0;
						m_TotalErrors++;
					}
					foreach(string sFile in sResTokens)
					{
						if(sFile != "")
						{
							// Dropping the first character means a source "C:\p\a.cs" is sought as
							// ":\p\a.cs", which is found at index 1 of "C:\p\a.cs(12,5): error
							// ...".
							string sParsed = sFile.Substring(1,sFile.Length-1);								
							// Backslashes in stored paths become the platform's separator before
							// matching.
							int iFoundAtLocation = line1.IndexOf(sParsed.Replace('\\', Path.DirectorySeparatorChar));
							if(iFoundAtLocation != -1 && iFoundAtLocation<5 )
							{ 
								LvItem.SubItems.Add(Path.GetFileName(sFile.Replace('\\', Path.DirectorySeparatorChar)));
								// The full path goes in Tag, which m_CMessageListView_Clicked uses
								// to find or open the file.
								LvItem.Tag = sFile;
								match = true;
								break;
							}
						}
					}
					if(match)
					{
						iDelimiterIndex = line1.IndexOf('(');
						if(iDelimiterIndex != -1)
						{
							// Line number is the text between '(' and the first ','; in
							// "C:\p\a.cs(12,5): ..." '(' is at 9 and ',' at 12, so two characters
							// from 10 give "12".
							iNumberLength = line1.IndexOf(',')-iDelimiterIndex-1;
							iErrorLine = Convert.ToInt32((line1.Substring(iDelimiterIndex + 1 , iNumberLength)));
							LvItem.SubItems.Add(iErrorLine.ToString());
						}
						else
						{
							LvItem.SubItems.Add("");
						}
						// Column is the text between the first ',' and the first ')': in the same
						// example ',' is at 12 and ')' at 14, giving "5".
						iDelimiterIndex = line1.IndexOf(',');
						if(iDelimiterIndex != -1)
						{
							iNumberLength = line1.IndexOf(')')-iDelimiterIndex-1;
							int iFoundAtCol = Convert.ToInt32 ((line1.Substring(iDelimiterIndex + 1 , iNumberLength)));
							FileIO _OpenerByLine = null;
							try
							{
								_OpenerByLine = new FileIO((string) LvItem.Tag ,Enumerations.Access.OpenTextRead);
								// The source file is read again only to count tabs on the reported
								// line.
								string[] _aStrings = _OpenerByLine.ReadTextFileToArray();
								// csc counts a tab as one column. The editor shows it as TabSize
								// columns, so each tab before csc's column adds TabSize-1. Example:
								// 2 tabs with TabSize 2, csc column 5 → 5 + 2*2 - 2 = 7.
								string _sTabCheck = _aStrings[iErrorLine-1];
								int _iTabCount = 0;
								for(int i=0; i<_sTabCheck.Length && i<iFoundAtCol-1; i++)
								{
									if(_sTabCheck[i] == '\t') _iTabCount +=1;
								}
								iFoundAtCol += (_iTabCount * m_CEditBox.TabSize)-_iTabCount;
							}
							catch
							{
								MessageBox.Show("An error occurred when processing messages","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
							}
							finally
							{
								if(_OpenerByLine != null) _OpenerByLine.CloseAll();
							}
							LvItem.SubItems.Add(iFoundAtCol.ToString());
						}
						else
						{
							LvItem.SubItems.Add("");
							LvItem.SubItems.Add("");
						}
					}
					else
					{
						LvItem.SubItems.Add("");
						LvItem.SubItems.Add("");
						LvItem.SubItems.Add("");
					}
					
					// Message text is what follows "):" with its colon trimmed, so the example
					// gives " error CS1002: ; expected"; a line without "):" is shown whole.
					iDelimiterIndex = line1.IndexOf("):");
					if(iDelimiterIndex != -1)
					{
					    LvItem.SubItems.Add(line1.Substring(iDelimiterIndex+1,line1.Length-(iDelimiterIndex+1)).TrimStart(new char[]{':'}));
					}
					else
					{
						LvItem.SubItems.Add(line1);
					}
					m_CMessageListView.Items.Add(LvItem);
					line1 = FileLoader.ReadLineOfText(); 
					if(line1.Length == 0) {throw new Exception();}
				}
			}
			catch
			{
				// Summary row with image 2 and totals in the Message column; it has no Tag, so
				// clicking it opens nothing.
				ListViewItem LvItem = new ListViewItem("");
				LvItem.ImageIndex = 2;
				LvItem.SubItems.Add("");
				LvItem.SubItems.Add("");
				LvItem.SubItems.Add("");
				LvItem.SubItems.Add("ERRORS: "+m_TotalErrors.ToString()+"   WARNINGS: "+m_TotalWarnings.ToString() );
				m_CMessageListView.Items.Add (LvItem);
			}
			finally{ if(FileLoader != null) FileLoader.CloseAll();}
		}

		#endregion

		#region CreateStringOfProjectFiles

		private void CreateStringOfProjectFiles()
		{
			// Joins the Tags of all DLL, resource and source nodes, in that order, each followed
			// by '¬', so the string always ends with '¬' when any file exists.
			m_FilesInProject = "";
			for(int i=0;i<m_CProjectTreeView.Nodes[0].Nodes[0].Nodes.Count;i++)
			{
				m_FilesInProject+=m_CProjectTreeView.Nodes[0].Nodes[0].Nodes[i].Tag+"¬";
			}
			for(int i=0;i<m_CProjectTreeView.Nodes[0].Nodes[1].Nodes.Count;i++)
			{
				m_FilesInProject+=m_CProjectTreeView.Nodes[0].Nodes[1].Nodes[i].Tag+"¬";
			}
			for(int i=0;i<m_CProjectTreeView.Nodes[0].Nodes[2].Nodes.Count;i++)
			{
				m_FilesInProject+=m_CProjectTreeView.Nodes[0].Nodes[2].Nodes[i].Tag+"¬";
			}
		}

		#endregion

		#region SaveProjectFile

		/// <summary>
		/// Writes &lt;ProjectDir&gt;\&lt;ProjectName&gt;.prj as Unicode text: subfolder flag, name,
		/// folder, output folder, icon; one '¬' line each for DLL, resource and source nodes; four
		/// output-type flags; find and replace history; then the paths in m_OpenTabPagesCollection.
		/// LoadProject reads this same order, so both change together.
		/// </summary>
		private void SaveProjectFile()
		{
			FileIO ProjectWriter = null;
			try
			{
				ProjectWriter = new FileIO(m_ProjectDir+"\\"+m_ProjectName+".prj",Enumerations.Access.CreateUnicodeWrite);
				ProjectWriter.WriteLineOfText(m_FPropertyDialog.AutoCreateSubDir.ToString());
				ProjectWriter.WriteLineOfText(m_ProjectName);
				ProjectWriter.WriteLineOfText(m_ProjectDir);
				ProjectWriter.WriteLineOfText(m_ProjectOutputDir);
				ProjectWriter.WriteLineOfText(m_FPropertyDialog.IconFileName);
				ProjectWriter.WriteCollectionToTextLine(m_CProjectTreeView.Nodes[0].Nodes[0].Nodes ,ItemInfo.Both, '¬', true);
				ProjectWriter.WriteCollectionToTextLine(m_CProjectTreeView.Nodes[0].Nodes[1].Nodes ,ItemInfo.Both, '¬', true);
				ProjectWriter.WriteCollectionToTextLine(m_CProjectTreeView.Nodes[0].Nodes[2].Nodes ,ItemInfo.Both, '¬', true);
				ProjectWriter.WriteLineOfText(m_FPropertyDialog.DotNetExe.ToString());
				ProjectWriter.WriteLineOfText(m_FPropertyDialog.WinExe.ToString());
				ProjectWriter.WriteLineOfText(m_FPropertyDialog.Dll.ToString());
				ProjectWriter.WriteLineOfText(m_FPropertyDialog.AspNet.ToString());
				ProjectWriter.WriteArrayToTextLine(m_CFindComboBox.GetItems(),'¬',true);
				ProjectWriter.WriteArrayToTextLine(m_CReplaceComboBox.GetItems(),'¬',true);
				string[] _aTabPages = new string[m_OpenTabPagesCollection.Count];
				m_OpenTabPagesCollection.CopyTo(_aTabPages,0);
				ProjectWriter.WriteArrayToTextLine(_aTabPages,'¬',false);
			}
			catch
			{
				MessageBox.Show("An error occurred when attempting to perform file operations. Project has not been saved.","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
			finally{if(ProjectWriter != null)ProjectWriter.CloseAll();}
		}
		#endregion

		#region SavePreferences

		/// <summary>
		/// Writes the sixteen settings lines in the order ProcessLayout reads them, followed by the
		/// dock layout, to Config.cfg in the start directory.
		/// </summary>
		private void SavePreferences()
		{
			FileIO ConfigFile = null;
			try
			{
				ConfigFile = new FileIO(m_InitialStartDirectory+"\\Config.cfg",Enumerations.Access.CreateUnicodeWrite);
				ConfigFile.WriteLineOfText(m_FTipsOfTheDayDialog.TipNumber.ToString());
				ConfigFile.WriteLineOfText(m_CEditBox.SyntaxHighlight.ToString());
				ConfigFile.WriteLineOfText(m_CEditBox.CodeCompletion.ToString());
				ConfigFile.WriteLineOfText(m_CEditBox.TabSize.ToString());
				ConfigFile.WriteLineOfText(m_FPreferenceDialog.LineNumbers.ToString());
				ConfigFile.WriteLineOfText(m_FPreferenceDialog.FontSize.ToString());
				ConfigFile.WriteLineOfText(m_FPreferenceDialog.TipsOfTheDay.ToString());
				ConfigFile.WriteLineOfText(m_FPreferenceDialog.UnsafeKeyword.ToString());
				ConfigFile.WriteLineOfText(m_FPreferenceDialog.DebugSwitch.ToString());
				ConfigFile.WriteLineOfText(m_FAspRunMessageDialog.Display.ToString());
				ConfigFile.WriteLineOfText(m_CToolBoxControl.UserControlReferences);
				ConfigFile.WriteLineOfText(m_CToolBoxControl.AddToolMessageDisplay.ToString());
				ConfigFile.WriteLineOfText(m_CToolBoxControl.UseImageListMessage.ToString());
				ConfigFile.WriteLineOfText(m_CToolBoxControl.UseSplitterMessage.ToString());
				ConfigFile.WriteLineOfText(m_CToolBoxControl.UseMenuStripMessageDisplay.ToString());
				ConfigFile.WriteLineOfText(m_FCodeCompletionDialog.Display.ToString());
				m_DockMng.SaveState(ConfigFile);
			}
			catch
			{
				MessageBox.Show("An error occurred when attempting to save configuration. Configuration settings have not been saved.","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
			finally{if(ConfigFile != null)ConfigFile.CloseAll();}
		}

		#endregion

		#region RecalculateStudioLayout
		//Recalculate the layout of the C#Studio.
		public virtual void RecalculateStudioLayout()
		{
			// Splits the width right of the find box between the two boxes. Example: width 1000
			// with the find box at 323 gives (1000-323)/2-10 = 328 for each box and places the
			// replace box at 323+328+10 = 661.
			if(this.WindowState != FormWindowState.Minimized)
			{
				m_CFindComboBox.Width = (this.Width - m_CFindComboBox.Left)/2 - FIND_REPLACE_CONTROL_PADDING;
				m_CReplaceComboBox.Left = m_CFindComboBox.Left + m_CFindComboBox.Width + FIND_REPLACE_CONTROL_PADDING;
				m_CReplaceComboBox.Width = (this.Width - m_CFindComboBox.Left)/2 - FIND_REPLACE_CONTROL_PADDING;
			}
		}
		#endregion

		#region OnPaint
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
		}
		#endregion

		#region OnSizeChanged

		protected override void OnSizeChanged(EventArgs e)
		{
			// Keeps the find and replace boxes sized to the form before base handling raises
			// SizeChanged.
			RecalculateStudioLayout();
			base.OnSizeChanged (e);
		}

		#endregion

		#region OnMove
		protected override void OnMove(EventArgs e)
		{
			base.OnMove (e);
		}
		#endregion

		#region OnLoad

		/// <summary>
		/// Lets the dock manager build its visible state, then shows the first-start notice, code
		/// completion dialog and tips as configured, all before the base Load event runs.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			m_DockMng.InitializeVisualState();
			if(m_FirstLoad)
			{
				MessageBox.Show("C#Studio is starting for the first time. You can change the layout by dragging or hiding the Properties, CompilerOutput, ToolBox and Project Explorer sections.","Information",MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
			if(m_FCodeCompletionDialog.Display)
			{
				m_FCodeCompletionDialog.ShowDialog();
				// After one successful run the completion dialog stays hidden, since Display is
				// saved with the preferences.
				if(m_FCodeCompletionDialog.Success)
				{
					m_FCodeCompletionDialog.Display = false;
				}
			}
			if(m_FPreferenceDialog.TipsOfTheDay)
			{
				m_FTipsOfTheDayDialog.ShowDialog();
				m_FPreferenceDialog.TipsOfTheDay = m_FTipsOfTheDayDialog.DisplayTips;
				// The next start shows the following tip; TipNumber is saved in Config.cfg.
				m_FTipsOfTheDayDialog.TipNumber ++;
			}
			m_FormWindowState = this.WindowState;
			base.OnLoad (e);
		}

		#endregion

		#region OnClosing

		/// <summary>
		/// A tool still held in the designer cancels closing; otherwise the designer's code is
		/// written back. Tab paths, preferences and the project are saved before the modified-file
		/// prompts, so they are written even if the user then cancels. Cancel at a prompt stops the
		/// loop and the close, and the recent project list is written in every case.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			DialogResult Result;
			int iTabPageCounter;
			EditBox CEditBox;
			ResourceEditor CResourceEdit;
			if(m_TSwitchView.ImageIndex == 20)
			{
				if(m_CFormDesignerControl.ReleaseSelectedTool() == true)
				{
					MessageBox.Show("Please move or delete tool before exiting program","Information",MessageBoxButtons.OK,MessageBoxIcon.Information);
					e.Cancel = true;
				}
				else
				{
					m_MView_ViewSourceSelected(null,null);
				}
			}
			if(e.Cancel != true)
			{
				m_OpenTabPagesCollection.Clear();
				for(iTabPageCounter=1; iTabPageCounter<m_CEditTabControl.TabPages.Count; iTabPageCounter++)
				{
					m_OpenTabPagesCollection.Add(m_CEditTabControl.TabPages[iTabPageCounter].Tag.ToString());
				}
				SavePreferences();
				SaveProjectFile();
				for(iTabPageCounter=1; iTabPageCounter<m_CEditTabControl.TabPages.Count; iTabPageCounter++)
				{
					m_FileName = ((string)m_CEditTabControl.TabPages[iTabPageCounter].Tag);
					if(m_CEditTabControl.TabPages[iTabPageCounter].Controls[0].GetType().Name != "ResourceEditor")
					{
						CEditBox = (EditBox)m_CEditTabControl.TabPages[iTabPageCounter].Controls[0];
						if(CEditBox.Modified == true)
						{
							m_CEditTabControl.SelectedIndex = iTabPageCounter;
							Result = MessageBox.Show("The file "+m_FileName+" has been changed.\n\nWould you like to save changes?","Query",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Question);
							switch(Result)
							{
								case DialogResult.Yes:
									CEditBox.SaveMyFile(m_FileName);
									e.Cancel = false;
									break;
								case DialogResult.No:
									e.Cancel = false;
									break;
								case DialogResult.Cancel:
								default:
									e.Cancel = true;
									break;
							}
						}
						// Stops at the first cancel, leaving later tabs unasked.
						if(e.Cancel == true)break;
					}
					else
					{
						CResourceEdit = (ResourceEditor)m_CEditTabControl.TabPages[iTabPageCounter].Controls[0];
						if(CResourceEdit.Modified == true)
						{
							m_CEditTabControl.SelectedIndex = iTabPageCounter;
							Result = MessageBox.Show("The file "+m_FileName+" has been changed.\n\nWould you like to save changes?","Query",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Question);
							switch(Result)
							{
								case DialogResult.Yes:
									int iTotalResources = CResourceEdit.SaveResourceFile();
									e.Cancel = false;
									break;
								case DialogResult.No:
									e.Cancel = false;
									break;
								case DialogResult.Cancel:
								default:
									e.Cancel = true;
									break;
							}
						}
						if(e.Cancel == true)break;
					}
				}
			}

			FileIO CreateProjectList = null;
			try
			{
				CreateProjectList = new FileIO(m_InitialStartDirectory+"\\ProjectList.txt",Enumerations.Access.CreateUnicodeWrite);
				CreateProjectList.WriteArrayToTextFile(m_WelcomePage.Items);
			}
			catch
			{
			}
			finally{if(CreateProjectList != null) CreateProjectList.CloseAll();}
			base.OnClosing(e);
		}
		#endregion

		#region OnClosed

		/// <summary>
		/// Deletes the per-project completion folder set in the constructor, the same folder
		/// ResolveDll.exe is given; any error is ignored.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			try
			{
				if(System.IO.Directory.Exists(m_CodeCompletion.ProjectAutoCompleteDirectory) == true)
				{
					System.IO.Directory.Delete(m_CodeCompletion.ProjectAutoCompleteDirectory,true);
				}
			}
			catch
			{
			}
		}
		#endregion
		
		#region Menu_Popups

		#region File

		/// <summary>
		/// Save and Save As need a file tab; Print is also off for resource tabs, which have no
		/// editor lines to print.
		/// </summary>
		private void m_MFile_Popup(object sender, EventArgs e)
		{
			if(m_CEditTabControl.SelectedIndex == 0)
			{
				m_MSave.Enabled = false;
				m_MSaveAs.Enabled = false;
				m_MPrint.Enabled = false;
			}
			else if(m_CEditTabControl.SelectedTab.Controls[0].GetType().Name == "ResourceEditor")
			{
				m_MSave.Enabled = true;
				m_MSaveAs.Enabled = true;
				m_MPrint.Enabled = false;
			}
			else
			{
				m_MSave.Enabled = true;
				m_MSaveAs.Enabled = true;
				m_MPrint.Enabled = true;
			}
		}

		#endregion File

		#region Edit

		/// <summary>
		/// Keeps main menu items, context items and toolbar buttons in step. All are disabled on
		/// the welcome tab, in designer mode (image 20) and for resource tabs; for an editor, Find,
		/// Replace, Select All and Goto are on, Undo follows CanUndo, and cut, copy, delete and
		/// add-to-find follow Selection.
		/// </summary>
		private void m_MEdit_Popup(object sender, EventArgs e)
		{
			if(m_CEditTabControl.TabCount > 0 && m_CEditTabControl.SelectedIndex != 0 && m_TSwitchView.ImageIndex != 20)
			{
				if(m_CEditTabControl.SelectedTab.Controls[0].GetType().Name == "ResourceEditor")
				{
					m_MUndo.Enabled = false;
					m_MCut.Enabled = false;
					m_MCCut.Enabled = false;
					m_TCut.Enabled = false;
					m_MCopy.Enabled = false;
					m_MCCopy.Enabled = false;
					m_TCopy.Enabled = false;
					m_MDelete.Enabled = false;
					m_MPaste.Enabled = false;
					m_MCDelete.Enabled = false;
					m_MAddToFind.Enabled = false;
					m_TPaste.Enabled = false;
					m_MFind.Enabled = false;
					m_TFind.Enabled = false;
					m_MCPaste.Enabled = false;
					m_MReplace.Enabled = false;
					m_TFind.Enabled = false;
					m_MSelectAll.Enabled = false;
					m_MGotoLine.Enabled = false;
				}
				else
				{
					EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
					m_MFind.Enabled = true;
					m_TFind.Enabled = true;
					m_MReplace.Enabled = true;
					m_MSelectAll.Enabled = true;
					m_MGotoLine.Enabled = true;
					// Paste is only switched on here, never off; cutting or copying also switches
					// it on.
					if(CEditBox.CanPaste == true)
					{
						m_MPaste.Enabled = true;
						m_MCPaste.Enabled = true;
						m_TPaste.Enabled = true;
					}
					if(CEditBox.CanUndo == true)
					{
						m_MUndo.Enabled = true;
						m_MCUndo.Enabled = true;
					}
					else
					{
						m_MUndo.Enabled = false;
						m_MCUndo.Enabled = false;
					}
					if(CEditBox.Selection == true)
					{
						m_MCut.Enabled = true;
						m_MCCut.Enabled = true;
						m_TCut.Enabled = true;
						m_MCopy.Enabled = true;
						m_MCCopy.Enabled = true;
						m_TCopy.Enabled = true;
						m_MDelete.Enabled = true;
						m_MCDelete.Enabled = true;
						m_MAddToFind.Enabled = true;
					}
					else
					{
						m_MCut.Enabled = false;
						m_MCCut.Enabled = false;
						m_TCut.Enabled = false;
						m_MCopy.Enabled = false;
						m_MCCopy.Enabled = false;
						m_TCopy.Enabled = false;
						m_MDelete.Enabled = false;
						m_MCDelete.Enabled = false;
						m_MAddToFind.Enabled = false;
					}
				}
			}
			else
			{
				m_MUndo.Enabled = false;
				m_MCut.Enabled = false;
				m_MCCut.Enabled = false;
				m_TCut.Enabled = false;
				m_MCopy.Enabled = false;
				m_MCCopy.Enabled = false;
				m_TCopy.Enabled = false;
				m_MDelete.Enabled = false;
				m_MPaste.Enabled = false;
				m_MCDelete.Enabled = false;
				m_MAddToFind.Enabled = false;
				m_TPaste.Enabled = false;
				m_MFind.Enabled = false;
				m_TFind.Enabled = false;
				m_MCPaste.Enabled = false;
				m_MReplace.Enabled = false;
				m_TFind.Enabled = false;
				m_MSelectAll.Enabled = false;
				m_MGotoLine.Enabled = false;
			}
		}

		#endregion Edit

		#region Project

		private void m_MProject_Popup(object sender, EventArgs e)
		{
			// Compile needs files to compile and a non-ASP.NET project; the toolbar button follows
			// the menu item.
			if(m_FilesToCompile == true && m_FPropertyDialog.AspNet == false)
			{
				m_MCompile.Enabled = true;
				m_TCompile.Enabled = true;
			}
			else
			{
				m_MCompile.Enabled = false;
				m_TCompile.Enabled = false;
			}
		}

		#endregion Project

		#region View

		/// <summary>
		/// In code view (19) with an editor tab, View Form is offered only when the form marker is
		/// present and View Source is off; in designer view (20) only View Source is offered;
		/// elsewhere both are off.
		/// </summary>
		private void m_MView_Popup(object sender, EventArgs e)
		{
			if(m_TSwitchView.ImageIndex == 19 && m_CEditTabControl.TabCount > 0 && m_CEditTabControl.SelectedIndex != 0)
			{
				if(m_CEditTabControl.SelectedTab.Controls[0].GetType().Name == "ResourceEditor")
				{
					m_MViewSource.Enabled = false;
					m_MViewForm.Enabled = false;
					m_TSwitchView.Enabled = false;
				}
				else
				{
					EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
					if(CEditBox.FindLineNumber(m_CodeGen.FormIDCode,false) == -1)
					{
						m_MViewSource.Enabled = false;
						m_MViewForm.Enabled = false;
						ManageFormDesignerToolBarButtons(CEditBox);
					}
					else
					{
						m_MViewForm.Enabled = true;
						m_MViewSource.Enabled = false;
						ManageFormDesignerToolBarButtons(CEditBox);
					}
				}
			}
			else if(m_TSwitchView.ImageIndex == 20)
			{
				m_MViewSource.Enabled = true;
				m_MViewForm.Enabled = false;
			}
			else
			{
				m_MViewSource.Enabled = false;
				m_MViewForm.Enabled = false;
			}
			
		}

		#endregion View

		#region Html

		/// <summary>
		/// HTML inserts are offered in code view for any editor file type except Source, for
		/// instance text, XML or ASP.NET files.
		/// </summary>
		private void m_MHtml_Popup(object sender, EventArgs e)
		{
			if(m_TSwitchView.ImageIndex == 19 && m_CEditTabControl.TabCount > 0 && m_CEditTabControl.SelectedIndex != 0)
			{
				if(m_CEditTabControl.SelectedTab.Controls[0].GetType().Name == "ResourceEditor")
				{
					m_MBold.Enabled = false;
					m_MItalic.Enabled = false;
					m_MUnderline.Enabled = false;
					m_MH1.Enabled = false;
					m_MH2.Enabled = false;
					m_MH3.Enabled = false;
					m_MLineBreak.Enabled = false;
					m_MParagraph.Enabled = false;
					m_MHorizontalRule.Enabled = false;
					m_MPreformatted.Enabled = false;
					m_MAlignLeft.Enabled = false;
					m_MCenter.Enabled = false;
					m_MAlignRight.Enabled = false;
				}
				else
				{
					EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
					if(CEditBox.FileType != FileType.Source)
					{
						m_MBold.Enabled = true;
						m_MItalic.Enabled = true;
						m_MUnderline.Enabled = true;
						m_MH1.Enabled = true;
						m_MH2.Enabled = true;
						m_MH3.Enabled = true;
						m_MLineBreak.Enabled = true;
						m_MParagraph.Enabled = true;
						m_MHorizontalRule.Enabled = true;
						m_MPreformatted.Enabled = true;
						m_MAlignLeft.Enabled = true;
						m_MCenter.Enabled = true;
						m_MAlignRight.Enabled = true;
					}
					else
					{
						m_MBold.Enabled = false;
						m_MItalic.Enabled = false;
						m_MUnderline.Enabled = false;
						m_MH1.Enabled = false;
						m_MH2.Enabled = false;
						m_MH3.Enabled = false;
						m_MLineBreak.Enabled = false;
						m_MParagraph.Enabled = false;
						m_MHorizontalRule.Enabled = false;
						m_MPreformatted.Enabled = false;
						m_MAlignLeft.Enabled = false;
						m_MCenter.Enabled = false;
						m_MAlignRight.Enabled = false;
					}
				}
			}
			else 
			{
				m_MBold.Enabled = false;
				m_MItalic.Enabled = false;
				m_MUnderline.Enabled = false;
				m_MH1.Enabled = false;
				m_MH2.Enabled = false;
				m_MH3.Enabled = false;
				m_MLineBreak.Enabled = false;
				m_MParagraph.Enabled = false;
				m_MHorizontalRule.Enabled = false;
				m_MPreformatted.Enabled = false;
				m_MAlignLeft.Enabled = false;
				m_MCenter.Enabled = false;
				m_MAlignRight.Enabled = false;
			}
		}

		#endregion Html

		#endregion Menu_Popups

		#region Menus

		#region File

		/// <summary>
		/// Leaves the designer first, then opens the New File dialog set up for an ASP.NET or
		/// executable project in the project folder. A non-resource file resets the template editor
		/// and may join Source Files; a resource file may join Resource Files; UpdateTabControl
		/// then opens the tab with flags for the chosen kind.
		/// </summary>
		private void m_MFile_NewSelected(object sender, EventArgs e)
		{
			if(m_TSwitchView.ImageIndex == 20)
			{
				m_MView_ViewSourceSelected(null,null);
				if(m_ViewSourceSuccess == false)
				{
					return;
				}
			}
			if(m_FPropertyDialog.AspNet == true)
			{
				m_FNewFileDialog.ProjectType = Enumerations.ProjectType.Asp;
			}
			else
			{
				m_FNewFileDialog.ProjectType = Enumerations.ProjectType.Exe;
			}
			m_FNewFileDialog.NewFileDir = m_ProjectDir;
			m_FNewFileDialog.NewFileName = "";
			m_FNewFileDialog.Cancelled = false;
			m_FNewFileDialog.ShowDialog();
			if(m_FNewFileDialog.Cancelled == false && m_FNewFileDialog.FailedToCreate == false)
			{
				if(m_FNewFileDialog.FileType != Enumerations.FileType.Resource)
				{
					// Reset empties the template editor so the new tab starts blank; it takes
					// m_FileName by reference.
					m_CEditBox.Reset(ref m_CPanel1,ref m_FileName);
					m_CEditBox.FileType = m_FNewFileDialog.FileType;
					if((m_FNewFileDialog.FileType == Enumerations.FileType.Source || m_FNewFileDialog.FileType == Enumerations.FileType.AspNet || m_FNewFileDialog.FileType == Enumerations.FileType.WebControl) && m_FNewFileDialog.AddToProject == true) 
					{
						TreeNode Node = new TreeNode(Path.GetFileName(m_FNewFileDialog.NewFileName));
						Node.Tag = m_FNewFileDialog.NewFileDir+"\\"+m_FNewFileDialog.NewFileName;
						// Duplication tests for a node with this name in Source Files; an existing
						// file is not added twice and compile or run state is left as it was.
						if( m_CProjectTreeView.Duplication(m_CProjectTreeView.Nodes[0].Nodes[2].Nodes , Node) == false )
						{
							Node.ImageIndex = 6;
							Node.SelectedImageIndex = 6;
							m_CProjectTreeView.Nodes[0].Nodes[2].Nodes.Add (Node);
							if(m_FNewFileDialog.FileType == Enumerations.FileType.Source && m_FNewFileDialog.ProjectType != Enumerations.ProjectType.Asp)
							{
								m_FilesToCompile = true;
								m_TCompile.Enabled = true;
							}
							else
							{
								m_TRun.Enabled = true;
								m_MRun.Enabled   = true;
							}
						}
					}
				}
				else if(m_FNewFileDialog.AddToProject == true)
				{
					TreeNode Node = new TreeNode(Path.GetFileName(m_FNewFileDialog.NewFileName));
					Node.Tag = m_FNewFileDialog.NewFileDir+"\\"+m_FNewFileDialog.NewFileName;
					if( m_CProjectTreeView.Duplication(m_CProjectTreeView.Nodes[0].Nodes[1].Nodes , Node) == false)
					{
						Node.ImageIndex = 6;
						Node.SelectedImageIndex = 6;
						m_CProjectTreeView.Nodes[0].Nodes[1].Nodes.Add (Node);
					}
				}
				if(m_FNewFileDialog.FailedToCreate == false)
				{
					// Flags are (WinForm, AspNet, Source, NewFile, Resource): ASP.NET pages get
					// the ASP.NET template, plain sources the console template, form sources the
					// generated form code; all but resources pass NewFile so an open tab with the
					// same path is reset.
					m_FileName = m_FNewFileDialog.NewFileDir+"\\"+m_FNewFileDialog.NewFileName;
					if(m_FNewFileDialog.FileType == Enumerations.FileType.AspNet)	UpdateTabControl(false,true,false,true, false);
					else if(m_FNewFileDialog.FileType == Enumerations.FileType.Source && m_FNewFileDialog.WinForm == false) UpdateTabControl(false,false,true,true, false);
					else if(m_FNewFileDialog.FileType == Enumerations.FileType.Resource) UpdateTabControl(false,false,false,false, true);
					else UpdateTabControl(m_FNewFileDialog.WinForm,false,false,true, false);
				}
			}
		}

		/// <summary>
		/// Leaves the designer, asks for a file and opens it in a tab. A compilable file not in
		/// Source Files (.cs, or .aspx and .cs in an ASP.NET project) may be added there, and a
		/// .resources file may be added to Resource Files.
		/// </summary>
		private void m_MFile_OpenSelected(object sender, EventArgs e)
		{
			if(m_TSwitchView.ImageIndex == 20)
			{
				m_MView_ViewSourceSelected(null,null);
				if(m_ViewSourceSuccess == false)
				{
					return;
				}
			}
			// The call fills m_FileName with the chosen path, which every test below reads.
			if(m_CEditBox.OpenFileDialogChecked("Source files (*.cs)|*.cs|Text files (*.txt)|*.txt|Web Form files (*.aspx)|*.aspx|Xml files (*.xml)|*.xml|Resource Files (*.resources)|*.resources",ref m_CPanel1 , ref m_FileName))
			{
				if(Path.GetExtension(m_FileName).ToUpper() != ".TXT" && Path.GetExtension(m_FileName).ToUpper() != ".XML" && ((Path.GetExtension(m_FileName).ToUpper() == ".CS" && m_FPropertyDialog.AspNet == false) || ((Path.GetExtension(m_FileName).ToUpper() == ".ASPX"|| Path.GetExtension(m_FileName).ToUpper() == ".CS") && m_FPropertyDialog.AspNet == true)))
				{
					TreeNode Node = new TreeNode(Path.GetFileName(m_FileName));
					Node.Tag = m_FileName;
					if(m_CProjectTreeView.Duplication(m_CProjectTreeView.Nodes[0].Nodes[2].Nodes , Node) == false) 
					{
						DialogResult Result;
						Result = MessageBox.Show("This file is not in your current project. Do you wish to add to your project?","Query",MessageBoxButtons.YesNo,MessageBoxIcon.Question);
						if(Result == DialogResult.Yes)
						{
							Node.ImageIndex = 6;
							Node.SelectedImageIndex = 6;
							m_CProjectTreeView.Nodes[0].Nodes[2].Nodes.Add (Node);
							if(m_FPropertyDialog.AspNet == false)
							{
								m_FilesToCompile = true;
								m_TCompile.Enabled = true;
							}
							else
							{
								m_MRun.Enabled = true;
								m_TRun.Enabled   = true;
							}
						}
					}
				}
				if(Path.GetExtension(m_FileName).ToUpper() == ".TXT")
				{
					m_CEditBox.FileType = FileType.Text;
				}
				else if(Path.GetFileNameWithoutExtension(m_FileName).EndsWith(".ascx"))
				{
					m_CEditBox.FileType = FileType.WebControl;
				}
				else if(Path.GetExtension(m_FileName).ToUpper() == ".CS")
				{
					m_CEditBox.FileType = FileType.Source;
				}
				else if(Path.GetExtension(m_FileName).ToUpper() == ".XML")
				{
					m_CEditBox.FileType = FileType.Xml;
				}
				else if(Path.GetExtension(m_FileName).ToUpper() == ".ASPX")
				{
					m_CEditBox.FileType = FileType.AspNet;
				}
				if(Path.GetExtension(m_FileName).ToUpper() != ".RESOURCES")
				{
					UpdateTabControl(false,false,false,false, false);
				}
				else
				{	
					TreeNode Node = new TreeNode(Path.GetFileName(m_FileName));
					Node.Tag = m_FileName;
					if(m_CProjectTreeView.Duplication(m_CProjectTreeView.Nodes[0].Nodes[1].Nodes , Node) == false)
					{
						DialogResult Result;
						Result = MessageBox.Show("This file is not in your current project. Do you wish to add to your project?","Query",MessageBoxButtons.YesNo,MessageBoxIcon.Question);
						if(Result == DialogResult.Yes)
						{
							Node.ImageIndex = 6;
							Node.SelectedImageIndex = 6;
							m_CProjectTreeView.Nodes[0].Nodes[1].Nodes.Add (Node);
						}
					}
					UpdateTabControl(false,false,false,false, true);
				}
			}
		}

		/// <summary>
		/// Saves the selected tab: editor text to the path in its Tag, or the resource editor to
		/// its own file.
		/// </summary>
		private void m_MFile_SaveSelected(object sender, EventArgs e)
		{
			EditBox CEditBox;
			if(m_CEditTabControl.SelectedTab.Controls[0].GetType().Name != "ResourceEditor")
			{
				CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
				m_FileName = (string)m_CEditTabControl.SelectedTab.Tag;
				CEditBox.SaveMyFile(m_FileName);
			}
			else
			{
				ResourceEditor CResourceEditor = (ResourceEditor)m_CEditTabControl.SelectedTab.Controls[0];
				int iSavedAmount = CResourceEditor.SaveResourceFile();
			}
		}

		/// <summary>
		/// Picks a filter from the editor's file type, then saves under a new name. For an editor,
		/// Source Files nodes tagged with the old path take the new one, and for a form source the
		/// matching .resources file is moved to the new base name, so Form1.cs saved as Main.cs
		/// moves Form1.resources to Main.resources. A resource tab moves its file and saves there.
		/// </summary>
		private void m_MFile_SaveAsSelected(object sender, EventArgs e)
		{
			m_FileName = (string)m_CEditTabControl.SelectedTab.Tag;
			string sFilter = "";
			EditBox CEditBox;
			if(m_CEditTabControl.SelectedTab.Controls[0].GetType().Name != "ResourceEditor")
			{
				CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
				if(CEditBox.FileType == FileType.Text)
				{
					sFilter = "Text files (*.txt)|*.txt";
				}
				else if(CEditBox.FileType == FileType.AspNet)
				{
					sFilter = "ASP.Net files (*.aspx)|*.aspx";
				}
				else if(CEditBox.FileType == FileType.Xml)
				{
					sFilter = "Xml files (*.xml)|*.xml";
				}
				else if(CEditBox.FileType == FileType.WebControl)
				{
					sFilter = "Web User Control (*.cs)|*.cs";
				}
				else
				{
					sFilter = "Source files (*.cs)|*.cs";
				}
			}
			else
			{
				sFilter = "Resource Files (*.resources)|*.resources";
			}
			string sOldFileName = m_FileName;
			if(m_CEditTabControl.SelectedTab.Controls[0].GetType().Name != "ResourceEditor")
			{
				EditBox CEdit = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
				if(CEdit.SaveMyFileDialog(sFilter,ref m_CPanel1,ref m_FileName) == true )
				{
					int iCounter;
					TreeNode sCurrentTreeNode;
					for(iCounter = 0; iCounter<m_CProjectTreeView.Nodes[0].Nodes[2].Nodes.Count; iCounter++)
					{
						sCurrentTreeNode = m_CProjectTreeView.Nodes[0].Nodes[2].Nodes[iCounter];
						if((string)sCurrentTreeNode.Tag ==  sOldFileName)
						{
							sCurrentTreeNode.Tag = m_FileName;
							sCurrentTreeNode.Text = Path.GetFileName(m_FileName);
						}
					}
					if(CEdit.FindLineNumber(m_CodeGen.FormIDCode,false) != -1)
					{
						//Changing resources file name
						try
						{
							// Duplication with a name string returns the matching node or null; a
							// null makes the lines below throw into the empty catch, leaving no
							// rename.
							TreeNode  CResourceNode = m_CProjectTreeView.Duplication(m_CProjectTreeView.Nodes[0].Nodes[1].Nodes , Path.GetFileNameWithoutExtension(sOldFileName)+".resources");
							string sResOldName = ((string)CResourceNode.Tag);
							string sResNewName = Path.GetDirectoryName((string)CResourceNode.Tag) + @"\"+ Path.GetFileNameWithoutExtension(m_FileName) +".resources";
							File.Move(sResOldName ,sResNewName);
							CResourceNode.Text = Path.GetFileNameWithoutExtension(m_FileName)+".resources";
							CResourceNode.Tag = sResNewName;
						}
						catch{}
					}
				}
			}
			else
			{
				SaveFileDialog SaveDialog = new SaveFileDialog();
				SaveDialog.Filter = sFilter;
				if(SaveDialog.ShowDialog() == DialogResult.OK)
				{
					try
					{
						File.Move(m_FileName,SaveDialog.FileName);
						ResourceEditor CResourceEditor = (ResourceEditor) m_CEditTabControl.SelectedTab.Controls[0];
						CResourceEditor.ResourceFileName = SaveDialog.FileName;
						CResourceEditor.SaveResourceFile();
						m_CPanel1.Text = SaveDialog.FileName;
					}
					catch{}
					m_FileName = SaveDialog.FileName;
					int iCounter;
					TreeNode sCurrentTreeNode;
					for(iCounter = 0; iCounter<m_CProjectTreeView.Nodes[0].Nodes[1].Nodes.Count; iCounter++)
					{
						sCurrentTreeNode = m_CProjectTreeView.Nodes[0].Nodes[1].Nodes[iCounter];
						if((string)sCurrentTreeNode.Tag ==  sOldFileName)
						{
							sCurrentTreeNode.Tag = m_FileName;
							sCurrentTreeNode.Text = Path.GetFileName(m_FileName);
						}
					}
				}
			}
			m_CEditTabControl.SelectedTab.Tag = m_FileName;
			m_CEditTabControl.SelectedTab.Text = Path.GetFileName(m_FileName);
		}

		private void m_MFile_PageSetupSelected(object sender, EventArgs e)
		{
			m_Printer.PageSetup();
		}

		/// <summary>
		/// Prints the selected editor's lines with the line-number and font-size preferences,
		/// headed by the file name.
		/// </summary>
		private void m_MFile_PrintSelected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			m_Printer.LineNumbers =  m_FPreferenceDialog.LineNumbers;
			m_Printer.FontSize    = m_FPreferenceDialog.FontSize;
			m_Printer.Header      = Path.GetFileName((string)m_CEditTabControl.SelectedTab.Tag);
			m_Printer.Print(CEditBox.Lines, CEditBox.TabSize);
		}

		private void m_MFile_ExitSelected(object sender, EventArgs e)
		{
			Close();
		}

		#endregion File

		#region Edit

		private void m_MEdit_UndoSelected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			CEditBox.Undo();
		}

		/// <summary>
		/// After a cut or copy the paste items are enabled without checking the clipboard.
		/// </summary>
		private void m_MEdit_CutSelected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			CEditBox.Cut();
			m_MPaste.Enabled = true;
			m_MCPaste.Enabled = true;
			m_TPaste.Enabled = true;
		}

		private void m_MEdit_CopySelected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			CEditBox.Copy();
			m_MPaste.Enabled = true;
			m_MCPaste.Enabled = true;
			m_TPaste.Enabled = true;
		}

		private void m_MEdit_PasteSelected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			CEditBox.Paste();
		}

		private void m_MEdit_DeleteSelected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			CEditBox.Delete();
		}

		/// <summary>
		/// Searches the selected editor for the find box text; an empty box only shows a message.
		/// </summary>
		private void m_MEdit_FindSelected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			if(m_CFindComboBox.Text != "")
			{
				CEditBox.FindText(m_CFindComboBox.Text);
			}
			else
			{
				MessageBox.Show("Please enter something to find","Information",MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Adds the selection, less trailing newlines and spaces and leading spaces, to the find
		/// history, which SaveProjectFile stores with the project.
		/// </summary>
		private void m_MEdit_AddToFindSelected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			string sSelected;
			sSelected = CEditBox.SelectedText;
			sSelected = sSelected.TrimEnd('\n',' ');
			sSelected = sSelected.TrimStart(' ');
			m_CFindComboBox.AddItem(sSelected);
		}



		private void m_MEdit_ReplaceSelected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			if(m_CFindComboBox.Text != "")
			{
				CEditBox.ReplaceText(m_CFindComboBox.Text,m_CReplaceComboBox.Text);
			}
			else
			{
				MessageBox.Show("Please enter something to find","Information",MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// The dialog is given the editor's line count; the editor then goes to the chosen line at
		/// column 1.
		/// </summary>
		private void m_MEdit_GotoLineSelected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			GotoLineDialog GotoLineDialog = new GotoLineDialog(CEditBox.Lines.Length);
			if(GotoLineDialog.ShowDialog() != DialogResult.Cancel)
			{
				CEditBox.GotoLine(GotoLineDialog.Line,1);
			}
		}

		private void m_MEdit_SelectAllSelected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			CEditBox.SelectAll();
		}
		
		#endregion Edit

		#region View

		/// <summary>
		/// Rebuilds the default docking under a paint lock: the dock manager is reset, the
		/// completion controls are added back to the form, the default layout is built and the main
		/// controls are placed again. The View entries return to disabled, as at startup, and the
		/// designer tools are disabled.
		/// </summary>
		private void m_MView_RestoreLayoutSelected(object sender, EventArgs e)
		{
			LockWindowUpdate(this.Handle);
			m_DockMng.Reset();
			this.Controls.AddRange(new Control[]{m_COverloadLabel,m_CTypeInfo});
			RestoreDefaultLayout();
			m_DockMng.AddControlsToDockControls(new Control[]{m_CProjectTreeView,m_CEditTabControl,m_CMessageListView,m_CToolBoxControl,m_CPropertiesComponentsPanel});
			m_DockMng.InitializeVisualState();
			LockWindowUpdate(IntPtr.Zero);
			m_CToolPropertyGrid.Enabled = false;
			m_CToolBoxControl.Enabled = false;
			m_MToolBox.Enabled = false;
			m_MProperties.Enabled = false;
			m_MProjectExplorer.Enabled = false;
			m_MCompilerOutput.Enabled = false;
		}
		/// <summary>
		/// Shows the panel in a new floating dock and disables its View entry until
		/// DockControlClosed reports it closed; the three handlers below do the same for their
		/// panels.
		/// </summary>
		private void m_MView_CompilerOutputSelected(object sender, EventArgs e)
		{
			m_DockMng.CreateNewFloatingDock(m_CMessageListView);
			m_MCompilerOutput.Enabled = false;
		}
		private void m_MView_PropertiesSelected(object sender, EventArgs e)
		{
			m_DockMng.CreateNewFloatingDock(m_CPropertiesComponentsPanel);
			m_MProperties.Enabled = false;
		}

		private void m_MView_ProjectExplorerSelected(object sender, EventArgs e)
		{
			m_DockMng.CreateNewFloatingDock(m_CProjectTreeView);
			m_MProjectExplorer.Enabled = false;
		}
		private void m_MView_ToolBoxSelected(object sender, EventArgs e)
		{
			m_DockMng.CreateNewFloatingDock(m_CToolBoxControl);
			m_MToolBox.Enabled = false;
		}

		/// <summary>
		/// Leaves the designer unless a tool is still held, which shows a message and sets
		/// m_ViewSourceSuccess false. Otherwise it makes sure the form has a .resources file,
		/// generates source into the selected editor from the designer form and component list,
		/// reloads that resource file in any open resource tab and swaps the editor tabs back into
		/// the designer's dock slot.
		/// </summary>
		private void m_MView_ViewSourceSelected(object sender, EventArgs e)
		{
			m_ViewSourceSuccess = true;
			// Does nothing outside designer mode, so callers may call it unconditionally and then
			// test m_ViewSourceSuccess.
			if(m_CEditTabControl.TabPages.Count > 0 && m_TSwitchView.ImageIndex == 20)
			{
				if(m_CFormDesignerControl.ReleaseSelectedTool() == false)
				{
					m_TSnapToGrid.Enabled = false;
					EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
					TreeNode _cResourceNode = m_CProjectTreeView.Duplication(m_CProjectTreeView.Nodes[0].Nodes[1].Nodes,Path.GetFileNameWithoutExtension((string)m_CEditTabControl.SelectedTab.Tag)+".resources");
					if(_cResourceNode == null)
					{
						_cResourceNode = new TreeNode(Path.GetFileNameWithoutExtension(m_CEditTabControl.SelectedTab.Tag.ToString())+".resources");
						_cResourceNode.Tag = m_ProjectDir+"\\"+_cResourceNode.Text;
						_cResourceNode.ImageIndex = 6;
						_cResourceNode.SelectedImageIndex = 6;
						FileIO _cCreateResourceFile = null;
						try
						{
							_cCreateResourceFile = new FileIO((string) _cResourceNode.Tag,Enumerations.Access.CreateBinaryWrite);
						}
						catch
						{
							MessageBox.Show("Could not create form resource file.", "Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
						}
						finally
						{	if(_cCreateResourceFile != null) _cCreateResourceFile.CloseAll();	}
						if(m_CProjectTreeView.Duplication(m_CProjectTreeView.Nodes[0].Nodes[1].Nodes,_cResourceNode) == false)
						{
							m_CProjectTreeView.Nodes[0].Nodes[1].Nodes.Add (_cResourceNode);
						}
					}
					// Copies the designer's size to the tab control before the two are swapped.
					m_CEditTabControl.Size = m_CFormDesignerControl.Size;
					// The generator takes the namespace, name and constructor m_FormGen read when
					// the designer opened, whether a MenuStrip row exists, and which click events
					// the menu editor was asked to create.
					m_CodeGen.FormNamespace = m_FormGen.FormNamespace;
					m_CodeGen.FormName = m_FormGen.FormName;
					m_CodeGen.FormConstructor = m_FormGen.FormConstructor;
					m_CodeGen.GenerateMenuStrip = CheckMenuStripRequired();
					m_CodeGen.CreateMenuClickEvents = m_FMenuStripEditDialog.RequestedCreateEvents;
					try
					{
						// Errors from generation are ignored; the resource reload and swap below
						// still run.
						m_CodeGen.CreateCode(m_CFormDesignerControl.FDesignerForm , CEditBox ,  _cResourceNode ,m_CComponentListView ,m_CProjectTreeView,m_ProjectDir,m_FileName);
					}
					catch{}
					UpdateLoadedResourceFileWithFormDesignerModifications(_cResourceNode.Tag.ToString());
					CEditBox.ResetScrollBarValues();
					CEditBox.TurnOffTypeInfo();
					m_CComponentListView.Items.Clear();
					LockWindowUpdate(this.Handle);
					m_CToolBoxControl.DeselectTool();
					m_DockMng.SwapControl(m_CEditTabControl,m_CFormDesignerControl);
					LockWindowUpdate(IntPtr.Zero);
					m_CToolBoxControl.Enabled = false;
					m_CToolPropertyGrid.Enabled = false;
					m_CComponentListView.Enabled = false;
					m_CToolPropertyGrid.Refresh();
					m_TSwitchView.ImageIndex = 19;
				}
				else
				{
					MessageBox.Show("Please move or delete selected tool before viewing source code.","Information",MessageBoxButtons.OK,MessageBoxIcon.Information);
					m_ViewSourceSuccess = false;
				}
			}
		}

		/// <summary>
		/// Opens the designer for the selected editor when it holds the form marker: a fresh
		/// designer control is built, its step set from m_SnapToGrid, and m_FormGen parses the
		/// source and resource node into it. On success the designer replaces the editor tabs and
		/// the toolbox, grid and component list are enabled; on failure the user may load the
		/// Backup copy into a tab.
		/// </summary>
		private void m_MView_ViewFormSelected(object sender, EventArgs e)
		{
			LockWindowUpdate(this.Handle);
			m_CTypeInfo.Visible = false;
			if(m_TSwitchView.ImageIndex == 19 && m_CEditTabControl.TabPages.Count > 0)
			{	
				EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
				if(CEditBox.FindLineNumber(m_CodeGen.FormIDCode,false) != -1)
				{
					// The mode flag is set before parsing and set back to 19 if parsing fails.
					m_TSwitchView.ImageIndex = 20;
					TreeNode _cProjectTreeNode = m_CProjectTreeView.Duplication(m_CProjectTreeView.Nodes[0].Nodes[1].Nodes,Path.GetFileNameWithoutExtension((string)m_CEditTabControl.SelectedTab.Tag)+".resources");
					m_CFormDesignerControl.Dispose();
					m_CFormDesignerControl = new FormDesignerControl();
					m_CFormDesignerControl.Size = m_CEditTabControl.Size;
					m_CFormDesignerControl.BackColor = Color.White;
					m_CFormDesignerControl.Dock = DockStyle.Top;
					m_CFormDesignerControl.ToolPropertyGrid = m_CToolPropertyGrid;
					m_CFormDesignerControl.ProjectOutputDir = m_ProjectOutputDir;
					m_CFormDesignerControl.ToolBox = m_CToolBoxControl;
					m_CFormDesignerControl.Name = "EditTabControl";
					if(m_SnapToGrid == true)
					{
						// Step 8 with snapping, 1 without; toolbar button 11 changes both later.
						m_CFormDesignerControl.HighlightedToolControl.Step = 8;
						m_CFormDesignerControl.FDesignerForm.Step = 8;
					}
					else
					{
						m_CFormDesignerControl.HighlightedToolControl.Step = 1;
						m_CFormDesignerControl.FDesignerForm.Step = 1;
					}
					m_FormGen.ComponentListView = m_CComponentListView;
					try
					{
						m_FormGen.FromCode(m_CFormDesignerControl.FDesignerForm , CEditBox, _cProjectTreeNode);
					}
					catch{}
					if(m_FormGen.SuccessfullRead == true)
					{
						m_DockMng.SwapControl(m_CFormDesignerControl,m_CEditTabControl);
						m_MEdit_Popup(null,null);
						m_CToolBoxControl.Enabled = true;
						m_CToolBoxControl.FormDesignerControl = m_CFormDesignerControl;
						m_CToolPropertyGrid.Enabled = true;
						m_CToolPropertyGrid.SelectedObject = m_CFormDesignerControl.FDesignerForm;
						m_CComponentListView.Enabled = true;
						m_DesignerFormOldName = m_CFormDesignerControl.FDesignerForm.FormName;
						if(_cProjectTreeNode != null)
						{
							m_FormResourceFilePath = _cProjectTreeNode.Tag.ToString();
							m_TSnapToGrid.Enabled = true;
							if(System.IO.Directory.Exists(m_ProjectDir+"\\Backup") == false)
							{
								try
								{
									System.IO.Directory.CreateDirectory(m_ProjectDir+"\\Backup");
								}
								catch(Exception ex)
								{
									MessageBox.Show(ex.Message);
								}
							}
							// A copy of the parsed source goes to Backup, so a later failed parse
							// can offer it.
							CEditBox.SaveMyFile(m_ProjectDir+"\\Backup\\"+Path.GetFileName(m_FileName));
						}
					}
					else
					{
						m_FormResourceFilePath = "";
						m_TSwitchView.ImageIndex = 19;
						DialogResult Result = MessageBox.Show("Critical parts of form source file has been modified. The form designer cannot be generated. Would you like a backup of this file loaded into the editor for you to view? You can then decide if you wish to repair or replace the original.","Query",MessageBoxButtons.YesNo,MessageBoxIcon.Question);
						if(Result == DialogResult.Yes)
						{
							string sExtension = Path.GetExtension(m_CEditTabControl.SelectedTab.Tag.ToString()).ToUpper();
							if(Path.GetFileNameWithoutExtension(m_FileName).EndsWith(".ascx"))
							{
								m_CEditBox.FileType = FileType.WebControl;
							}
							else if(sExtension == ".CS")
							{
								m_CEditBox.FileType = FileType.Source;
							}
							else if(sExtension == ".ASPX")
							{
								m_CEditBox.FileType = FileType.AspNet;
							}
							else if(sExtension == ".XML")
							{
								m_CEditBox.FileType = FileType.Xml;
							}
							else
							{
								m_CEditBox.FileType = FileType.Text;
							}
							// Loads the backup file named like the tab's file into the template
							// editor; UpdateTabControl then shows it under the path
							// OpenFileChecked left in m_FileName.
							m_CEditBox.OpenFileChecked("Source files (*.cs)|*.cs",ref m_CPanel1,ref m_FileName,m_ProjectDir+"\\Backup\\"+Path.GetFileName(m_CEditTabControl.SelectedTab.Tag.ToString()));
							UpdateTabControl(false , false , false , false, false);
						}
					}
				}
				else
				{
					MessageBox.Show("This is not a Form Source file", "Error",MessageBoxButtons.OK,MessageBoxIcon.Stop);
					m_TSwitchView.Enabled = false;
				}
			}
			LockWindowUpdate(IntPtr.Zero);
		}

		#endregion View

		#region Project Menu

		private void m_MProject_NewProjectSelected(object sender, EventArgs e)
		{
			m_MCNewProject_NewProjectSelected(null, null);
		}

		private void m_MProject_LoadProjectSelected(object sender, EventArgs e)
		{
			// Closes all tabs first, returning if the user cancels a save prompt, so their paths
			// are recorded for the old project's save inside LoadProject.
			if(CloseAllOpenEditorFiles() == true) return;
			OpenFileDialog FileOpenDialog = new OpenFileDialog();
			FileOpenDialog.Filter = "Project files (*.prj)|*.prj";
			FileOpenDialog.RestoreDirectory = true;
			if(FileOpenDialog.ShowDialog() == DialogResult.OK)
			{
				LoadProject(FileOpenDialog.FileName);
				m_CMessageListView.Items.Clear();
			}
		}

		/// <summary>
		/// In designer mode, code is regenerated first while the designer stays open. Then, if csc
		/// exists, valid project folders are required, DLLs copied, modified tabs saved and the csc
		/// command line built from project files, custom tool references and preferences. Output
		/// goes to Messages.txt in the start directory and is parsed into the message list; a clean
		/// build of an executable enables Run.
		/// </summary>
		private void m_MProject_CompileSelected(object sender, EventArgs e)
		{
			Process Compiler = new Process();
			m_CToolBar.Refresh();
			if(m_TSwitchView.ImageIndex == 20)
			{
				EditBox CEditBox = ((EditBox)m_CEditTabControl.SelectedTab.Controls[0]);
				m_CodeGen.FormNamespace = m_FormGen.FormNamespace;
				m_CodeGen.FormName = m_FormGen.FormName;
				m_CodeGen.FormConstructor = m_FormGen.FormConstructor;
				m_CodeGen.GenerateMenuStrip = CheckMenuStripRequired();
				m_CodeGen.CreateMenuClickEvents = m_FMenuStripEditDialog.RequestedCreateEvents;
				TreeNode _cProjectTreeNode = m_CProjectTreeView.Duplication(m_CProjectTreeView.Nodes[0].Nodes[1].Nodes,Path.GetFileNameWithoutExtension((string)m_CEditTabControl.SelectedTab.Tag)+".resources");
				m_CFormDesignerControl.ReleaseSelectedTool();
				m_CToolBoxControl.DeselectTool();
				m_CodeGen.CreateCode(m_CFormDesignerControl.FDesignerForm , CEditBox ,  _cProjectTreeNode, m_CComponentListView ,m_CProjectTreeView,m_ProjectDir,m_FileName);
				// CreateCode takes the MenuStrip off the form; the designer stays open, so it is put back.
				foreach(ListViewItem _cListViewItem in m_CComponentListView.Items)
				{
					if(_cListViewItem.SubItems[1].Text == "MenuStrip") m_CFormDesignerControl.FDesignerForm.Controls.Add((Control)_cListViewItem.Tag);
				}
			}
			if(CompilerPresent())
			{
				string Switches="";
				// Keeps reopening the properties dialog until its project folder exists; the
				// output folder is checked the same way below.
				while(System.IO.Directory.Exists(m_FPropertyDialog.ProjectDir) == false)
				{
					MessageBox.Show("Project directory is no longer valid. Please change.","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
					m_MCProperties_PropertiesSelected(null, null);
				}
				while(System.IO.Directory.Exists(m_FPropertyDialog.ProjectOutputDir) == false)
				{
					MessageBox.Show("Project output directory is no longer valid. Please change.","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
					m_MCProperties_PropertiesSelected(null, null);
				}
				CopyProjectDllsToExeDirectory();
				for(int i=1; i<m_CEditTabControl.TabPages.Count; i++)
				{
					if(m_CEditTabControl.TabPages[i].Controls[0].GetType().Name == "ResourceEditor")
					{
						ResourceEditor CResourceEdit = (ResourceEditor) m_CEditTabControl.TabPages[i].Controls[0];
						if(CResourceEdit.Modified == true)
						{
							int iAmountSaved = CResourceEdit.SaveResourceFile();
						}
					}
					else
					{
						EditBox CEditBox = (EditBox)m_CEditTabControl.TabPages[i].Controls[0];
						string sFileName = (string)(m_CEditTabControl.TabPages[i].Tag);
						if(CEditBox.Modified == true)
						{
							CEditBox.SaveMyFile(sFileName);
						}
					}
				}
				m_MRun.Enabled = false;
				m_TRun.Enabled = false;

				try
				{
					m_CMessageListView.Items.Clear();
					// Row 0 with image 2 shows build progress until ProcessMessages adds its rows.
					m_CMessageListView.Items.Add("", 2);
					m_CMessageListView.Items[0].SubItems.Add("");
					m_CMessageListView.Items[0].SubItems.Add("");
					m_CMessageListView.Items[0].SubItems.Add("");
					m_CMessageListView.Items[0].SubItems.Add("Attempting to build....");
					m_CMessageListView.Refresh();
					CreateStringOfProjectFiles();
					AddLinksForDllsAndResources();
					AddReferencesForCustomTools();
					// Target defaults to /t:exe; the project properties choose /t:winexe, or
					// /t:library with a .dll name.
					string sAppType ="/t:exe";
					string sExe = ".exe";
					if(m_FPropertyDialog.WinExe == true)
					{
						sAppType = "/t:winexe";
					}
					else if(m_FPropertyDialog.Dll == true)
					{
						sAppType = "/t:library";
						sExe = ".dll";
					}
					string sUnSafeCode = "";
					if(m_FPreferenceDialog.UnsafeKeyword == true)
					{
						sUnSafeCode = "/unsafe";
					}
					string sDebugType = "/debug-";
					if(m_FPreferenceDialog.DebugSwitch == true)
					{
						sDebugType = "/debug+";
					}
					// A project icon is inserted quoted, as the property gives it, after the
					// references.
					if(m_FPropertyDialog.ProjectIcon != "")
					{
						 Switches = '"'+"/out:"+ m_ProjectOutputDir+"\\"+ m_ProjectName+sExe+'"'+" "+ sAppType+" "+m_FilesForCompiler+m_CustomToolReferences+'"'+m_FPropertyDialog.ProjectIcon+'"'+" /optimize "+sDebugType+" /nologo /utf8output /fullpaths "+sUnSafeCode;
					}
					else
					{
						// Example for a window app App in D:\out with one source:
						// "/out:D:\out\App.exe" /t:winexe "D:\src\a.cs" /optimize /debug- /nologo
						// /utf8output /fullpaths, plus /unsafe when enabled.
						Switches = '"'+"/out:"+ m_ProjectOutputDir+"\\"+ m_ProjectName+sExe+'"'+" "+ sAppType+" "+m_FilesForCompiler+m_CustomToolReferences+" /optimize "+sDebugType+" /nologo /utf8output /fullpaths "+sUnSafeCode;
					}
					Compiler.StartInfo.FileName = m_CompilerPath;
					Compiler.StartInfo.Arguments = Switches;
					Compiler.StartInfo.CreateNoWindow = true;
					Compiler.StartInfo.RedirectStandardOutput = true;
					Compiler.StartInfo.UseShellExecute = false;
					Compiler.Start();
					FileIO MessageFile = new FileIO(m_InitialStartDirectory+"\\Messages.txt",Enumerations.Access.CreateASCIIWrite);
					// Standard output is read to the end before WaitForExit, so a full redirect
					// pipe cannot block the compiler.
					MessageFile.WriteLineOfText(Compiler.StandardOutput.ReadToEnd());
					MessageFile.CloseAll();
					Compiler.WaitForExit();
					
					ProcessMessages(m_InitialStartDirectory+"\\Messages.txt");
					// Libraries cannot be started, so Run stays off for them.
					if(m_TotalErrors == 0 && sExe != ".dll")
					{
						m_ExecuteProject = Path.Combine(m_ProjectOutputDir, m_ProjectName+sExe);
						m_MRun.Enabled = true;
						m_TRun.Enabled = true;
					}
				}
				catch
				{
					MessageBox.Show("Could not compile project.", "Error",MessageBoxButtons.OK,MessageBoxIcon.Stop);
				}
			}
			else
			{
				MessageBox.Show("Cannot locate compiler. Please check your framework installation." , "Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// For an ASP.NET project, opens the selected .aspx tab's file name under the local web
		/// server root in a browser under Program Files, after saving modified tabs. Otherwise
		/// starts the last built program with the output folder as working directory.
		/// </summary>
		private void m_MProject_RunSelected(object sender, EventArgs e)
		{
			Process RunProject = new Process();
			if(m_FPropertyDialog.AspNet  == true)
			{
				if(m_FAspRunMessageDialog.Display == true)
				{
					m_FAspRunMessageDialog.ShowDialog();
				}
				try
				{
					RunProject.StartInfo.FileName = (Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)+"\\Internet Explorer\\iexplore.exe").Replace('\\', Path.DirectorySeparatorChar);
					if(m_CEditTabControl.TabPages.Count > 1 && m_CEditTabControl.SelectedIndex != 0 && m_CEditTabControl.SelectedTab.Tag.ToString().EndsWith(".aspx"))
					{
						RunProject.StartInfo.Arguments = "http://localhost/"+Path.GetFileName(m_CEditTabControl.SelectedTab.Tag.ToString());
						for(int i=1; i<m_CEditTabControl.TabPages.Count; i++)
						{
							TeldaLix.UserControls.EditBox CEdit = (TeldaLix.UserControls.EditBox)m_CEditTabControl.TabPages[i].Controls[0];
							string sFileName = (string)(m_CEditTabControl.TabPages[i].Tag);
							if(CEdit.Modified == true)
							{
								CEdit.SaveMyFile(sFileName);
							}
						}
						RunProject.Start();
					}
					else
					{
						System.Windows.Forms.MessageBox.Show("Please select an Asp.NET file.","Information",MessageBoxButtons.OK,MessageBoxIcon.Information);
					}
				}
				catch
				{
					MessageBox.Show("Cannot start Internet Explorer.","Error",MessageBoxButtons.OK,MessageBoxIcon.Information);
				}
			}
			else
			{
				// The process's current directory is switched to the program's folder only around
				// Start and restored right after.
				string sCurrentDir = Environment.CurrentDirectory;
				Environment.CurrentDirectory = Path.GetDirectoryName(m_ExecuteProject);
				RunProject.StartInfo.FileName = m_ExecuteProject;
				RunProject.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
				RunProject.StartInfo.WorkingDirectory = m_ProjectOutputDir ;
				RunProject.Start();
				Environment.CurrentDirectory = sCurrentDir;
			}
		}

		#endregion Project

		#region Settings Menu

		/// <summary>
		/// Seeds the dialog from the template editor, copies the results back, then runs the tab
		/// change handler so the selected editor takes the new settings; other tabs take them when
		/// next selected.
		/// </summary>
		private void m_MSettings_PreferencesSelected(object sender, EventArgs e)
		{
			m_FPreferenceDialog.CodeCompletion = m_CEditBox.CodeCompletion;
			m_FPreferenceDialog.TabSize = m_CEditBox.TabSize;
			m_FPreferenceDialog.SyntaxHighlight = m_CEditBox.SyntaxHighlight;
			m_FPreferenceDialog.ShowDialog();
			m_CEditBox.CodeCompletion = m_FPreferenceDialog.CodeCompletion;
			m_CEditBox.SyntaxHighlight = m_FPreferenceDialog.SyntaxHighlight;
			m_CEditBox.TabSize = m_FPreferenceDialog.TabSize;
			m_CEditTabControl_SelectedIndexChanged(null,null);
		}

		#endregion Settings Menu

		#region Help Menu

		private void m_MHelp_HelpTopicsSelected(object sender, EventArgs e)
		{
			// Opens the help file in the start directory.
			Help.ShowHelp(this,m_InitialStartDirectory+"\\Help.chm");
		}

		private void m_MHelp_AboutSelected(object sender, EventArgs e)
		{
			AboutDialog AboutDialog = new AboutDialog();
			AboutDialog.ShowDialog();
		}

		private void m_MHelp_CheckForUpdatesSelected(object sender, EventArgs e)
		{
			// Starts the browser at the update page; a failure to start shows a message.
			Process _cIEProc = new Process();
			try
			{
				_cIEProc.StartInfo.FileName = (Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)+"\\Internet Explorer\\iexplore.exe").Replace('\\', Path.DirectorySeparatorChar);
				_cIEProc.StartInfo.Arguments = "http://www.product-updates.example";
				_cIEProc.Start();
			}
			catch
			{
				MessageBox.Show("Cannot start Internet Explorer.","Error",MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}
		#endregion

		#region Html menu
		private void m_MHtml_BoldSelected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			// In each HTML insert the number equals the length of the opening tag: 3 for "<b>", 4
			// for "<h1>", 18 for the left-aligned div; for "<br>" and "<hr>" it is the whole text.
			CEditBox.InsertTextRepositionCaret("<b></b>",3);
		}

		private void m_MHtml_ItalicSelected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			CEditBox.InsertTextRepositionCaret("<i></i>",3);
		}

		private void m_MHtml_UnderlineSelected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			CEditBox.InsertTextRepositionCaret("<u></u>",3);
		}

		private void m_MHtml_H1Selected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			CEditBox.InsertTextRepositionCaret("<h1></h1>",4);
		}

		private void m_MHtml_H2Selected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			CEditBox.InsertTextRepositionCaret("<h2></h2>",4);
		}

		private void m_MHtml_H3Selected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			CEditBox.InsertTextRepositionCaret("<h3></h3>",4);
		}

		private void m_MHtml_LineBreakSelected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			CEditBox.InsertTextRepositionCaret("<br>",4);
		}

		private void m_MHtml_ParagraphSelected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			CEditBox.InsertTextRepositionCaret("<p></p>",3);
		}

		private void m_MHtml_HorizontalRuleSelected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			CEditBox.InsertTextRepositionCaret("<hr>",4);
		}

		private void m_MHtml_PreformattedSelected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			CEditBox.InsertTextRepositionCaret("<pre></pre>",5);
		}

		private void m_MHtml_AlignLeftSelected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			CEditBox.InsertTextRepositionCaret("<div align="+'"'+"Left"+'"'+"></div>",18);
		}

		private void m_MHtml_CenterSelected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			CEditBox.InsertTextRepositionCaret("<div align="+'"'+"Center"+'"'+"></div>",20);
		}

		private void m_MHtml_AlignRightSelected(object sender, EventArgs e)
		{
			EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
			CEditBox.InsertTextRepositionCaret("<div align="+'"'+"Right"+'"'+"></div>",19);
		}

		#endregion Html menu
		
		#endregion Menus

		#region ContextMenus
		
		#region Project Tree View Popup

		/// <summary>
		/// Enables items by node level: the root offers New Project and Properties, a folder (whose
		/// parent text equals the project name) offers Add File, and a file offers Remove and,
		/// unless it is a DLL, Open. With no node selected, everything is off.
		/// </summary>
		private void m_MProjectTreeViewContextMenu_Popup(object sender, EventArgs e)
		{
			if(m_CProjectTreeView.SelectedNode != null ) 
			{
				
				if(m_CProjectTreeView.SelectedNode.Parent == null)
				{
					m_MCNewProject.Enabled = true;
					m_MCOpenFile.Enabled   = false;
					m_MCAddFile.Enabled    = false;
					m_MCRemoveFile.Enabled = false;
					m_MCProperties.Enabled = true;
				}
				else if(m_CProjectTreeView.SelectedNode.Parent.Text == m_ProjectName)
				{
					m_MCNewProject.Enabled = false;
					m_MCOpenFile.Enabled   = false;
					m_MCAddFile.Enabled    = true;
					m_MCRemoveFile.Enabled = false;
					m_MCProperties.Enabled = false;
				}
				else
				{
					m_MCNewProject.Enabled = false;
					if(m_CProjectTreeView.SelectedNode.Parent.Text == "DLL Files")
					{
						m_MCOpenFile.Enabled   = false;
					}
					else
					{
						m_MCOpenFile.Enabled   = true;
					}
					m_MCAddFile.Enabled    = false;
					m_MCRemoveFile.Enabled = true;
					m_MCProperties.Enabled = false;

				}	
			}
			else
			{
				m_MCNewProject.Enabled = false;
				m_MCOpenFile.Enabled   = false;
				m_MCAddFile.Enabled    = false;
				m_MCRemoveFile.Enabled = false;
				m_MCProperties.Enabled = false;
			}
		}

		/// <summary>
		/// After leaving the designer and confirming, closes all tabs (stopping on Cancel), saves
		/// the old project, clears name, folders, tree, search history and properties, then opens
		/// the properties dialog, which opens the New File dialog because m_NewProjectClicked is
		/// set.
		/// </summary>
		private void m_MCNewProject_NewProjectSelected(object sender, EventArgs e) 
		{
			if(m_TSwitchView.ImageIndex == 20)
			{
				m_MView_ViewSourceSelected(null,null);
				if(m_ViewSourceSuccess == false)
				{
					return;
				}
			}
			DialogResult Result;
			Result = MessageBox.Show("Confirm creation of new project","Query",MessageBoxButtons.YesNo,MessageBoxIcon.Question);
			if(Result == DialogResult.Yes && CloseAllOpenEditorFiles() == false)
			{
				m_NewProjectClicked = true;
				m_CMessageListView.Items.Clear();
				// This second call finds no tabs beyond the welcome page and only empties
				// m_OpenTabPagesCollection, so the old project is saved with no open tabs.
				CloseAllOpenEditorFiles();
				SaveProjectFile();
				m_ProjectName = "";
				m_ProjectDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"\\C#StudioProjects";
				m_ProjectOutputDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"\\C#StudioProjects";
				m_CProjectTreeView.Nodes[0].Nodes[0].Nodes.Clear();
				m_CProjectTreeView.Nodes[0].Nodes[1].Nodes.Clear();
				m_CProjectTreeView.Nodes[0].Nodes[2].Nodes.Clear();
				m_CProjectTreeView.Nodes[0].Text = m_ProjectName;
				m_FilesToCompile = false;
				m_TCompile.Enabled = false;
				m_TRun.Enabled = false;
				m_MRun.Enabled = false;
				m_CFindComboBox.ClearItems();
				m_CReplaceComboBox.ClearItems();
				m_FPropertyDialog.New();
				m_MCProperties_PropertiesSelected(null, null);
			}
		}

		/// <summary>
		/// Opens the selected node's file: .resources in a ResourceEditor tab, anything else
		/// through the template editor into an editor tab.
		/// </summary>
		private void m_MCOpenFile_OpenFileSelected(object sender, EventArgs e) 
		{
			if(m_TSwitchView.ImageIndex == 20)
			{
				m_MView_ViewSourceSelected(null,null);
				if(m_ViewSourceSuccess == false)
				{
					return;
				}
			}
			if(m_CEditTabControl.TabCount > 0 && m_CEditTabControl.SelectedIndex != 0)
			{
				m_FileName = (string)m_CEditTabControl.SelectedTab.Tag;
			}
			string _sExt = Path.GetExtension ((string) m_CProjectTreeView.SelectedNode.Tag).ToUpper();
			// The .ascx test reads m_FileName, which here holds the selected tab's path, while the
			// other tests use the node's own extension.
			if(Path.GetFileNameWithoutExtension(m_FileName).EndsWith(".ascx"))
			{
				m_CEditBox.FileType = FileType.WebControl;
			}
			else if(_sExt == ".CS")
			{
				m_CEditBox.FileType = FileType.Source;
			}
			else if(_sExt == ".ASPX")
			{
				m_CEditBox.FileType = FileType.AspNet;
			}
			else if(_sExt == ".XML")
			{
				m_CEditBox.FileType = FileType.Xml;
			}
			else
			{
				m_CEditBox.FileType = FileType.Text;
			}

			// if re-sources then open a re-source edit form
			if(_sExt == ".RESOURCES")
			{	
				m_FileName = (string) m_CProjectTreeView.SelectedNode.Tag;
				UpdateTabControl(false , false , false , false,true);
			}
			else if(m_CEditBox.OpenFileChecked("Source files (*.cs)|*.cs",ref m_CPanel1,ref m_FileName,(string) m_CProjectTreeView.SelectedNode.Tag) == true)
			{
				UpdateTabControl(false , false , false , false, false);
			}
		}

		/// <summary>
		/// The filter follows the selected folder, but the file is placed by extension: .cs, .aspx
		/// and .ascx in Source Files with project code completion prepared, .resources in Resource
		/// Files, .dll in DLL Files followed by a ResolveDll.exe run over all DLLs. Names already
		/// present are refused.
		/// </summary>
		private void m_MCAddFile_AddFileSelected(object sender, EventArgs e) 
		{

			if(m_TSwitchView.ImageIndex == 20)
			{
				m_MView_ViewSourceSelected(null,null);
				if(m_ViewSourceSuccess == false)
				{
					return;
				}
			}
			OpenFileDialog AddFileDialog = new OpenFileDialog(); 
			if(m_CProjectTreeView.SelectedNode.Text == "Source Files")
			{
				if(m_FPropertyDialog.AspNet == true)
				{
					AddFileDialog.Filter = "Web Form files (*.aspx)|*.aspx|Source files (*.cs)|*.cs";
				}
				else
				{
					AddFileDialog.Filter = "Source files (*.cs)|*.cs";
				}
			}
			else if(m_CProjectTreeView.SelectedNode.Text == "Resource Files")
			{
				AddFileDialog.Filter = "Resource files (*.resources)|*.resources";
			}
			else
			{
				AddFileDialog.Filter = "DLL Files (*.dll)|*.dll";
			}
			AddFileDialog.RestoreDirectory = true;
			if(AddFileDialog.ShowDialog() == DialogResult.OK)
			{
				TreeNode FileNode = new TreeNode(Path.GetFileName(AddFileDialog.FileName));
				FileNode.Tag = AddFileDialog.FileName;
				if(Path.GetExtension((string) FileNode.Tag).ToUpper() == ".CS" || Path.GetExtension((string) FileNode.Tag).ToUpper() == ".ASPX" || Path.GetExtension((string) FileNode.Tag).ToUpper() == ".ASCX")
				{
					if( m_CProjectTreeView.Duplication(m_CProjectTreeView.Nodes[0].Nodes[2].Nodes , FileNode) == false) 
					{
						FileNode.ImageIndex = 6;
						FileNode.SelectedImageIndex = 6;
						m_CProjectTreeView.Nodes[0].Nodes[2].Nodes.Add(FileNode);
						m_CodeCompletion.PrepareProjectSourceFilesCodeCompletion(new string[]{(string)FileNode.Tag} ,false);
					}
					else
					{
						MessageBox.Show("Duplication of files not allowed", "Information",MessageBoxButtons.OK,MessageBoxIcon.Information);
					}
				}
				else if(Path.GetExtension((string) FileNode.Tag).ToUpper() == ".RESOURCES")
				{
					if( m_CProjectTreeView.Duplication(m_CProjectTreeView.Nodes[0].Nodes[1].Nodes , FileNode) == false) 
					{
						FileNode.ImageIndex = 6;
						FileNode.SelectedImageIndex = 6;
						m_CProjectTreeView.Nodes[0].Nodes[1].Nodes.Add(FileNode);
					}
					else
					{
						MessageBox.Show("Duplication of files not allowed", "Information",MessageBoxButtons.OK,MessageBoxIcon.Information);
					}
				}
				else if(Path.GetExtension((string) FileNode.Tag).ToUpper() == ".DLL")
				{
					if( m_CProjectTreeView.Duplication(m_CProjectTreeView.Nodes[0].Nodes[0].Nodes , FileNode) == false) 
					{
						FileNode.ImageIndex = 17;
						FileNode.SelectedImageIndex = 17;
						m_CProjectTreeView.Nodes[0].Nodes[0].Nodes.Add(FileNode);
						try
						{
							Process _cDllResolver = new Process();
							_cDllResolver.StartInfo.FileName = Path.Combine(m_InitialStartDirectory, "ResolveDll.exe");
							// Same resolver arguments as in LoadProject: the completion folder and
							// every DLL path, joined with '¬'.
							_cDllResolver.StartInfo.Arguments = '"'+m_InitialStartDirectory+"\\ProjectCodeCompletion"+'"'+" "+'"'+ m_CProjectTreeView.StringFromNodeCollection(m_CProjectTreeView.Nodes[0].Nodes[0].Nodes,true,'¬')+'"';
							_cDllResolver.StartInfo.CreateNoWindow = true;
							_cDllResolver.StartInfo.RedirectStandardOutput = false;
							_cDllResolver.StartInfo.UseShellExecute = false;
							_cDllResolver.Start();
							_cDllResolver.WaitForExit();
						}
						catch
						{
							MessageBox.Show("Cannot locate C#Studio installation file 'ResolveDll.exe'. Please reinstall C#Studio.", "Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
						}
					}
					else
					{
						MessageBox.Show("Duplication of files not allowed", "Information",MessageBoxButtons.OK,MessageBoxIcon.Information);
					}
				}
				else
				{
					MessageBox.Show("You cannot add this file type to your project", "Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
				}
				// After any add, Compile is enabled for a non-ASP project that has sources.
				// Otherwise Run is enabled for an ASP.NET project, whatever was added.
				if(m_CProjectTreeView.Nodes[0].Nodes[2].Nodes.Count > 0 && m_FPropertyDialog.AspNet == false)
				{
					m_FilesToCompile = true;
					m_TCompile.Enabled = true;
				}
				else if(m_FPropertyDialog.AspNet == true)
				{
					m_MRun.Enabled = true;
					m_TRun.Enabled   = true;
				}
			}
		}

		/// <summary>
		/// Removes the selected node after confirmation; Compile and Run are disabled only when no
		/// source file remains.
		/// </summary>
		private void m_MCRemoveFile_RemoveFileSelected(object sender, EventArgs e) 
		{
			DialogResult Result;
			Result = MessageBox.Show("Confirm removal of "+m_CProjectTreeView.SelectedNode.Text,"Query",MessageBoxButtons.YesNo,MessageBoxIcon.Question);
			if(Result == DialogResult.Yes)
			{
				m_CProjectTreeView.SelectedNode.Remove();
				if(m_CProjectTreeView.Nodes[0].Nodes[2].Nodes.Count == 0)
				{
					m_FilesToCompile = false;
					m_TCompile.Enabled = false;
					m_MRun.Enabled = false;
					m_TRun.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Passes name and folders to the project dialog and applies what it returns: root text and
		/// .prj tag, a Backup folder, an empty .prj if none exists, and the recent list entry. With
		/// AutoCreateSubDir the dialog gets parent folders, so C:\Projects\App becomes C:\Projects;
		/// a path without a backslash makes Remove throw and falls back to C:\.
		/// </summary>
		private void m_MCProperties_PropertiesSelected(object sender, EventArgs e)
		{
			m_FPropertyDialog.FilesInProject = m_CProjectTreeView.Nodes[0].Nodes[2].Nodes.Count;
			m_FPropertyDialog.ProjectName = m_ProjectName;
			if(m_FPropertyDialog.AutoCreateSubDir)
			{
				try
				{
					m_FPropertyDialog.ProjectDir = m_ProjectDir.Remove(m_ProjectDir.LastIndexOf("\\"),m_ProjectDir.Length-m_ProjectDir.LastIndexOf("\\"));
					m_FPropertyDialog.ProjectOutputDir = m_ProjectOutputDir.Remove(m_ProjectOutputDir.LastIndexOf("\\"),m_ProjectOutputDir.Length-m_ProjectOutputDir.LastIndexOf("\\"));
				}
				catch
				{
					m_FPropertyDialog.ProjectDir = "C:\\";
					m_FPropertyDialog.ProjectOutputDir = "C:\\";
				}
			}
			else
			{
				m_FPropertyDialog.ProjectDir = m_ProjectDir;
				m_FPropertyDialog.ProjectOutputDir = m_ProjectOutputDir;
			}
			m_FPropertyDialog.ShowDialog();
			m_ProjectName = m_FPropertyDialog.ProjectName;
			m_ProjectDir = m_FPropertyDialog.ProjectDir;
			m_ProjectOutputDir = m_FPropertyDialog.ProjectOutputDir;
			m_CProjectTreeView.Nodes[0].Text = m_ProjectName;
			m_CProjectTreeView.Nodes[0].Tag = m_ProjectDir+"\\"+m_ProjectName+".prj";
			System.IO.Directory.CreateDirectory(m_ProjectDir+"\\Backup");
			if(System.IO.File.Exists((string)m_CProjectTreeView.Nodes[0].Tag) == false)
			{
				FileIO _cFio = null;
				try
				{
					_cFio = new FileIO((string)m_CProjectTreeView.Nodes[0].Tag, Access.CreateUnicodeWrite);
				}
				catch{}
				finally
				{
					if(_cFio != null) _cFio.CloseAll();
				} 
			}
			m_ProjectListCollection.Clear();
			m_ProjectListCollection.AddRange(m_WelcomePage.Items);
			if (!m_ProjectListCollection.Contains((string) m_CProjectTreeView.Nodes[0].Tag))
			{
				m_ProjectListCollection.Add((string) m_CProjectTreeView.Nodes[0].Tag);
				string[] _aItems  = new string[m_ProjectListCollection.Count];
				m_ProjectListCollection.CopyTo(_aItems,0);
				m_WelcomePage.Items = _aItems;
				m_WelcomePage.RefreshList();
			}

			// Continues the new-project flow started by WelcomeNewProject_Clicked or
			// m_MCNewProject_NewProjectSelected by opening the New File dialog once.
			if(m_NewProjectClicked)
			{
				m_MFile_NewSelected(null, null);
				m_NewProjectClicked = false;
			}
		}

		#endregion Project Tree View Popup

		#region CMessageListView Clicked

		/// <summary>
		/// Leaves the designer, then finds the tab whose path equals the row's Tag or opens that
		/// file, and moves the caret to the row's line and column. Rows without a Tag, such as the
		/// build and totals rows, are ignored.
		/// </summary>
		private void m_CMessageListView_Clicked(object sender, EventArgs e)
		{
			ListViewItem FocusedItem;
			int iCount;
				FocusedItem = m_CMessageListView.FocusedItem;
				m_MView_ViewSourceSelected(null,null);
				bool _bNewFile = true;
				if(FocusedItem.Tag != null)
				{
					for(iCount=1;iCount<m_CEditTabControl.TabPages.Count;iCount++)
					{
						if (FocusedItem.Tag.ToString() == m_CEditTabControl.TabPages[iCount].Tag.ToString())
						{
							m_CEditTabControl.SelectedIndex = iCount;
							_bNewFile = false;
							break;
						}
					}
					if(_bNewFile == true)
					{
						if(m_CEditBox.OpenFileChecked("Source files (*.cs)|*.cs",ref m_CPanel1, ref m_FileName, (string)FocusedItem.Tag))
						{
							UpdateTabControl(false , false, false, false, false);
						}
					}
					EditBox CCurrentEdit = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
					CCurrentEdit.GotoLine(Convert.ToInt32(FocusedItem.SubItems[2].Text),Convert.ToInt32(FocusedItem.SubItems[3].Text));
					CCurrentEdit.Focus();
				}
		}

		#endregion

		#region ComponentListView

		#region Resize event method

		private void m_CComponentListView_Resize(object sender, EventArgs e)
		{
			// Keeps the name column as wide as the list whenever the list is resized.
			if(m_CComponentListView.Columns.Count > 1)
			{
				m_CComponentListView.Columns[1].Width = m_CComponentListView.Width;
			}
		}

		#endregion

		private void m_CComponentListView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				m_ComponentListViewLeftMouseButton = true;
			}
			else
			{
				m_ComponentListViewLeftMouseButton = false;
			}
		}

		/// <summary>
		/// Left clicks on a MenuStrip row open the menu editor on that strip; any other row's
		/// object is shown in the property grid.
		/// </summary>
		private void m_CComponentListView_Clicked(object sender, EventArgs e)
		{
			if(m_ComponentListViewLeftMouseButton == true)
			{
				if(m_CComponentListView.FocusedItem.SubItems[1].Text == "MenuStrip")
				{
					m_FMenuStripEditDialog.MenuStrip = (MenuStrip)m_CComponentListView.FocusedItem.Tag;
					m_FMenuStripEditDialog.DesignerControl = m_CFormDesignerControl;
					m_FMenuStripEditDialog.ShowDialog();
				}
				else
				{
					m_CToolPropertyGrid.SelectedObject = m_CComponentListView.FocusedItem.Tag; 
				}
			}
		}

		#endregion

		#region EditBox_SelectionChanged

		/// <summary>
		/// Cut and copy buttons follow whether the selected editor has a selection; the full Edit
		/// sync runs afterwards.
		/// </summary>
		private void m_CEditBox_SelectionChanged(object sender, EventArgs e)
		{
			if(m_CEditTabControl.SelectedIndex != 0)
			{
				EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
				if(CEditBox.Selection == true)
				{
					m_TCut.Enabled = true;
					m_TCopy.Enabled = true;
				}
				else
				{
					m_TCut.Enabled = false;
					m_TCopy.Enabled = false;
				}
				
			m_MEdit_Popup(null, null);
			}
		}

		#endregion

		#region m_CProjectTreeView Methods

		/// <summary>
		/// Selecting the node under the cursor for any button makes a right click's context menu
		/// act on that node; empty space gives null and the popup disables every item.
		/// </summary>
		private void m_CProjectTreeView_MouseButtonDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_CProjectTreeView.SelectedNode = m_CProjectTreeView.GetNodeAt( e.X, e.Y );
		}

		/// <summary>
		/// Double-clicking a file opens it like the context command; a DLL is not opened, and the
		/// root, which has no parent, throws into the empty catch.
		/// </summary>
		private void m_CProjectTreeView_DoubleClicked(object sender, EventArgs e)
		{
			if(m_TSwitchView.ImageIndex == 20)
			{
				m_MView_ViewSourceSelected(null,null);
				if(m_ViewSourceSuccess == false)
				{
					return;
				}
			}
			try
			{
				if(m_CProjectTreeView.SelectedNode.Parent.Text != "DLL Files")
				{
					m_MCOpenFile_OpenFileSelected(null, null);
				}
			}
			catch{}
		}

		#endregion
		
		#region CheckMenuStripRequired
		private bool CheckMenuStripRequired()
		{
			// True when any component row is a MenuStrip; code generation then emits the menu
			// strip.
			foreach(ListViewItem _cListViewItem in m_CComponentListView.Items)
			{
				if(_cListViewItem.SubItems[1].Text == "MenuStrip")      return true;
			}
			return false;
		}
		#endregion

		#region m_ComponentListView Methods

		/// <summary>
		/// Clears the grid if it shows the deleted object. An image list row only detaches the
		/// designer form's image list; any other row is handled as the menu strip: its generation
		/// is turned off, the menu editor and the form's strip are cleared and its events removed.
		/// </summary>
		private void m_ComponentListView_DeleteSelected(object sender, EventArgs e)
		{
			if(m_CToolPropertyGrid.SelectedObject == m_CComponentListView.FocusedItem.Tag)
			{
				m_CToolPropertyGrid.SelectedObject = null;
			}
			if(m_CComponentListView.FocusedItem.Tag.ToString() == "System.Windows.Forms.ImageList")
			{
				m_CFormDesignerControl.FDesignerForm.DesignerImageList = null;
			}
			else
			{
				m_CodeGen.GenerateMenuStrip = false;
				m_FMenuStripEditDialog.ResetMenu();
				m_CFormDesignerControl.FDesignerForm.DeleteMenuStrip();
				m_FormGen.RemoveMenuEvents();
			}
			m_CComponentListView.Items.Remove(m_CComponentListView.FocusedItem);
			
		}

		/// <summary>
		/// When leaving an editor tab, its current lines refresh that file's project code
		/// completion, with errors ignored. The newly selected editor takes the template editor's
		/// colors, completion, highlighting and tab size, which is how Preferences reach each tab
		/// on selection.
		/// </summary>
		private void m_CEditTabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// LastSelectedIndex 0 is the welcome page and -1 means no earlier tab.
				if(m_CEditTabControl.LastSelectedIndex != 0 && m_CEditTabControl.LastSelectedIndex != -1)
				{
					if(m_CEditTabControl.TabPages[m_CEditTabControl.LastSelectedIndex].Controls[0].GetType().Name == "EditBox")
					{
						EditBox CEditBox = (EditBox)m_CEditTabControl.TabPages[m_CEditTabControl.LastSelectedIndex].Controls[0];
						m_CodeCompletion.RefreshProjectSourceFileCodeCompletion(CEditBox.Lines,(string)m_CEditTabControl.TabPages[m_CEditTabControl.LastSelectedIndex].Tag);
					}
				}
			}
			catch
			{
			}

			if(m_CEditTabControl.TabCount > 0 && m_CEditTabControl.SelectedIndex != 0)
			{
				if(m_CEditTabControl.SelectedTab.Controls[0].GetType().Name == "EditBox")
				{
					
					EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
					CEditBox.BackColor = m_CEditBox.BackColor;
					CEditBox.ForeColor = m_CEditBox.ForeColor;
					CEditBox.CodeCompletion = m_CEditBox.CodeCompletion;
					CEditBox.SyntaxHighlight = m_CEditBox.SyntaxHighlight;
					CEditBox.TabSize = m_CEditBox.TabSize;
					CEditBox.MessageListView = m_CMessageListView;
					ManageFormDesignerToolBarButtons(CEditBox);
				}
				else
				{
					m_MEdit_Popup(null,null);
					m_TSwitchView.Enabled = false;
				}
				m_CPanel1.Text = "FILE: "+(string)m_CEditTabControl.SelectedTab.Tag;
				m_TSave.Enabled = true;
			}
			else
			{
				m_TSave.Enabled = false;
				m_MViewSource.Enabled = false;
				m_MViewForm.Enabled = false;
				m_TSwitchView.Enabled = false;
				m_TFind.Enabled = false;
			}
			m_MFile_Popup(null,null);
			m_CTypeInfo.HideAll();
		}

		/// <summary>
		/// Closes the selected tab, prompting if modified: Yes saves (a file still named Untitled
		/// goes through a Save As dialog and closes only when saved), No discards, Cancel keeps the
		/// tab. The welcome page cannot be closed, and once only it remains the status bar and Edit
		/// items are reset.
		/// </summary>
		private void m_CEditTabControl_TabCloseRequest(object sender, EventArgs e)
		{
			if(m_CEditTabControl.SelectedIndex != 0)
			{
				m_FileName = (string)m_CEditTabControl.SelectedTab.Tag;
				if(m_CEditTabControl.SelectedTab.Controls[0].GetType().Name == "ResourceEditor")
				{
					ResourceEditor CResourceEdit = (ResourceEditor)m_CEditTabControl.SelectedTab.Controls[0];
					if(CResourceEdit.Modified == true)
					{
						DialogResult Result = MessageBox.Show("The file "+m_CEditTabControl.SelectedTab.Text+" has been changed. Would you like to save changes?","Query",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Question);
						if(Result == DialogResult.Yes)
						{
							int iSavedTotal = CResourceEdit.SaveResourceFile();
							m_CEditTabControl.RemoveSelectedTab();
							m_CEditTabControl.SetCloseBackground();
						}
						else if(Result == DialogResult.No)
						{
							m_CEditTabControl.RemoveSelectedTab();
							m_CEditTabControl.SetCloseBackground();
						}
					}
					else
					{
						m_CEditTabControl.RemoveSelectedTab();
						m_CEditTabControl.SetCloseBackground();
					}
				}
				else
				{
					EditBox CEditBox = (EditBox)m_CEditTabControl.SelectedTab.Controls[0];
					if(CEditBox.Modified == true)
					{					
						DialogResult Result = MessageBox.Show("The file "+m_CEditTabControl.SelectedTab.Text+" has been changed. Would you like to save changes?","Query",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Question);
						if(Result == DialogResult.Yes)
						{
							string sExt = Path.GetExtension(m_FileName).ToUpper();
							string sFile = Path.GetFileNameWithoutExtension(m_FileName);
							if(sFile == DEFAULT )
							{
								if(sExt == ".CS")
								{
									if(CEditBox.SaveMyFileDialog("Source files (*.cs)|*.cs",ref m_CPanel1, ref m_FileName) == true )
									{
										m_CEditTabControl.TabPages.Remove(m_CEditTabControl.SelectedTab);
									}
								}
								else if(sExt == ".ASPX")
								{
									if(CEditBox.SaveMyFileDialog("ASP.Net files (*.aspx)|*.aspx",ref m_CPanel1, ref m_FileName) == true )
									{
										m_CEditTabControl.TabPages.Remove(m_CEditTabControl.SelectedTab);
									}
								}
								else if(sExt == ".XML")
								{
									if(CEditBox.SaveMyFileDialog("Xml files (*.xml)|*.xml",ref m_CPanel1, ref m_FileName) == true )
									{
										m_CEditTabControl.TabPages.Remove(m_CEditTabControl.SelectedTab);
									}
								}
								else
								{
									if(CEditBox.SaveMyFileDialog("Text files (*.txt)|*.txt",ref m_CPanel1, ref m_FileName) == true )
									{
										m_CEditTabControl.TabPages.Remove(m_CEditTabControl.SelectedTab);
									}
								}
							}
							else
							{
								CEditBox.SaveMyFile(m_FileName);
								m_CEditTabControl.RemoveSelectedTab();
								m_CEditTabControl.SetCloseBackground();
							}
						}
						else if(Result == DialogResult.No)
						{
							m_CEditTabControl.RemoveSelectedTab();
							m_CEditTabControl.SetCloseBackground();
						}
					}
					else
					{
						m_CEditTabControl.RemoveSelectedTab();
					}
				}
			}
			else
			{
				MessageBox.Show("You cannot close this tabpage.","Information",MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
			if(m_CEditTabControl.TabCount == 1)
			{
				m_CPanel1.Text = "No file loaded";
				m_CPanel2.Text = "----------";
				m_TSwitchView.Enabled = false;
				m_MEdit_Popup(null,null);
			}
		}
		#endregion
		
		#region CToolPropertyGrid_ValueChanged
		/// <summary>
		/// Refreshes the edited control and its sizing handles under a paint lock on the designer
		/// form. If the selected object is not a Control the cast throws into the empty catch and
		/// _coObject stays null.
		/// </summary>
		private void m_CToolPropertyGrid_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			LockWindowUpdate(this.m_CFormDesignerControl.FDesignerForm.Handle);
			m_CToolPropertyGrid.Refresh();
			object _oObj = m_CToolPropertyGrid.SelectedObject;
			Control _coObject = null;
			try
			{
				_coObject = (Control) _oObj;
				_coObject.Refresh();
				m_CFormDesignerControl.HighlightedToolControl.EnableDisableSizingButtons(m_CFormDesignerControl.HighlightedToolControl.Controls[0]);
			}
			catch{}
			// A tool name may not be blank and may not duplicate another tool or menu item.
			// Otherwise the old name, kept when its row was selected, is restored.
			if(e.ChangedItem.PropertyDescriptor.Name == "ToolName")
			{
				if(e.ChangedItem.Value.ToString()== "")
				{
					MessageBox.Show("Blank names are not allowed", "Information",MessageBoxButtons.OK,MessageBoxIcon.Information);
					_coObject.Name = m_ToolOldName;
					m_CToolPropertyGrid.Refresh();
				}
				else if((m_CFormDesignerControl.FDesignerForm.CheckForToolNameDuplication((string) e.ChangedItem.Value , _coObject) == true || m_FMenuStripEditDialog.CheckForToolMenuDuplication((string) e.ChangedItem.Value) == true)  && _coObject != null)
				{
					MessageBox.Show("Cannot change the ToolName to '"+ (string)e.ChangedItem.Value +"' because it is already in use. ", "Information",MessageBoxButtons.OK,MessageBoxIcon.Information);
					_coObject.Name = m_ToolOldName;
					m_CToolPropertyGrid.Refresh();
				}
				// Set to the entered value in every case, so the next change compares with it.
				m_ToolOldName = (string) e.ChangedItem.Value;
			}
			else if(e.ChangedItem.PropertyDescriptor.Name == "FormName")
			{
				m_CProjectTreeView.Duplication(m_CProjectTreeView.Nodes[0].Nodes[1].Nodes,m_CFormDesignerControl.FDesignerForm.FormName+"Resources");
			}
			LockWindowUpdate(IntPtr.Zero);
		}

		private void m_CToolPropertyGrid_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
		{
			// The selected row's value is kept as the name before a change, since Mono's
			// PropertyGrid gives the new value as e.OldValue.
			m_ToolOldName = e.NewSelection.Value as string;
		}
		#endregion
		#region Properties Events

		private void WelcomeNewProject_Clicked(object sender, EventArgs e)
		{
			// Flags the new-project flow so the New File dialog follows the properties dialog.
			m_NewProjectClicked = true;
			m_MCNewProject_NewProjectSelected(null, null);
		}

		private void m_WelcomePage_FileSelected(object sender, EventArgs e)
		{
			// Selecting a recent project closes all tabs, stopping on Cancel, then loads it and
			// clears the message list.
			if(CloseAllOpenEditorFiles() == true) return;
			LoadProject(m_WelcomePage.File);
			m_CMessageListView.Items.Clear();
		}

		private void m_CToolBar_ButtonClicked(object sender, ToolBarButtonClickEventArgs e)
		{
			// Case numbers are the button positions from AddControls; separators sit at 3, 7, 9
			// and 12 and have no case.
			switch(m_CToolBar.Buttons.IndexOf(e.Button))
			{
				case 0:
					m_MFile_NewSelected(null, null);
					break;
				case 1:
					m_MFile_OpenSelected(null, null);
					break;
				case 2:
					m_MFile_SaveSelected(null, null);
					break;
				case 4:
					m_MEdit_CutSelected(null, null);
					break;
				case 5:
					m_MEdit_CopySelected(null, null);
					break;
				case 6:
					m_MEdit_PasteSelected(null, null);
					break;
				case 8:
					m_MEdit_FindSelected(null, null);
					break;
				case 10:
					// The switch button opens the designer from code view (19) and returns to
					// source otherwise.
					if(m_CEditTabControl.TabPages.Count > 0 && m_TSwitchView.ImageIndex == 19)
					{
						m_MView_ViewFormSelected(null, null);
					}
					else if(m_CEditTabControl.TabPages.Count > 0)
					{
						m_MView_ViewSourceSelected(null, null);
					}
					break;
				case 11:
					// Step and image change only when a tool is highlighted, but the flag below
					// flips every time, so the next designer uses the new setting.
					if(m_CFormDesignerControl.HighlightedToolControl != null)
					{
						if(m_SnapToGrid == false)
						{
							m_CFormDesignerControl.HighlightedToolControl.Step = 8;
							m_CFormDesignerControl.FDesignerForm.Step = 8;
							m_TSnapToGrid.ImageIndex = 22;
							m_TSnapToGrid.ToolTipText = "Release tool from grid";
						}
						else
						{
							m_CFormDesignerControl.HighlightedToolControl.Step = 1;
							m_CFormDesignerControl.FDesignerForm.Step = 1;
							m_TSnapToGrid.ImageIndex = 21;
							m_TSnapToGrid.ToolTipText = "Snap to grid";
						}
					}
					m_SnapToGrid = !m_SnapToGrid;
					break;
				case 13:
					m_MProject_CompileSelected(null, null);
					break;
				case 14:
					m_MProject_RunSelected(null, null);
					break;
			}
		}
		#endregion

		#endregion ContextMenus		
	}
}
