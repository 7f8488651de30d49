/*
 * Runs project and file jobs through the studio's own handlers while a chain of timers answers the
 * modal windows those handlers open. Start copies ResolveDll.exe and CSharpStudio.exe into a fresh
 * folder that has a Backup subfolder, and points the project and output folders at it; passing the
 * same folder again restarts the IDE over the files an earlier step left there. Run queues the
 * steps, arms Next and then calls the handler. On each tick, Next finds the topmost modal window,
 * arms the following timer and only then applies the step, so dialogs nested inside a click are
 * still served. Every window handled is logged in Seen, which tests read to check prompts and file
 * filters.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using TeldaLix.Dialogs;
using TeldaLix.Enumerations;
using TeldaLix.FormControls;
using TeldaLix.Forms;
using TeldaLix.IO;
using TeldaLix.UserControls;
using Xunit;
using TabControl = TeldaLix.UserControls.TabControl;

/// <summary>
/// Jobs 3 to 5 (projects and files) through the IDE's own handlers and dialogs, and the rules
/// they rest on: the .prj lines, FileIO's '¬' lines and ResolveDll.exe.
/// </summary>
public class ProjectTests
{
	/// <summary>
	/// This is the folder the studio assembly was built into, and the two executables are copied
	/// from it.
	/// </summary>
	private static readonly string Built = Path.GetDirectoryName(typeof(CSharpStudio).Assembly.Location);
	/// <summary>
	/// Start sets this per test, and Write and the assertions build their paths from it.
	/// </summary>
	private string Folder;
	/// <summary>
	/// Holds one "caption: step" entry per window handled, prefixed "unanswered " when no step
	/// matched; Pick also adds "filter …" entries.
	/// </summary>
	private List<string> Seen = new List<string>();

	/// <summary>
	/// Starts the IDE in a new folder holding ResolveDll.exe, with its current project there too.
	/// </summary>
	private CSharpStudio Start(string Again = null)
	{
		Folder = Again ?? Ide.NewFolder();
		// Copying with overwrite allowed lets a restart reuse the folder of an earlier Start.
		foreach (string Exe in new[] { "ResolveDll.exe", "CSharpStudio.exe" }) File.Copy(Path.Combine(Built, Exe), Path.Combine(Folder, Exe), true);
		Directory.CreateDirectory(Path.Combine(Folder, "Backup"));
		CSharpStudio Studio = Ide.Start(Folder);
		Set(Studio, "m_ProjectDir", Folder);
		Set(Studio, "m_ProjectOutputDir", Folder);
		return Studio;
	}

	private static void Set(object Target, string Field, object Value)
	{
		Target.GetType().GetField(Field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Target, Value);
	}

	private string Write(string Name, string Text)
	{
		File.WriteAllText(Name = Path.Combine(Folder, Name), Text);
		return Name;
	}

	/// <summary>
	/// Calls a handler while its modal windows are worked through: a string clicks that button on
	/// the topmost, an Action fills it. Mono does not tick a timer inside its own tick, so each
	/// step starts the next timer (passing over the window just clicked) before it clicks.
	/// </summary>
	private void Run(object Target, string Handler, params object[] Steps)
	{
		// The steps are used in order. The timer has to be armed before the handler is called,
		// because the handler does not return while its dialog is open.
		Queue<object> Left = new Queue<object>(Steps);
		Next(Left, null);
		Ide.Call(Target, Handler, null, EventArgs.Empty);
		// Disposing the last timer armed stops it from acting on windows opened by a later Run.
		Ticking.Dispose();
		// The test fails if steps are left over or any window was closed unanswered, and the
		// message lists everything seen.
		Assert.True(Left.Count == 0 && !Seen.Any(Line => Line.StartsWith("unanswered")), Handler + " left " + Left.Count + " steps; seen: " + string.Join(" | ", Seen));
	}

	/// <summary>
	/// Holds only the most recent timer Next armed, which is the one Run disposes.
	/// </summary>
	private Timer Ticking;

	private void Next(Queue<object> Left, Form Clicked)
	{
		Timer Tick = Ticking = new Timer { Interval = 50 };
		// The start time lets a window whose button has not appeared yet be waited on for up to 10
		// seconds before it is closed.
		DateTime Since = DateTime.Now;
		Tick.Tick += delegate
		{
			// The last visible modal form is taken as the topmost. The form just clicked is passed
			// over, because it may still be listed while it closes.
			Form Top = Application.OpenForms.Cast<Form>().LastOrDefault(Open => Open.Modal && Open.Visible && Open != Clicked);
			object Step = Left.Count > 0 ? Left.Peek() : null;
			Button Found = Top == null ? null : Find(Top, Step as string);
			// The tick waits when there is no window, or when a string step's button is not found
			// and 10 seconds have not yet passed; an Action step is applied at once.
			if (Top == null || (!(Step is Action<Form>) && Found == null && DateTime.Now - Since < TimeSpan.FromSeconds(10))) return;
			Tick.Dispose();
			// When the queue is empty the step is null and nothing is dequeued, so an extra window
			// is closed and logged as unanswered.
			if (Step != null) Left.Dequeue();
			Seen.Add((Step is Action<Form> || Found != null ? "" : "unanswered ") + Top.Text + ": " + Step);
			// The next timer is armed before acting, because the click may open a nested modal
			// loop that does not return until later. After an Action, the same window stays
			// eligible for the next step, so nothing is passed over.
			Next(Left, Step is Action<Form> ? null : Top);
			if (Step is Action<Form>) ((Action<Form>)Step)(Top);
			else if (Found != null) Found.PerformClick();
			else Top.Close();
		};
		Tick.Start();
	}

	private static Button Find(Control Parent, string Text)
	{
		foreach (Control Child in Parent.Controls)
		{
			// A depth-first search through the control tree for a Button whose text, with the '&'
			// mnemonic marks removed, equals Text.
			Button Found = Child is Button && Child.Text.Replace("&", "") == Text ? (Button)Child : Find(Child, Text);
			if (Found != null) return Found;
		}
		return null;
	}

	/// <summary>
	/// Fills the file name of Mono's file dialog, its last plain ComboBox; the first shows the
	/// filter, which is noted.
	/// </summary>
	private Action<Form> Pick(string FileName)
	{
		return Dialog =>
		{
			// The exact type test leaves out subclasses of ComboBox. Boxes[0] is read as the
			// filter and the last box as the file name.
			ComboBox[] Boxes = Dialog.Controls.OfType<ComboBox>().Where(Box => Box.GetType() == typeof(ComboBox)).ToArray();
			Seen.Add("filter " + Boxes[0].Text);
			Boxes[Boxes.Length - 1].Text = FileName;
		};
	}

	private static Action<Form> Fill(params string[] Pairs)
	{
		// Pairs alternate field name and text, so ("m_CDirTextBox", path) fills one field.
		return Dialog => { for (int Index = 0; Index < Pairs.Length; Index += 2) Ide.Get<Control>(Dialog, Pairs[Index]).Text = Pairs[Index + 1]; };
	}

	private static Action<Form> NewFile(int Kind, string Name)
	{
		return Dialog =>
		{
			ListView Kinds = Ide.Get<ListView>(Dialog, "m_CFileTypeListView");
			// Any earlier selection is cleared, so exactly one kind, chosen by its index in the
			// list, is selected before the name is typed.
			Kinds.SelectedItems.Clear();
			Kinds.Items[Kind].Selected = true;
			Fill("m_CNameRichTextBox", Name)(Dialog);
		};
	}

	private static TabControl Tabs(CSharpStudio Studio)
	{
		return Ide.Get<TabControl>(Studio, "m_CEditTabControl");
	}

	private static TreeNode Group(CSharpStudio Studio, int Index)
	{
		// These are the groups under the project root, in tree order: 0 DLL Files, 1 Resource
		// Files and 2 Source Files, as the new-project test asserts.
		return Ide.Get<TreeView>(Studio, "m_CProjectTreeView").Nodes[0].Nodes[Index];
	}

	private static string Tiny(string Namespace)
	{
		// Compiles a small assembly into a fresh folder, holding a Widget class with Spin(int) and
		// a Colour enum. The namespace also names the .dll file.
		string Dll = Path.Combine(Ide.NewFolder(), Namespace + ".dll");
		CompilerResults Result = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters { OutputAssembly = Dll },
			"namespace " + Namespace + " { public class Widget { public void Spin(int Times) {} } public enum Colour { Red } }");
		Assert.Empty(Result.Errors);
		return Dll;
	}

	[Fact]
	public void NewProjectFromTheWelcomePageMakesItsFolderPrjTreeAndFirstFile()
	{
		CSharpStudio Studio = Start();
		// In order, the steps answer the first question, fill the property dialog (sub-folder on,
		// both folders set) and press OK, answer an error box, name the project Demo, and choose a
		// source file named Main.
		Run(Studio, "WelcomeNewProject_Clicked", "Yes", (Action<Form>)(Dialog => ((PropertyDialog)Dialog).AutoCreateSubDir = true),
			Fill("m_CProjectDirTextBox", Folder, "m_CProjectOutputDirTextBox", Folder), "OK", "OK", Fill("m_CProjectNameRichTextBox", "Demo"), "OK", NewFile(0, "Main"), "OK");
		// Seen[4] is the error box that followed the property dialog, answered with OK.
		Assert.Equal("Error: OK", Seen[4]);
		// With AutoCreateSubDir on, the project is made in a Demo subfolder.
		Assert.True(File.Exists(Path.Combine(Folder, "Demo", "Demo.prj")) && File.Exists(Path.Combine(Folder, "Demo", "Main.cs")));
		Assert.Equal("Demo", Group(Studio, 0).Parent.Text);
		Assert.Equal(new[] { "DLL Files", "Resource Files", "Source Files" }, Group(Studio, 0).Parent.Nodes.Cast<TreeNode>().Select(Node => Node.Text));
		Assert.Equal("Main.cs", Group(Studio, 2).Nodes[0].Text);
		Assert.Equal("namespace MyNamespace", ((EditBox)Tabs(Studio).SelectedTab.Controls[0]).Lines[0]);
	}

	[Fact]
	public void OpenProjectThenFromTheRecentListKeptAcrossARestartAndClearIt()
	{
		CSharpStudio Studio = Start();
		string Source = Write("a.cs", "class A {}");
		// The project is built up in fields instead of through dialogs: a name, one source node,
		// and two open tabs, one of them for a file that does not exist. It is then saved to
		// Demo.prj.
		Set(Studio, "m_ProjectName", "Demo");
		Group(Studio, 2).Nodes.Add(new TreeNode("a.cs") { Tag = Source });
		Ide.Get<StringCollection>(Studio, "m_OpenTabPagesCollection").AddRange(new[] { Source, Path.Combine(Folder, "gone.cs") });
		Ide.Call(Studio, "SaveProjectFile");
		Studio = Start(Folder);
		Run(Studio, "m_MProject_LoadProjectSelected", Pick(Path.Combine(Folder, "Demo.prj")), "Open");
		// Two tabs are expected after loading a project whose open-tab list names a.cs and the
		// missing gone.cs.
		Assert.Equal(2, Tabs(Studio).TabCount);
		// Closing the studio keeps the project in the recent list, which the restarted Welcome
		// page must show.
		Ide.Call(Studio, "OnClosing", new System.ComponentModel.CancelEventArgs());
		Studio = Start(Folder);
		Welcome Page = Ide.Get<Welcome>(Studio, "m_WelcomePage");
		// The stored path joins folder and file with a backslash.
		Assert.Equal(new[] { Folder + "\\Demo.prj" }, Page.Items);
		Page.File = Page.Items[0];
		Ide.Call(Studio, "m_WelcomePage_FileSelected", null, EventArgs.Empty);
		Assert.Equal("a.cs", Group(Studio, 2).Nodes[0].Text);
		Assert.Equal("a.cs", Tabs(Studio).SelectedTab.Text);
		((EditBox)Tabs(Studio).SelectedTab.Controls[0]).InsertTextAutoAdjust(new[] { "changed" }, 1);
		Run(Studio, "m_MProject_LoadProjectSelected", "Cancel");
		Page.File = Write("Other.prj", "");
		Run(Studio, "m_WelcomePage_FileSelected", "Cancel");
		Assert.Equal("Demo", Ide.Get<string>(Studio, "m_ProjectName"));
		// Clearing the recent list asks first, and Yes empties it.
		Run(Page, "m_ClearBtn_Clicked", "Yes");
		Assert.Empty(Page.Items);
	}

	[Fact]
	public void NewFileOfEachKindOpensItsTabAndSaveAsOffersItsFilter()
	{
		CSharpStudio Studio = Start();
		string Other = Directory.CreateDirectory(Path.Combine(Folder, "Other")).FullName;
		// These arrays are indexed by kind, 0 to 6: the file New makes, the start of its tab's
		// first line, and the first word of the filter Save As offers. Starts has no entry for
		// kind 6, which opens a ResourceEditor instead.
		string[] Names = { "F0.cs", "F1.cs", "F2.xml", "F3.txt", "F4.aspx", "F5.ascx.cs", "F6.resources" };
		string[] Starts = { "namespace MyNamespace", "//C#STUDIO FORM", "", "", "<%@ Page Language=\"C#\" %>", "" };
		string[] Filters = { "Source", "Source", "Xml", "Text", "ASP.Net", "Web User", "Resource" };
		for (int Kind = 0; Kind < 7; Kind++)
		{
			// Kind 1 raises one more question, answered Yes, so it gets four steps and every other
			// kind gets three.
			Run(Studio, "m_MFile_NewSelected", new object[] { NewFile(Kind, "F" + Kind), Fill("m_CDirTextBox", Other), "OK", "Yes" }.Take(Kind == 1 ? 4 : 3).ToArray());
			Assert.Equal(Names[Kind], Tabs(Studio).SelectedTab.Text);
			Assert.Equal(Other + "\\" + Names[Kind], Tabs(Studio).SelectedTab.Tag);
			Control Shown = Tabs(Studio).SelectedTab.Controls[0];
			Assert.True(Kind == 6 ? Shown is ResourceEditor : ((EditBox)Shown).Lines[0].StartsWith(Starts[Kind]), Names[Kind]);
			// Save As renames F to G. For the ascx kind the dialog is given a .ascx name, and the
			// tab and saved file still end in .ascx.cs.
			Run(Studio, "m_MFile_SaveAsSelected", Pick(Path.Combine(Folder, "G" + Names[Kind].Substring(1).Replace(".ascx.cs", ".ascx"))), "Save");
			// The filter entry comes just before the "Save" entry that Pick's window logged last.
			Assert.StartsWith("filter " + Filters[Kind], Seen[Seen.Count - 2]);
			Assert.Equal("G" + Names[Kind].Substring(1), Tabs(Studio).SelectedTab.Text);
			Assert.True(File.Exists(Path.Combine(Folder, "G" + Names[Kind].Substring(1))), Names[Kind]);
			// Saving kind 5 again as H5.ascx.cs must keep that name as given.
			if (Kind == 5) Run(Studio, "m_MFile_SaveAsSelected", Pick(Path.Combine(Folder, "H5.ascx.cs")), "Save");
			Assert.True(Kind != 5 || Tabs(Studio).SelectedTab.Text == "H5.ascx.cs", Tabs(Studio).SelectedTab.Text);
		}
		// The form file written for kind 1 must also appear in Backup.
		Assert.StartsWith("//C#STUDIO FORM", File.ReadAllText(Path.Combine(Folder, "Backup", "F1.cs")));
		// Only the G copies saved into the project folder join the tree, and kind 1 also brings
		// G1.resources with it.
		Assert.Equal(new[] { "G0.cs", "G1.cs" }, Group(Studio, 2).Nodes.Cast<TreeNode>().Select(Node => Node.Text).OrderBy(Text => Text));
		Assert.Equal(new[] { "G1.resources", "G6.resources" }, Group(Studio, 1).Nodes.Cast<TreeNode>().Select(Node => Node.Text).OrderBy(Text => Text));

		// New on the name of a file there overwrites it, a resource file with an empty one that
		// reads back, and takes over its tab when that is open but not selected
		Run(Studio, "m_MFile_NewSelected", NewFile(6, "F6"), Fill("m_CDirTextBox", Other), "OK");
		Run(Studio, "m_MFile_NewSelected", NewFile(6, "F6"), Fill("m_CDirTextBox", Other), "OK", "Yes");
		// The overwritten file reads back with no entries.
		using (ResourceReader Reader = new ResourceReader(Path.Combine(Other, "F6.resources"))) Assert.Empty(Reader.Cast<object>());
		Run(Studio, "m_MFile_NewSelected", NewFile(3, "K"), Fill("m_CDirTextBox", Other), "OK");
		Run(Studio, "m_MFile_NewSelected", NewFile(3, "L"), Fill("m_CDirTextBox", Other), "OK");
		// Making L leaves K's tab open but unselected. A new K must then reuse K's tab and select
		// it, while L's edited text stays as it was.
		EditBox Kept = (EditBox)Tabs(Studio).SelectedTab.Controls[0];
		Kept.InsertTextAutoAdjust(new[] { "kept" }, 1);
		Run(Studio, "m_MFile_NewSelected", NewFile(3, "K"), Fill("m_CDirTextBox", Other), "OK", "Yes");
		Assert.Equal("K.txt", Tabs(Studio).SelectedTab.Text);
		Assert.Equal("kept", Kept.Lines[0]);
	}

	[Fact]
	public void OpenSaveAndClosingAChangedTabAsksWhetherToSave()
	{
		CSharpStudio Studio = Start();
		string Notes = Write("notes.txt", "hello");
		Run(Studio, "m_MFile_OpenSelected", Pick(Notes), "Open");
		// The status bar's first panel shows the path of the file just opened.
		Assert.Equal("FILE: " + Notes, Ide.Get<StatusBarPanel>(Studio, "m_CPanel1").Text);
		EditBox Box = (EditBox)Tabs(Studio).SelectedTab.Controls[0];
		Box.InsertTextAutoAdjust(new[] { "saved" }, 1);
		Run(Studio, "m_MFile_SaveSelected");
		Box.InsertTextAutoAdjust(new[] { "kept" }, 1);
		// The unsaved change brings up the save question. Cancel keeps both tabs and leaves the
		// file as it was last saved.
		Run(Studio, "m_CEditTabControl_TabCloseRequest", "Cancel");
		Assert.Equal(2, Tabs(Studio).TabCount);
		Assert.Equal(new[] { "saved", "hello" }, File.ReadAllLines(Notes));
		// Yes saves the change and then closes the tab.
		Run(Studio, "m_CEditTabControl_TabCloseRequest", "Yes");
		Assert.Equal(1, Tabs(Studio).TabCount);
		Assert.Equal(new[] { "kept", "saved", "hello" }, File.ReadAllLines(Notes));
		Run(Studio, "m_MFile_OpenSelected", Pick(Notes), "Open");
		((EditBox)Tabs(Studio).SelectedTab.Controls[0]).InsertTextAutoAdjust(new[] { "lost" }, 1);
		// No closes the tab without saving, so the file still has 3 lines.
		Run(Studio, "m_CEditTabControl_TabCloseRequest", "No");
		Assert.Equal(1, Tabs(Studio).TabCount);
		Assert.Equal(3, File.ReadAllLines(Notes).Length);
	}

	[Fact]
	public void TheTreeAddsOpensAndRemovesFilesInEachGroupAndThePrjKeepsThem()
	{
		CSharpStudio Studio = Start();
		// One file per group, in group order: a compiled dll, an empty resources file and a source
		// file.
		string[] Files = { Tiny("Tiny"), Path.Combine(Folder, "R.resources"), Write("Main.cs", "class A {}") };
		new System.Resources.ResourceWriter(Files[1]).Close();
		TreeView Tree = Ide.Get<TreeView>(Studio, "m_CProjectTreeView");
		for (int Index = 0; Index < 3; Index++)
		{
			Tree.SelectedNode = Group(Studio, Index);
			Run(Studio, "m_MCAddFile_AddFileSelected", Pick(Files[Index]), "Open");
			Assert.Equal(Path.GetFileName(Files[Index]), Group(Studio, Index).Nodes[0].Text);
		}
		// Adding the dll must write Widget's completion file under ProjectCodeCompletion/Tiny/W.
		Assert.True(File.Exists(Path.Combine(Folder, "ProjectCodeCompletion", "Tiny", "W", "Widget.cci")));
		Tree.SelectedNode = Group(Studio, 2).Nodes[0];
		Run(Studio, "m_MCOpenFile_OpenFileSelected");
		Assert.Equal("Main.cs", Tabs(Studio).SelectedTab.Text);
		Tree.SelectedNode = Group(Studio, 1).Nodes[0];
		// Removing a file from the tree asks first.
		Run(Studio, "m_MCRemoveFile_RemoveFileSelected", "Yes");
		Set(Studio, "m_ProjectName", "Demo");
		Ide.Call(Studio, "SaveProjectFile");
		Studio = Start(Folder);
		Ide.Call(Studio, "LoadProject", Path.Combine(Folder, "Demo.prj"));
		// After the reload, the removed resource file is gone, the other two remain, and the dll
		// node's Tag keeps its full path.
		Assert.Equal(new[] { 1, 0, 1 }, Enumerable.Range(0, 3).Select(Index => Group(Studio, Index).Nodes.Count));
		Assert.Equal(Files[0], Group(Studio, 0).Nodes[0].Tag);
	}

	[Fact]
	public void ProjectPropertiesGoIntoThePrjAndLoadProjectReadsItBackLineForLineAlsoInTheOlderLayout()
	{
		CSharpStudio Studio = Start();
		string Source = Write("a.cs", "class A {}"), Icon = Path.Combine(Folder, "app.ico"), Output = Path.Combine(Folder, "bin"), Prj = Path.Combine(Folder, "Demo.prj");
		using (FileStream Stream = File.Create(Icon)) SystemIcons.Application.Save(Stream);
		Ide.Get<PropertyDialog>(Studio, "m_FPropertyDialog").WinExe = true;
		// The steps fill in the name and output folder, pick an icon through Change, then answer
		// OK and Yes.
		Run(Studio, "m_MCProperties_PropertiesSelected", Fill("m_CProjectNameRichTextBox", "Demo", "m_CProjectOutputDirTextBox", Output), "Change", Pick(Icon), "Open", "OK", "Yes");
		Group(Studio, 2).Nodes.Add(new TreeNode("a.cs") { Tag = Source });
		Ide.Get<FindReplaceComboBox>(Studio, "m_CFindComboBox").AddItems(new[] { "find" });
		Ide.Get<StringCollection>(Studio, "m_OpenTabPagesCollection").Add(Source);
		Ide.Call(Studio, "SaveProjectFile");
		string[] Saved = File.ReadAllLines(Prj);
		// The expected .prj lines, in order: a leading False, the name, the project and output
		// folders, the icon, two empty lines, the source nodes as name¬path¬, four flags, the find
		// items, an empty line and the open tabs.
		Assert.Equal(new[] { "False", "Demo", Folder, Output, Icon, "", "", "a.cs¬" + Source + "¬", "False", "True", "False", "False", "find¬", "", Source + "¬" }, Saved);
		Studio = Start(Folder);
		Ide.Call(Studio, "LoadProject", Prj);
		Ide.Call(Studio, "CloseAllOpenEditorFiles");
		Ide.Call(Studio, "SaveProjectFile");
		// Loading, closing all files and saving again must give back exactly the same lines.
		Assert.Equal(Saved, File.ReadAllLines(Prj));
		// The older layout lacks the first line. Old.prj is written as Unicode, with Demo renamed
		// to Old and the icon emptied, and loading it must still put each value in its place.
		File.WriteAllLines(Path.Combine(Folder, "Old.prj"), Saved.Skip(1).Select(Line => Line.Replace("Demo", "Old").Replace(Icon, "")), System.Text.Encoding.Unicode);
		Ide.Call(Studio, "LoadProject", Path.Combine(Folder, "Old.prj"));
		Assert.Equal("Old", Ide.Get<string>(Studio, "m_ProjectName"));
		Assert.Equal(Output, Ide.Get<string>(Studio, "m_ProjectOutputDir"));
		Assert.Equal("a.cs", Group(Studio, 2).Nodes[0].Text);
		Assert.True(Ide.Get<PropertyDialog>(Studio, "m_FPropertyDialog").WinExe);
		Assert.Equal("", Ide.Get<PropertyDialog>(Studio, "m_FPropertyDialog").ProjectIcon);
	}

	[Fact]
	public void FileIOCollectionLinesAreSplitOnTheSignAndNamedByTheirPaths()
	{
		string Name = Path.Combine(Ide.NewFolder(), "lines.txt");
		TreeNode Root = new TreeNode();
		Root.Nodes.Add(new TreeNode("shown") { Tag = "C:\\work\\a.cs" });
		Root.Nodes.Add(new TreeNode("b.dll") { Tag = "/lib/b.dll" });
		FileIO Writer = new FileIO(Name, Access.CreateUnicodeWrite);
		// With ItemInfo.Both, each node writes its text and then its tag, each followed by '¬',
		// all on one line; an empty collection writes an empty line.
		Writer.WriteCollectionToTextLine(Root.Nodes, ItemInfo.Both, '¬', true);
		Writer.WriteCollectionToTextLine(new TreeNode().Nodes, ItemInfo.Both, '¬', true);
		Writer.CloseAll();
		Assert.Equal(new[] { "shown¬C:\\work\\a.cs¬b.dll¬/lib/b.dll¬", "" }, File.ReadAllLines(Name));
		FileIO Reader = new FileIO(Name, Access.OpenTextRead);
		// Read back, each node is named after the file name in its path rather than the text that
		// was written, so "shown" comes back as "a.cs".
		TreeNode[] Nodes = Reader.ReadCollectionFromTextLine(ItemInfo.Both, '¬', 17, 17);
		Assert.Equal(new[] { "a.cs", "b.dll" }, Nodes.Select(Node => Node.Text));
		Assert.Equal("/lib/b.dll", Nodes[1].Tag);
		// The empty line gives no nodes.
		Assert.Empty(Reader.ReadCollectionFromTextLine(ItemInfo.Both, '¬', 6, 6));
		Reader.CloseAll();
	}

	[Fact]
	public void ResolveDllWritesCompletionFilesForEachDllJoinedByTheSign()
	{
		string Output = Path.Combine(Ide.NewFolder(), "ProjectCodeCompletion");
		// The resolver runs twice: once with no dlls, and once with two dlls joined by '¬', with
		// one after the last as well. Both runs must exit with 0 within a minute.
		foreach (string Dlls in new[] { "", Tiny("One") + "¬" + Tiny("Two") + "¬" })
		{
			Process Resolver = Process.Start(new ProcessStartInfo(Path.Combine(Built, "ResolveDll.exe"), "\"" + Output + "\" \"" + Dlls + "\"") { UseShellExecute = false });
			Assert.True(Resolver.WaitForExit(60000));
			Assert.Equal(0, Resolver.ExitCode);
		}
		string[] Widget = File.ReadAllLines(Path.Combine(Output, "One", "W", "Widget.cci"));
		// Widget's file must start with the constructor and then Spin as "1:void:Spin:…", and must
		// contain a "******" line; Colour's file holds NONE and then its member.
		Assert.Equal(new[] { ".ctor()", "1:void:Spin:void Spin(int Times)" }, Widget.Take(2));
		Assert.Contains("******", Widget);
		Assert.Equal(new[] { "NONE", "1:void:Red" }, File.ReadAllLines(Path.Combine(Output, "Two", "C", "Colour.cci")));
	}
}
