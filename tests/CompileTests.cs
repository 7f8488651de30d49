/*
 * Builds small projects in folders whose paths contain a space, and checks what the IDE's Compile,
 * Run, Check for updates and message parser do with them. Each project is set up through Project,
 * which starts the IDE and plants files in the tree as LoadProject would. Compile runs the menu
 * handler and returns the Compiler Output list, whose rows are read with Row. Output programs are
 * inspected as bytes through Subsystem and Latin1. Anything the IDE starts is awaited with
 * WaitFor, either on a file the program writes or on the lines in Addresses.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TeldaLix.Dialogs;
using TeldaLix.Forms;
using TeldaLix.UserControls;
using Xunit;

/// <summary>
/// Project > Compile with the real csc, Project > Run, the browser stand-in, and the rules of the
/// Compiler Output list. Each project sits in a new folder whose name has a space.
/// </summary>
public class CompileTests
{
	/// <summary>
	/// Each address handed to the browser is appended here as one line per start. Lines from
	/// earlier tests stay, so each test compares against the count before its action.
	/// </summary>
	private const string Addresses = "/Internet Explorer/addresses.txt";

	[Fact]
	public void CompileBuildsTheProjectAndRunStartsTheProgram()
	{
		// G comes from a DLL of the project, which the build puts beside App.exe.
		string LibFolder = NewFolder();
		CSharpStudio Studio = Project("G", LibFolder, Write(LibFolder, "G.cs", "public class G { public static string Text = \"ran\"; }"));
		// As a DLL, the first project builds G.dll, which the second project then lists under its
		// DLL files.
		Ide.Get<PropertyDialog>(Studio, "m_FPropertyDialog").Dll = true;
		Compile(Studio);
		string Folder = NewFolder();
		Studio = Project("App", Folder, Path.Combine(LibFolder, "G.dll"), Write(Folder, "Main.cs", "class P { static void Main() { System.IO.File.WriteAllText(\"ran.txt\", G.Text); } }"));
		ListView List = Compile(Studio);
		// The message text is in the fifth column: the first row announces the build, and the
		// second gives the totals.
		Assert.Equal("Attempting to build....", List.Items[0].SubItems[4].Text);
		Assert.Equal("ERRORS: 0   WARNINGS: 0", List.Items[1].SubItems[4].Text);
		// Without WinExe the program is built as a console program, subsystem 3.
		Assert.Equal(3, Subsystem(File.ReadAllBytes(Path.Combine(Folder, "App.exe"))));
		Assert.True(Ide.Get<ToolStripMenuItem>(Studio, "m_MRun").Enabled);
		Ide.Call(Studio, "m_MProject_RunSelected", null, EventArgs.Empty);
		// The started program writes ran.txt in its folder only if it found G, so the text proves
		// both the reference and the copy of G.dll.
		Assert.Equal("ran", WaitFor(() => File.Exists(Path.Combine(Folder, "ran.txt")) ? File.ReadAllText(Path.Combine(Folder, "ran.txt")) : ""));
	}

	[Fact]
	public void CompileListsErrorsAndWarningsAndAClickOpensTheFileAtTheLine()
	{
		string Folder = NewFolder();
		string Source = Write(Folder, "Bad File.cs", "class A\n{\n\tstatic void Main()\n\t{\n\t\tint Unused;\n\t\tMissing();\n\t}\n}\n");
		CSharpStudio Studio = Project("App", Folder, Source);
		// A second file made through File > New, whose path the IDE joins with '\'.
		string Main = NewFile(Studio, "Main", "class M", "{", "\tstatic void F(string s)", "\t{", "\t\tint unused;", "\t\tConsol.WriteLine(s);", "\t}", "}");
		Ide.Seen.Clear();
		// Two answers are ready, but Seen stays empty, so the build with errors shows no message
		// box.
		Ide.Answer("OK", "OK");
		ListView List = Compile(Studio);
		Ide.Drain();
		Assert.Empty(Ide.Seen);
		// csc counts a tab as one column while the IDE expands it, so expected columns are derived
		// from TabSize.
		int Tab = Ide.Get<EditBox>(Studio, "m_CEditBox").TabSize;
		// csc lists the files in either order.
		string[] Rows = new string[List.Items.Count];
		// Each row becomes "icon|columns": the empty first column gives the "0||" at the start.
		for (int i = 0; i < Rows.Length; i++) Rows[i] = List.Items[i].ImageIndex + "|" + string.Join("|", Row(List.Items[i]));
		// The six rows are the build line, the two errors, the two warnings and the totals.
		Assert.Equal(6, Rows.Length);
		// Missing starts at csc column 3, after two tabs. Each tab widens to Tab columns, giving 3
		// + 2 * Tab - 2, which is 9 for a tab size of 4.
		Assert.Contains("0||Bad File.cs|6|" + (3 + 2 * Tab - 2) + "| error CS0103: The name 'Missing' does not exist in the current context", Rows);
		Assert.Contains("1||Bad File.cs|5|" + (7 + 2 * Tab - 2) + "| warning CS0168: The variable 'Unused' is declared but never used", Rows);
		Assert.Contains("0||Main.cs|6|" + (3 + 2 * Tab - 2) + "| error CS0103: The name 'Consol' does not exist in the current context", Rows);
		Assert.Contains("1||Main.cs|5|" + (7 + 2 * Tab - 2) + "| warning CS0168: The variable 'unused' is declared but never used", Rows);
		Assert.Equal("2|||||ERRORS: 2   WARNINGS: 2", Rows[5]);
		Assert.False(Ide.Get<ToolStripMenuItem>(Studio, "m_MRun").Enabled);
		TeldaLix.UserControls.TabControl Tabs = Ide.Get<TeldaLix.UserControls.TabControl>(Studio, "m_CEditTabControl");
		foreach (string Clicked in new[] { Source, Main })
		{
			// The focused row is the error row whose Tag holds the clicked file's full path.
			foreach (ListViewItem Item in List.Items) if (Clicked.Equals(Item.Tag) && Item.ImageIndex == 0) Item.Focused = true;
			Ide.Call(Studio, "m_CMessageListView_Clicked", null, EventArgs.Empty);
			Assert.Equal(Clicked, Tabs.SelectedTab.Tag);
			// The caret goes to the error's line, 6, which is index 5 counting from zero.
			Assert.Equal(5, (int)Ide.Get<PointF>(Tabs.SelectedTab.Controls[0], "m_Location").Y);
		}
	}

	[Fact]
	public void TheProjectSettingsReachTheCompiler()
	{
		// A library without debug information: no Run, no .pdb.
		string LibFolder = NewFolder();
		CSharpStudio Studio = Project("Lib", LibFolder, Write(LibFolder, "Lib.cs", "public class Lib { public const int Value = 7; }"));
		Ide.Get<PropertyDialog>(Studio, "m_FPropertyDialog").Dll = true;
		Assert.Equal("ERRORS: 0   WARNINGS: 0", Compile(Studio).Items[1].SubItems[4].Text);
		Assert.True(File.Exists(Path.Combine(LibFolder, "Lib.dll")));
		// With debug off by default, no .pdb is written, and Run stays disabled for a DLL.
		Assert.False(File.Exists(Path.Combine(LibFolder, "Lib.pdb")));
		Assert.False(Ide.Get<ToolStripMenuItem>(Studio, "m_MRun").Enabled);
		// A Windows program with unsafe code, debug information, an icon, a resource and that DLL.
		string Folder = NewFolder();
		string Resources = Path.Combine(Folder, "Texts.resources");
		// A resource file with one entry, listed under Resource Files by its extension.
		using (ResourceWriter Writer = new ResourceWriter(Resources)) Writer.AddResource("Hello", "World");
		string Icon = Path.Combine(Folder, "App.ico");
		using (FileStream Stream = File.Create(Icon)) SystemIcons.Application.Save(Stream);
		Studio = Project("App", Folder, Path.Combine(LibFolder, "Lib.dll"), Resources, Write(Folder, "Main.cs", "class P { static unsafe void Main() { int I = Lib.Value; int* Pointer = &I; } }"));
		Ide.Get<PropertyDialog>(Studio, "m_FPropertyDialog").WinExe = true;
		Ide.Get<PropertyDialog>(Studio, "m_FPropertyDialog").IconFileName = Icon;
		Ide.Get<PreferenceDialog>(Studio, "m_FPreferenceDialog").UnsafeKeyword = true;
		Ide.Get<PreferenceDialog>(Studio, "m_FPreferenceDialog").DebugSwitch = true;
		Assert.Equal("ERRORS: 0   WARNINGS: 0", Compile(Studio).Items[1].SubItems[4].Text);
		byte[] Exe = File.ReadAllBytes(Path.Combine(Folder, "App.exe"));
		byte[] Ico = File.ReadAllBytes(Icon);
		// WinExe gives the GUI subsystem, 2.
		Assert.Equal(2, Subsystem(Exe));
		Assert.True(File.Exists(Path.Combine(Folder, "App.pdb")));
		// The referenced DLL is copied beside the program.
		Assert.True(File.Exists(Path.Combine(Folder, "Lib.dll")));
		Assert.Contains("Texts.resources", Latin1(Exe));
		// At offset 18 of an ICO file stands the offset of its first image. Finding 64 bytes of
		// that image in App.exe shows the icon was embedded.
		Assert.Contains(Latin1(Ico).Substring(BitConverter.ToInt32(Ico, 18), 64), Latin1(Exe));
	}

	[Fact]
	public void ProcessMessagesParsesEachLineUntilTheFirstEmptyOne()
	{
		string Folder = NewFolder();
		string Tabbed = Write(Folder, "A File.cs", "class A\n{\n\t\tint X;\t// a tab after the column\n}\n");
		string Plain = Write(Folder, "B.cs", "class B { }\n");
		CSharpStudio Studio = Ide.Start(Folder);
		// The project's files, joined by '¬' with a trailing separator.
		Set(Studio, "m_FilesInProject", Tabbed + "¬" + Plain + "¬");
		// The lines are an error with a position, a warning naming a file but with no position, a
		// warning with a position, an error with no file, an empty line, and one more error after
		// it.
		File.WriteAllText(Path.Combine(Folder, "Out.txt"), Tabbed + "(3,5): error CS1519: Bad\nwarning CS1234: about " + Plain + ", quoted\n" + Plain + "(1,7): warning CS0169: Unused\nerror CS2001: Source file 'x.cs' could not be found.\n\n" + Plain + "(1,1): error CS0000: after the end\n");
		Ide.Call(Studio, "ProcessMessages", Path.Combine(Folder, "Out.txt"));
		ListView List = Ide.Get<ListView>(Studio, "m_CMessageListView");
		int Tab = Ide.Get<EditBox>(Studio, "m_CEditBox").TabSize;
		// Parsing stops at the empty line, so only its four lines plus the totals row appear.
		Assert.Equal(5, List.Items.Count);
		// Only the two tabs before column 5 are widened; the tab after it is not counted.
		Assert.Equal(new[] { "", "A File.cs", "3", (5 + 2 * Tab - 2).ToString(), " error CS1519: Bad" }, Row(List.Items[0]));
		// A line without "(line,col):" keeps its whole text, with empty file, line and column
		// columns and no Tag.
		Assert.Equal(new[] { "", "", "", "", "warning CS1234: about " + Plain + ", quoted" }, Row(List.Items[1]));
		Assert.Equal(new[] { "", "B.cs", "1", "7", " warning CS0169: Unused" }, Row(List.Items[2]));
		Assert.Equal(new[] { "", "", "", "", "error CS2001: Source file 'x.cs' could not be found." }, Row(List.Items[3]));
		Assert.Equal(new[] { "", "", "", "", "ERRORS: 2   WARNINGS: 2" }, Row(List.Items[4]));
		// The icons are 0 for an error, 1 for a warning and 2 for the totals. The Tag holds the
		// full path while the row shows only the file name.
		Assert.Equal(new object[] { 0, 1, 1, 0, 2, Tabbed, null }, new object[] { List.Items[0].ImageIndex, List.Items[1].ImageIndex, List.Items[2].ImageIndex, List.Items[3].ImageIndex, List.Items[4].ImageIndex, List.Items[0].Tag, List.Items[1].Tag });
	}

	[Fact]
	public void RunOfAnAspNetProjectHandsTheSelectedPageToTheBrowser()
	{
		string Folder = NewFolder();
		string Page = Write(Folder, "Page.aspx", "<html></html>\n");
		CSharpStudio Studio = Project("Web", Folder, Page);
		Ide.Get<PropertyDialog>(Studio, "m_FPropertyDialog").AspNet = true;
		TreeView Tree = Ide.Get<TreeView>(Studio, "m_CProjectTreeView");
		// The Source Files node's first child is the page.
		Tree.SelectedNode = Tree.Nodes[0].Nodes[2].Nodes[0];
		Ide.Call(Studio, "m_CProjectTreeView_DoubleClicked", null, EventArgs.Empty);
		// With the page open in a tab, the bold command writes "<b></b>" at the caret.
		Ide.Call(Studio, "m_MHtml_BoldSelected", null, EventArgs.Empty);
		int Before = Browsed().Length;
		Ide.Seen.Clear();
		Ide.Answer("OK");
		Ide.Call(Studio, "m_MProject_RunSelected", null, EventArgs.Empty);
		Assert.Equal("http://localhost/Page.aspx", WaitFor(() => Browsed().Length > Before ? Browsed()[Before] : ""));
		Assert.Contains("currently selected one in the editor", Ide.Seen[0]);
		// The edit made in the tab is on disk by the time Run hands the page on.
		Assert.StartsWith("<b></b>", File.ReadAllText(Page));
		// Another tab is selected instead of the page's, so Run has no page to hand on.
		Ide.Get<TeldaLix.UserControls.TabControl>(Studio, "m_CEditTabControl").SelectedIndex = 0;
		Ide.Answer("OK", "OK");
		Ide.Call(Studio, "m_MProject_RunSelected", null, EventArgs.Empty);
		// Mono's MessageBox draws its text itself: its title tells "Please select an Asp.NET file."
		// (Information) from "Cannot start Internet Explorer." (Error).
		Assert.StartsWith("Information:", Ide.Seen[2]);
	}

	[Fact]
	public void CheckForUpdatesHandsTheAddressToTheBrowser()
	{
		int Before = Browsed().Length;
		Ide.Call(Ide.Start(), "m_MHelp_CheckForUpdatesSelected", null, EventArgs.Empty);
		Assert.Equal("http://www.product-updates.example", WaitFor(() => Browsed().Length > Before ? Browsed()[Before] : ""));
	}

	/// <summary>
	/// Starts the IDE in the project folder with the project as LoadProject leaves it: its name,
	/// its output folder (the project folder) and its files under DLL, Resource and Source Files.
	/// </summary>
	private static CSharpStudio Project(string Name, string Folder, params string[] Files)
	{
		CSharpStudio Studio = Ide.Start(Folder);
		Set(Studio, "m_ProjectName", Name);
		Set(Studio, "m_ProjectOutputDir", Folder);
		TreeNode Root = Ide.Get<TreeView>(Studio, "m_CProjectTreeView").Nodes[0];
		foreach (string Item in Files)
		{
			TreeNode Node = new TreeNode(Path.GetFileName(Item));
			Node.Tag = Item;
			// The extension picks the category: 0 for DLL, 1 for Resource and 2 for Source Files,
			// which also takes .aspx pages.
			Root.Nodes[Item.EndsWith(".dll") ? 0 : Item.EndsWith(".resources") ? 1 : 2].Nodes.Add(Node);
		}
		return Studio;
	}

	/// <summary>
	/// Makes a Code File through File > New in the project folder and types the lines into its
	/// tab; gives the tab's path.
	/// </summary>
	private static string NewFile(CSharpStudio Studio, string Name, params string[] Lines)
	{
		Set(Studio, "m_ProjectDir", Environment.CurrentDirectory);
		Ide.NewFile(Studio, 0, Name);
		Ide.Call(Studio, "m_MFile_NewSelected", null, EventArgs.Empty);
		TeldaLix.UserControls.TabPage Page = Ide.Get<TeldaLix.UserControls.TabControl>(Studio, "m_CEditTabControl").SelectedTab;
		((EditBox)Page.Controls[0]).Lines = Lines;
		((EditBox)Page.Controls[0]).Modified = true;
		return (string)Page.Tag;
	}

	private static ListView Compile(CSharpStudio Studio)
	{
		Ide.Call(Studio, "m_MProject_CompileSelected", null, EventArgs.Empty);
		return Ide.Get<ListView>(Studio, "m_CMessageListView");
	}

	private static string NewFolder()
	{
		// The "my project" subfolder puts a space in every path the IDE hands to csc.
		return Directory.CreateDirectory(Path.Combine(Ide.NewFolder(), "my project")).FullName;
	}

	private static string Write(string Folder, string Name, string Text)
	{
		File.WriteAllText(Path.Combine(Folder, Name), Text);
		return Path.Combine(Folder, Name);
	}

	private static void Set(object Target, string Field, object Value)
	{
		// Only non-public instance fields are found; for any other name GetField gives null and
		// SetValue throws.
		Target.GetType().GetField(Field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Target, Value);
	}

	private static string[] Row(ListViewItem Item)
	{
		string[] Texts = new string[Item.SubItems.Count];
		for (int i = 0; i < Texts.Length; i++) Texts[i] = Item.SubItems[i].Text;
		return Texts;
	}

	private static int Subsystem(byte[] Exe)
	{
		// At 0x3c the PE file holds the offset of its header. Subsystem follows 4 signature bytes,
		// 20 file header bytes and 68 optional header bytes, 92 in all.
		return BitConverter.ToUInt16(Exe, BitConverter.ToInt32(Exe, 0x3c) + 92);
	}

	private static string Latin1(byte[] Bytes)
	{
		// Latin-1 maps each byte to one character, so binary files can be searched with string
		// methods and byte offsets stay character indexes.
		return Encoding.GetEncoding(28591).GetString(Bytes);
	}

	private static string[] Browsed()
	{
		return File.Exists(Addresses) ? File.ReadAllLines(Addresses) : new string[0];
	}

	/// <summary>Waits up to 20 s for a started program's trace; gives "" if none came.</summary>
	private static string WaitFor(Func<string> Trace)
	{
		// The wait allows 200 tries of 100 ms and stops at the first non-empty trace.
		for (int i = 0; i < 200 && Trace() == ""; i++) Thread.Sleep(100);
		return Trace();
	}
}
