/*
 * Checks the resource editor tab: making, opening, editing and saving .resources files through the
 * private handlers of the studio and the editor. Write makes a file of key and value pairs under a
 * random name in the working folder, and Open sets the studio's m_FileName and rebuilds the tabs
 * to get the ResourceEditor. AddString and Select drive the editor's m_lvBrowse list, and Rows
 * reads it back. Read and Rows both sort ordinally, so the assertions do not depend on file or
 * list order. OnModal fills in a dialog that opens while a handler is still running.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using TeldaLix.Forms;
using TeldaLix.UserControls;
using Xunit;

public class ResourceEditorTests
{
	[Fact]
	public void NewResourceFileOpensInItsTabAndJoinsTheProject()
	{
		CSharpStudio Studio = Ide.Start();
		string Dir = Environment.CurrentDirectory;
		Set(Studio, "m_ProjectDir", Dir);
		OnModal(Dialog =>
		{
			Ide.Get<RichTextBox>(Dialog, "m_CNameRichTextBox").Text = "Strings";
			// Index 6 in the kind list gives a resource file.
			Ide.Get<ListView>(Dialog, "m_CFileTypeListView").Items[6].Selected = true;
			Ide.Get<Button>(Dialog, "m_COKButton").PerformClick();
		});
		Ide.Call(Studio, "m_MFile_NewSelected", null, EventArgs.Empty);
		Assert.IsType<ResourceEditor>(Tabs(Studio).SelectedTab.Controls[0]);
		Assert.True(File.Exists(Path.Combine(Dir, "Strings.resources")));
		// The new file joins the second group of the project tree, Resource Files.
		Assert.Equal("Strings.resources", Ide.Get<TreeView>(Studio, "m_CProjectTreeView").Nodes[0].Nodes[1].Nodes[0].Text);
	}

	[Fact]
	public void StringsAndImagesAreAddedEditedAndRemoved()
	{
		CSharpStudio Studio = Ide.Start();
		ResourceEditor Editor = Open(Studio, Write("Old", "1"));
		AddString(Editor, "Greeting", "Hello");
		string Image = Path.Combine(Directory.CreateDirectory("Pictures").FullName, "logo.png");
		new Bitmap(3, 4).Save(Image);
		OnModal(Dialog =>
		{
			foreach (Control Child in Dialog.Controls)
				if (Child is ComboBox && ((ComboBox)Child).DropDownStyle == ComboBoxStyle.DropDown) Child.Text = Image;
			foreach (Control Child in Dialog.Controls)
				if (Child is Button && Child.Text == "Open") ((Button)Child).PerformClick();
		});
		Ide.Call(Editor, "m_MCAddImage_Clicked", null, EventArgs.Empty);
		Select(Editor, "Greeting");
		Ide.Call(Editor, "m_MCEditString_Clicked", null, EventArgs.Empty);
		Ide.Get<TextBox>(Editor, "m_tbModifyValue").Text = "Hi";
		// a click on another row before Submit leaves that row alone
		Select(Editor, "Old");
		// One prompt raised during Submit is answered OK, and the new value still ends up on
		// Greeting.
		Ide.Answer("OK");
		Ide.Call(Editor, "m_btnModify_Clicked", null, EventArgs.Empty);
		Ide.Drain();
		Select(Editor, "Old");
		Ide.Call(Editor, "m_MCDelete_Clicked", null, EventArgs.Empty);
		Ide.Answer("OK");
		// A key that differs from Greeting only in case is refused with an Error box.
		AddString(Editor, "GREETING", "again");
		Assert.StartsWith("Error", Ide.Seen[Ide.Seen.Count - 1]);
		// Rows read as key, type and value; an image shows as a Bitmap with its size.
		Assert.Equal("Greeting System.String Hi|logo System.Drawing.Bitmap {Width=3, Height=4}", Rows(Editor));
		Assert.True(Editor.Modified);
	}

	[Fact]
	public void SavingFromTheMenuAndTheClosingPromptsWritesTheEntries()
	{
		CSharpStudio Studio = Ide.Start();
		Set(Studio, "m_ProjectDir", Environment.CurrentDirectory);
		string File = Write("A", "1");
		ResourceEditor Editor = Open(Studio, File);
		AddString(Editor, "B", "2");
		// Save writes every entry and clears Modified.
		Ide.Call(Studio, "m_MFile_SaveSelected", null, EventArgs.Empty);
		Assert.Equal("A=1 B=2", Read(File));
		Assert.False(Editor.Modified);
		AddString(Editor, "C", "3");
		Ide.Answer("Yes");
		// The close prompt, answered Yes, saves C before the tab goes, which leaves only one tab.
		Ide.Call(Studio, "m_CEditTabControl_TabCloseRequest", null, EventArgs.Empty);
		Assert.Equal("A=1 B=2 C=3", Read(File));
		Assert.True(Tabs(Studio).TabPages.Count == 1);
		Editor = Open(Studio, File);
		AddString(Editor, "D", "4");
		Ide.Answer("Yes");
		// Closing the studio asks the same question and saves D.
		Ide.Call(Studio, "OnClosing", new CancelEventArgs());
		Assert.Equal("A=1 B=2 C=3 D=4", Read(File));
		// The count the callers take, and 0 when the file cannot be written.
		Assert.Equal(4, Editor.SaveResourceFile());
		// A path beneath an existing file cannot be created, so saving shows a box answered OK and
		// returns 0.
		Editor.ResourceFileName = Path.Combine(File, "none.resources");
		Ide.Answer("OK");
		Assert.Equal(0, Editor.SaveResourceFile());
	}

	[Fact]
	public void ProjectResourceFilesAreLinkedIntoTheCompilerArguments()
	{
		CSharpStudio Studio = Ide.Start();
		TreeNodeCollection Groups = Ide.Get<TreeView>(Studio, "m_CProjectTreeView").Nodes[0].Nodes;
		Groups[1].Nodes.Add(new TreeNode("R.resources") { Tag = "/p\\R.resources" });
		Groups[2].Nodes.Add(new TreeNode("Main.cs") { Tag = "/p\\Main.cs" });
		Ide.Call(Studio, "CreateStringOfProjectFiles");
		Ide.Call(Studio, "AddLinksForDllsAndResources");
		// Resources come first as quoted /res: arguments, then the sources, each quoted and
		// followed by a space; the paths are kept exactly as stored in the Tags.
		Assert.Equal("\"/res:/p\\R.resources\" \"/p\\Main.cs\" ", Ide.Get<string>(Studio, "m_FilesForCompiler"));
	}

	[Fact]
	public void KeysDifferingOnlyInCaseAreOneKey()
	{
		CSharpStudio Studio = Ide.Start();
		ResourceEditor Editor = Open(Studio, Write("Title", "a"));
		Ide.Answer("OK");
		// "title" is refused because Title already exists, and the queued OK answers that prompt.
		AddString(Editor, "title", "b");
		Select(Editor, "Title");
		Ide.Call(Editor, "m_MCEditString_Clicked", null, EventArgs.Empty);
		Ide.Get<TextBox>(Editor, "m_tbModifyValue").Text = "c";
		Ide.Call(Editor, "m_btnModify_Clicked", null, EventArgs.Empty);
		Assert.Equal("Title System.String c", Rows(Editor));
		Editor.Modified = false;
		// Loading a file with TITLE replaces the value of the existing Title with d, keeps the
		// case Title, adds Other, and sets Modified.
		Editor.LoadResourceFile(Write("TITLE", "d", "Other", "e"), false);
		Assert.Equal("Other System.String e|Title System.String d", Rows(Editor));
		Assert.True(Editor.Modified);
	}

	[Fact]
	public void StringsAreSavedFromTheValueColumnAndObjectsFromTheirTag()
	{
		CSharpStudio Studio = Ide.Start();
		// An int and a Bitmap sit beside a string. After S is edited and saved, N must read back
		// as an int and P as a 5 by 6 Bitmap.
		string File = Write("S", "text", "N", 42, "P", new Bitmap(5, 6));
		ResourceEditor Editor = Open(Studio, File);
		Assert.Equal("N 42 42|P System.Drawing.Bitmap {Width=5, Height=6}|S System.String text", Rows(Editor));
		Select(Editor, "S");
		Ide.Call(Editor, "m_MCEditString_Clicked", null, EventArgs.Empty);
		Ide.Get<TextBox>(Editor, "m_tbModifyValue").Text = "edited";
		Ide.Call(Editor, "m_btnModify_Clicked", null, EventArgs.Empty);
		Editor.SaveResourceFile();
		Assert.Equal("N=42 P=System.Drawing.Bitmap S=edited", Read(File));
		ResourceReader Reader = new ResourceReader(File);
		foreach (DictionaryEntry Entry in Reader)
			if ((string)Entry.Key == "N") Assert.IsType<int>(Entry.Value);
			else if ((string)Entry.Key == "P") Assert.Equal(new Size(5, 6), ((Bitmap)Entry.Value).Size);
		Reader.Close();
	}

	private static TeldaLix.UserControls.TabControl Tabs(CSharpStudio Studio)
	{
		return Ide.Get<TeldaLix.UserControls.TabControl>(Studio, "m_CEditTabControl");
	}

	/// <summary>
	/// Opens the file in its tab the way the IDE does for New File, Open and the project tree.
	/// </summary>
	private static ResourceEditor Open(CSharpStudio Studio, string File)
	{
		Set(Studio, "m_FileName", File);
		Ide.Call(Studio, "UpdateTabControl", false, false, false, false, true);
		return (ResourceEditor)Tabs(Studio).SelectedTab.Controls[0];
	}

	private static void Set(object Target, string Field, object Value)
	{
		Target.GetType().GetField(Field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Target, Value);
	}

	/// <summary>
	/// Writes a new .resources file from key, value pairs in the current folder.
	/// </summary>
	private static string Write(params object[] Pairs)
	{
		// The random name keeps files from different calls and tests apart in the shared folder.
		string File = Path.Combine(Environment.CurrentDirectory, Path.GetRandomFileName() + ".resources");
		ResourceWriter Writer = new ResourceWriter(File);
		// The arguments alternate key and value, so ("S", "text", "N", 42) writes two entries.
		for (int i = 0; i < Pairs.Length; i += 2) Writer.AddResource((string)Pairs[i], Pairs[i + 1]);
		Writer.Close();
		return File;
	}

	private static string Read(string File)
	{
		ArrayList Entries = new ArrayList();
		ResourceReader Reader = new ResourceReader(File);
		foreach (DictionaryEntry Entry in Reader) Entries.Add(Entry.Key + "=" + Entry.Value);
		Reader.Close();
		Entries.Sort(StringComparer.Ordinal);
		return string.Join(" ", (string[])Entries.ToArray(typeof(string)));
	}

	private static string Rows(ResourceEditor Editor)
	{
		ArrayList Rows = new ArrayList();
		foreach (ListViewItem Row in Ide.Get<ListView>(Editor, "m_lvBrowse").Items)
			Rows.Add(Row.Text + " " + Row.SubItems[1].Text + " " + Row.SubItems[2].Text);
		Rows.Sort(StringComparer.Ordinal);
		return string.Join("|", (string[])Rows.ToArray(typeof(string)));
	}

	private static void AddString(ResourceEditor Editor, string Key, string Value)
	{
		Ide.Call(Editor, "m_MCAddString_Clicked", null, EventArgs.Empty);
		Ide.Get<TextBox>(Editor, "m_tbModifyKey").Text = Key;
		Ide.Get<TextBox>(Editor, "m_tbModifyValue").Text = Value;
		Ide.Call(Editor, "m_btnModify_Clicked", null, EventArgs.Empty);
	}

	private static void Select(ResourceEditor Editor, string Key)
	{
		// Only the row whose key matches exactly is selected, and every other row is deselected.
		foreach (ListViewItem Row in Ide.Get<ListView>(Editor, "m_lvBrowse").Items) Row.Selected = Row.Text == Key;
	}

	/// <summary>
	/// Runs the action once on the next modal window that opens (dialogs whose fields must be
	/// filled before they are answered).
	/// </summary>
	private static void OnModal(Action<Form> Act)
	{
		// The timer stops on the first tick that finds a visible modal form, so the action runs
		// only once.
		Timer Waiter = new Timer();
		Waiter.Interval = 50;
		Waiter.Tick += delegate
		{
			foreach (Form Open in Application.OpenForms)
				if (Open.Modal && Open.Visible) { Waiter.Stop(); Act(Open); return; }
		};
		Waiter.Start();
	}
}
