using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TeldaLix.Dialogs;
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
		NewFileDialog Dialog = Ide.Get<NewFileDialog>(m_Studio, "m_FNewFileDialog");
		Timer Fill = new Timer();
		Fill.Interval = 50;
		Fill.Tick += delegate
		{
			if (!Dialog.Visible) return;
			Fill.Stop();
			Ide.Get<ListView>(Dialog, "m_CFileTypeListView").Items[1].Selected = true;
			Ide.Get<RichTextBox>(Dialog, "m_CNameRichTextBox").Text = "Form1";
			Ide.Get<Button>(Dialog, "m_COKButton").PerformClick();
		};
		Fill.Start();
		Answer("Yes");
		Ide.Call(m_Studio, "m_MFile_NewSelected", null, EventArgs.Empty);
		ToolBox Box = Ide.Get<ToolBox>(m_Studio, "m_CToolBoxControl");
		Box.UseImageListMessage = Box.UseSplitterMessage = Box.UseMenuStripMessageDisplay = false;
	}

	private void ViewForm() { Ide.Call(m_Studio, "m_MView_ViewFormSelected", null, EventArgs.Empty); }
	private void ViewSource() { Ide.Call(m_Studio, "m_MView_ViewSourceSelected", null, EventArgs.Empty); }
	private FormDesignerControl Designer { get { return Ide.Get<FormDesignerControl>(m_Studio, "m_CFormDesignerControl"); } }
	private string Code { get { return string.Join("\n", Ide.Get<TeldaLix.UserControls.TabControl>(m_Studio, "m_CEditTabControl").SelectedTab.Controls[0].GetType().GetProperty("Lines").GetValue(Ide.Get<TeldaLix.UserControls.TabControl>(m_Studio, "m_CEditTabControl").SelectedTab.Controls[0]) as string[]); } }

	/// <summary>
	/// Clicks the button with this text on the next modal window once Mono lets it be clicked.
	/// </summary>
	private static void Answer(string Text)
	{
		Timer Click = new Timer();
		Click.Interval = 50;
		Click.Tick += delegate
		{
			foreach (Form Open in Application.OpenForms)
			{
				Button Found = Open.Modal ? Find(Open, Text) : null;
				if (Found != null && Found.CanSelect)
				{
					Click.Stop();
					Found.PerformClick();
					return;
				}
			}
		};
		Click.Start();
	}

	private static Button Find(Control Parent, string Text)
	{
		foreach (Control Child in Parent.Controls)
		{
			Button Found = (Child is Button && Child.Text.Replace("&", "") == Text) ? (Button)Child : Find(Child, Text);
			if (Found != null) return Found;
		}
		return null;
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
	/// Picks the ToolBox row and clicks on the target (the form or a container) at X, Y.
	/// </summary>
	private Control Place(int Row, Control Target, int X, int Y)
	{
		ToolBox Box = Ide.Get<ToolBox>(m_Studio, "m_CToolBoxControl");
		Set(Box, "m_HighlightedToolIndex", (float)Row);
		Ide.Call(Box, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
		int Before = Designer.FDesignerForm.TotalToolsAdded;
		Ide.Call(Target, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, X, Y, 0));
		return Designer.FDesignerForm.TotalToolsAdded > Before ? Ide.Get<ToolControl>(Designer, "m_CHighlightedToolControl").Tool : null;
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
		Control[] Inner = { Place(0, Tools[17], 8, 8), Place(10, Tools[7], 8, 16), Place(1, Tools[25], 8, 30) };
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
}
