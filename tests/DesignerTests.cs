using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TeldaLix.Dialogs;
using TeldaLix.Enumerations;
using TeldaLix.FormControls;
using TeldaLix.Forms;
using TeldaLix.UserControls;
using Xunit;

/// <summary>
/// The form designer as the IDE joins it: a Windows form made with File > New > New File, View
/// Form, the ToolBox, the property grid and its editors, View Source.
/// </summary>
public class DesignerTests
{
	private CSharpStudio m_Studio;

	/// <summary>
	/// Starts the IDE on a project folder (with the Backup folder a new project has) and makes a
	/// new Windows form "Form1" there through NewFileDialog, with Main.
	/// </summary>
	private void NewForm()
	{
		m_Studio = Ide.Start();
		Set(m_Studio, "m_ProjectDir", Environment.CurrentDirectory);
		System.IO.Directory.CreateDirectory("Backup");
		Ide.NewFile(m_Studio, 1, "Form1");
		Answer("Yes");
		Ide.Call(m_Studio, "m_MFile_NewSelected", null, EventArgs.Empty);
		Box.UseImageListMessage = Box.UseSplitterMessage = Box.UseMenuStripMessageDisplay = false;
	}

	private void ViewForm() { Ide.Call(m_Studio, "m_MView_ViewFormSelected", null, EventArgs.Empty); }
	private void ViewSource() { Ide.Call(m_Studio, "m_MView_ViewSourceSelected", null, EventArgs.Empty); }
	private FormDesignerControl Designer { get { return Ide.Get<FormDesignerControl>(m_Studio, "m_CFormDesignerControl"); } }
	private ToolBox Box { get { return Ide.Get<ToolBox>(m_Studio, "m_CToolBoxControl"); } }
	private string Code { get { return string.Join("\n", ((EditBox)Ide.Get<TeldaLix.UserControls.TabControl>(m_Studio, "m_CEditTabControl").SelectedTab.Controls[0]).Lines); } }

	/// <summary>
	/// Clicks, on each modal window in turn, the button named by the next step, once Mono lets it
	/// be clicked; "Open:path" first types the path into the window's editable combo box, and a
	/// window with a checked list gets all its entries checked.
	/// </summary>
	private static void Answer(params string[] Steps)
	{
		int Step = 0;
		Timer Click = new Timer();
		Click.Interval = 50;
		Click.Tick += delegate
		{
			foreach (Form Open in Application.OpenForms)
			{
				string[] Parts = Steps[Step].Split(new char[] { ':' }, 2);
				Button Found = Open.Modal ? Find(Open, Parts[0]) : null;
				if (Found == null || !Found.CanSelect) continue;
				foreach (Control Box in All(Open))
				{
					if (Parts.Length > 1 && Box is ComboBox && ((ComboBox)Box).DropDownStyle == ComboBoxStyle.DropDown) Box.Text = Parts[1];
					if (Box is CheckedListBox) ((CheckedListBox)Box).SetItemChecked(0, true);
				}
				if (++Step == Steps.Length) Click.Stop();
				// Clicked after this tick, so that a window the click opens is answered too.
				Open.BeginInvoke((MethodInvoker)Found.PerformClick);
				return;
			}
		};
		Click.Start();
	}

	private static Control[] All(Control Parent)
	{
		return Parent.Controls.Cast<Control>().SelectMany(Child => All(Child).Concat(new[] { Child })).ToArray();
	}

	private static Button Find(Control Parent, string Text)
	{
		return (Button)All(Parent).FirstOrDefault(Child => Child is Button && Child.Text.Replace("&", "") == Text);
	}

	private static void Mouse(Control Target, string Event, int X, int Y)
	{
		Ide.Call(Target, "OnMouse" + Event, new MouseEventArgs(MouseButtons.Left, 1, X, Y, 0));
	}

	/// <summary>
	/// Opens the property's editor as the property grid does and sets what it gives back.
	/// </summary>
	private static void Edit(object Tool, string Property)
	{
		Context Grid = new Context();
		Grid.Instance = Tool;
		Grid.PropertyDescriptor = TypeDescriptor.GetProperties(Tool)[Property];
		UITypeEditor Editor = (UITypeEditor)Grid.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
		Grid.PropertyDescriptor.SetValue(Tool, Editor.EditValue(Grid, Grid, Grid.PropertyDescriptor.GetValue(Tool)));
	}

	private class Context : ITypeDescriptorContext, System.Windows.Forms.Design.IWindowsFormsEditorService
	{
		public object Instance { get; set; }
		public PropertyDescriptor PropertyDescriptor { get; set; }
		public IContainer Container { get { return null; } }
		public object GetService(Type Service) { return this; }
		public bool OnComponentChanging() { return true; }
		public void OnComponentChanged() { }
		public DialogResult ShowDialog(Form Dialog) { return Dialog.ShowDialog(); }
		public void DropDownControl(Control Shown) { }
		public void CloseDropDown() { }
	}

	private static string Sorted(string Code)
	{
		return string.Join("\n", Code.Split('\n').Where(Line => !Line.Contains("Tool1Button.TabIndex")).OrderBy(Line => Line));
	}

	private static void Set(object Target, string Field, object Value)
	{
		Target.GetType().GetField(Field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Target, Value);
	}

	/// <summary>
	/// Clicks the ToolBox row.
	/// </summary>
	private void Pick(int Row)
	{
		Set(Box, "m_HighlightedToolIndex", (float)Row);
		Ide.Call(Box, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
	}

	/// <summary>
	/// Picks the ToolBox row and clicks on the target (the form or a container) at X, Y.
	/// </summary>
	private Control Place(int Row, Control Target, int X, int Y)
	{
		Pick(Row);
		int Before = Designer.FDesignerForm.TotalToolsAdded;
		Mouse(Target, "Down", X, Y);
		return Designer.FDesignerForm.TotalToolsAdded > Before ? Ide.Get<ToolControl>(Designer, "m_CHighlightedToolControl").Tool : null;
	}

	/// <summary>
	/// Selects the grid's row and sets it as typing in it does.
	/// </summary>
	private static void Rename(PropertyGrid Grid, string Property, string Name)
	{
		GridItem Row = Ide.Get<GridItem>(Grid, "root_grid_item").GridItems.Cast<GridItem>().SelectMany(Category => Category.GridItems.Cast<GridItem>()).First(Item => Item.Label == Property);
		Grid.SelectedGridItem = Row;
		Row.GetType().GetMethod("SetValue").Invoke(Row, new object[] { Name, null });
	}

	[Fact]
	public void EveryToolSurvivesViewSourceThenViewForm()
	{
		NewForm();
		ViewForm();
		FormDesignerForm Form = Designer.FDesignerForm;
		Form.Parent.Size = new Size(1810, 2810);
		Control[] Tools = new Control[31];
		for (int Row = 0; Row < 31; Row++)
		{
			Tools[Row] = Place(Row, Form, 8 + (Row % 6) * 300, 40 + (Row / 6) * 450);
			Designer.ReleaseSelectedTool();
		}
		((DesignerTabControl)Tools[25]).TabPages.Add(new DesignerTabPage { ToolName = "Page1", Text = "One" });
		Place(0, Tools[17], 8, 8);
		Place(10, Tools[7], 8, 16);
		Place(1, Tools[25], 8, 30);
		Designer.ReleaseSelectedTool();
		((DesignerListView)Tools[13]).Columns.Add(new DesignerColumnHeader { ToolName = "Column1", Text = "Name" });
		((DesignerListView)Tools[13]).Items.Add(new DesignerListViewItem { ToolName = "Item1", Text = "First" });
		((DesignerToolBar)Tools[27]).Buttons.Add(new DesignerToolBarButton { ToolName = "Button1", Text = "Go" });
		((DesignerStatusBar)Tools[24]).Panels.Add(new DesignerStatusBarPanel { ToolName = "Panel1", Text = "Ready" });
		((DesignerDataGrid)Tools[4]).TableStyles.Add(new DesignerDataGridTableStyle { ToolName = "Style1" });
		ListView Components = Ide.Get<ListView>(m_Studio, "m_CComponentListView");
		((DesignerImageList)Components.Items.Cast<ListViewItem>().First(I => I.Tag is DesignerImageList).Tag).Images.Add(new Bitmap(16, 16));
		((PictureBox)Tools[18]).Image = new Bitmap(8, 8);
		ViewSource();
		string First = Code;
		ViewForm();
		ViewSource();
		// Read back, the same lines are written again; only the tab order of the first tool and
		// the place of the resource manager line may move.
		Assert.Equal(Sorted(First), Sorted(Code));
	}

	[Fact]
	public void ToolIsPlacedMovedSizedEditedAndDeleted()
	{
		NewForm();
		ViewForm();
		Assert.True(Box.Enabled);
		Control Tool = Place(0, Designer.FDesignerForm, 20, 30);
		Assert.Same(Tool, Ide.Get<PropertyGrid>(m_Studio, "m_CToolPropertyGrid").SelectedObject);
		Size Old = Tool.Size;
		// The frame is dragged by whole grid steps of 8, a handle sizes the tool the same way.
		Mouse(Tool.Parent, "Down", 2, 2);
		Mouse(Tool.Parent, "Move", 22, 13);
		Mouse(Tool.Parent, "Up", 22, 13);
		Button Handle = (Button)typeof(SizingPanel).GetField("m_CBottomRightButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Tool.Parent);
		Mouse(Handle, "Down", 0, 0);
		Mouse(Handle, "Move", 17, 9);
		Mouse(Handle, "Up", 17, 9);
		TypeDescriptor.GetProperties(Tool)["Text"].SetValue(Tool, "Hello");
		ViewSource();
		Assert.Contains("Tool1Button.Location = new System.Drawing.Point(32, 32);", Code);
		Assert.Contains("Tool1Button.Size = new System.Drawing.Size(" + (Old.Width + 16) + ", " + (Old.Height + 8) + ");", Code);
		Assert.Contains("Tool1Button.Text = \"Hello\";", Code);
		ViewForm();
		// A form larger than the designer scrolls: the bar moves the form's frame.
		Designer.FDesignerForm.Parent.Size = new Size(3000, 3000);
		Ide.Get<HScrollBar>(Designer, "m_CHScrollBar").Value = 40;
		Assert.Equal(-40, Designer.FDesignerForm.Parent.Left);
		Tool = Designer.FDesignerForm.Controls["Tool1Button"];
		Mouse(Tool, "Down", 1, 1);
		Tool.ContextMenu.MenuItems[0].PerformClick();
		ViewSource();
		Assert.DoesNotContain("Tool1Button", Code);
	}

	[Fact]
	public void ImageAndCollectionEditorsFillTheirTools()
	{
		NewForm();
		ViewForm();
		string Picture = System.IO.Path.Combine(System.IO.Directory.CreateDirectory("Pictures").FullName, "Picture.png");
		new Bitmap(4, 4).Save(Picture);
		PictureBox Picture1 = (PictureBox)Place(18, Designer.FDesignerForm, 8, 8);
		ListView List = (ListView)Place(13, Designer.FDesignerForm, 8, 80);
		Pick(9);
		DesignerImageList Images = (DesignerImageList)Ide.Get<ListView>(m_Studio, "m_CComponentListView").Items[0].Tag;
		Answer("Open:" + Picture);
		Edit(Picture1, "Image");
		Answer("Add", "OK");
		Edit(List, "Columns");
		Answer("OK");
		Edit(List, "Columns");
		Answer("Add", "Open:" + Picture, "OK");
		Edit(Images, "ImagesBitmaps");
		Assert.Equal(new Size(4, 4), Picture1.Image.Size);
		Assert.Equal("Tool2ListViewColumnHeader1", List.Columns[0].Name);
		Assert.Single(Images.Images);
	}

	[Fact]
	public void MenuStripItemsAndEveryShortcutSurviveViewSourceThenViewForm()
	{
		NewForm();
		ViewForm();
		Pick(14);
		MenuStripEditDialog Editor = Ide.Get<MenuStripEditDialog>(m_Studio, "m_FMenuStripEditDialog");
		Editor.AddTopLevelMenuItem("MenuItem0", "File");
		for (int Key = 0; Key <= 52; Key++)
		{
			Editor.AddDropDownMenuItem("MenuItem" + (Key + 1), "Item" + Key, Key == 1 ? new Bitmap(8, 8) : null, Key);
		}
		// The strip's entry in the components list opens the editor; its OK builds the strip.
		ListView Components = Ide.Get<ListView>(m_Studio, "m_CComponentListView");
		Components.Items[0].Focused = true;
		Set(m_Studio, "m_ComponentListViewLeftMouseButton", true);
		Answer("Create click events", "Yes", "OK");
		Ide.Call(m_Studio, "m_CComponentListView_Clicked", null, EventArgs.Empty);
		ToolStripMenuItem File = (ToolStripMenuItem)Editor.MenuStrip.Items[0];
		Assert.Equal(Keys.Control | Keys.Shift | Keys.Z, ((ToolStripMenuItem)File.DropDownItems[52]).ShortcutKeys);
		// Compile straight from the designer writes the strip's code as View Source does.
		Set(m_Studio, "m_ProjectOutputDir", Environment.CurrentDirectory);
		Ide.Call(m_Studio, "m_MProject_CompileSelected", null, EventArgs.Empty);
		ListView Messages = Ide.Get<ListView>(m_Studio, "m_CMessageListView");
		Assert.StartsWith("ERRORS: 0 ", Messages.Items[Messages.Items.Count - 1].SubItems[4].Text);
		ViewSource();
		Assert.Contains("this.Controls.AddRange(new System.Windows.Forms.Control[] {FormMenuStrip});", Code);
		Assert.Contains("MenuItem2 = new System.Windows.Forms.ToolStripMenuItem(\"Item1\", (Image) Resources.GetObject(\"$MenuItem2MenuImage\"), new EventHandler(MenuItem2_Click), (Keys) (Keys.Control | Keys.A));", Code);
		Assert.Contains("(Keys) (Keys.Control | Keys.Shift | Keys.Z));", Code);
		ViewForm();
		TreeNode Read = Editor.MenuStripInfo.Nodes[0].Nodes[0];
		Assert.Equal("File", Read.Text);
		Assert.Equal(Enumerable.Range(0, 53).Select(Key => (MenuShortcut)Key), Read.Nodes.Cast<TreeNode>().Select(Node => ((DropDownMenuItemDesigner)Node.Tag).Shortcut));
		Assert.NotNull(((DropDownMenuItemDesigner)Read.Nodes[1].Tag).Image);
	}

	[Fact]
	public void CustomToolIsAddedPlacedAndAfterRemovalStandsInAsDummy()
	{
		NewForm();
		ViewForm();
		Answer("Open:" + typeof(SampleTool).Assembly.Location, "Ok");
		Ide.Call(Box, "AddCustomTool", null, EventArgs.Empty);
		Place(31, Designer.FDesignerForm, 8, 8);
		ViewSource();
		Assert.Contains("private SampleTool Tool1SampleTool;", Code);
		Set(Box, "m_SelectedToolIndex", 31f);
		Ide.Call(Box, "RemoveCustomTool", null, EventArgs.Empty);
		Assert.Equal(31, Box.Tools.Count);
		Answer("OK");
		ViewForm();
		Assert.IsType<DesignerDummyTool>(Designer.FDesignerForm.Controls["Tool1SampleTool"]);
		ViewSource();
		Assert.Contains("Tool1SampleTool = new SampleTool();", Code);
	}

	[Fact]
	public void TakenOrBlankToolAndMenuItemNamesArePutBack()
	{
		NewForm();
		ViewForm();
		Place(0, Designer.FDesignerForm, 8, 8);
		Control Tool = Place(0, Designer.FDesignerForm, 8, 80);
		Answer("OK", "OK", "OK");
		Rename(Ide.Get<PropertyGrid>(m_Studio, "m_CToolPropertyGrid"), "ToolName", "Tool1Button");
		Assert.Equal("Tool2Button", Tool.Name);
		Rename(Ide.Get<PropertyGrid>(m_Studio, "m_CToolPropertyGrid"), "ToolName", "");
		Assert.Equal("Tool2Button", Tool.Name);
		MenuStripEditDialog Editor = Ide.Get<MenuStripEditDialog>(m_Studio, "m_FMenuStripEditDialog");
		Editor.AddTopLevelMenuItem("MenuItem0", "File");
		Editor.AddDropDownMenuItem("MenuItem1", "Open", null, 0);
		Editor.MenuStripInfo.SelectedNode = Editor.MenuStripInfo.Nodes[0].Nodes[0].Nodes[0];
		Ide.Get<PropertyGrid>(Editor, "m_pgMenuEdit").SelectedObject = Editor.MenuStripInfo.SelectedNode.Tag;
		Rename(Ide.Get<PropertyGrid>(Editor, "m_pgMenuEdit"), "Name", "MenuOpen");
		Rename(Ide.Get<PropertyGrid>(Editor, "m_pgMenuEdit"), "Name", "MenuItem0");
		Assert.Equal("MenuOpen", ((DropDownMenuItemDesigner)Editor.MenuStripInfo.SelectedNode.Tag).Name);
	}

	[Fact]
	public void RemovedCustomToolLeavesTheOtherOfItsDllAcrossARestart()
	{
		m_Studio = Ide.Start();
		string Dll = typeof(Button).Assembly.Location;
		Box.UserControlReferences = Dll + "¬System.Windows.Forms.Button¬";
		Box.UserControlReferences = Dll + "¬System.Windows.Forms.Label¬";
		Set(Box, "m_SelectedToolIndex", 32f);
		Ide.Call(Box, "RemoveCustomTool", null, EventArgs.Empty);
		Ide.Call(m_Studio, "SavePreferences");
		m_Studio = Ide.Start(Environment.CurrentDirectory);
		Assert.Equal(Dll + "¬System.Windows.Forms.Button¬", Box.UserControlReferences);
	}
}

/// <summary>
/// A control of the tests' own assembly for Add Custom Tool.
/// </summary>
public class SampleTool : Label
{
}
