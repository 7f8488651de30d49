/*
 * Drives the IDE's code completion as a user would, by setting an EditBox's lines and caret and
 * feeding keys through OnKeyPress, then reading the completion list and its overload label. The
 * first Start builds a CodeCompletion database from mscorlib into a shared folder, and every later
 * Start reuses that folder. One test writes a project source there and adds the IDE's own assembly
 * to it. The database prompt test and the .cci layout test each use a fresh folder of their own.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TeldaLix.Dialogs;
using TeldaLix.Enumerations;
using TeldaLix.FormControls;
using TeldaLix.Forms;
using TeldaLix.Managers;
using TeldaLix.UserControls;
using Xunit;

public class CodeCompletionTests
{
	/// <summary>
	/// Null until the first Start, which builds the database here; it then stays set for the rest
	/// of the run.
	/// </summary>
	private static string m_Folder;
	/// <summary>
	/// The lines up to the open body of F. Each test appends one statement line, which becomes
	/// Box.Lines[5] at two tabs of indentation.
	/// </summary>
	private static readonly string[] Head = { "using System;", "class A", "{", "\tvoid F()", "\t{" };

	/// <summary>
	/// Starts the IDE in a folder whose CodeCompletion database holds mscorlib's types, written
	/// by the same per-type steps Start Code Completion takes (building every System*.dll takes
	/// half a minute). Typing goes to the IDE's editor, joined to its list as a tab's editor is.
	/// </summary>
	private static CSharpStudio Start(out EditBox Box)
	{
		if (m_Folder == null)
		{
			m_Folder = Ide.NewFolder();
			CodeCompletionManager Writer = new CodeCompletionManager();
			// The mscorlib database goes under CodeCompletion, apart from the
			// ProjectCodeCompletion folder the editor is given below.
			Writer.ProjectAutoCompleteDirectory = m_Folder + "\\CodeCompletion";
			Writer.PrepareProjectDllFilesCodeCompletion(new string[] { typeof(object).Assembly.Location }, false);
		}
		CSharpStudio Studio = Ide.Start(m_Folder);
		Box = Ide.Get<EditBox>(Studio, "m_CEditBox");
		// The project-level completion folder is set on the editor that the IDE itself holds,
		// fetched by field name.
		Box.AutoCompleteProjectDirectory = m_Folder + "\\ProjectCodeCompletion";
		// The list keeps a selection only once its window exists, as it does on screen.
		Assert.NotEqual(IntPtr.Zero, Box.TypeInfo.Handle);
		return Studio;
	}

	/// <summary>
	/// Sets the lines, puts the caret at the end of the last one and types Keys there.
	/// </summary>
	private static List<string> Type(EditBox Box, string[] Lines, string Keys)
	{
		// The list is closed before the lines are replaced, so each call starts with no list open.
		Box.TurnOffTypeInfo();
		Box.Lines = Lines;
		// The caret goes after the last character of the last line: for Head plus "\t\tConsole" it
		// is (9, 5).
		typeof(EditBox).GetField("m_Location", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Box, new PointF(Lines[Lines.Length - 1].Length, Lines.Length - 1));
		foreach (char Key in Keys)
		{
			// Each character goes through the editor's own key handler, so '.' and '(' trigger
			// completion exactly as typed keys do.
			Ide.Call(Box, "OnKeyPress", new KeyPressEventArgs(Key));
		}
		// The texts of the list after the last key; this is empty when no list was filled.
		return Box.TypeInfo.Items.Cast<ListViewItem>().Select(Item => Item.Text).ToList();
	}

	[Fact]
	public void TheDatabasePromptAsksAgainUntilTheDatabaseIsFinished()
	{
		string Folder = Ide.NewFolder();
		CSharpStudio Studio = Ide.Start(Folder);
		// The answers are consumed in order by the dialogs that Show brings up: the database
		// prompt is put off, then the tip dialog is closed.
		Ide.Answer("OK", "Leave till next time", "Close");
		Studio.Show();
		Studio.Close();
		Studio = Ide.Start(Folder);
		// The state the prompt is in once Start Code Completion has built the database.
		Ide.Get<Button>(Ide.Get<CodeCompletionDialog>(Studio, "m_FCodeCompletionDialog"), "m_CStartButton").Text = "Finish";
		Ide.Seen.Clear();
		// With the prompt in its finished state, "Finish" completes it. Seen[0] must still be the
		// prompt, proving it asked again after being put off.
		Ide.Answer("Finish", "Close");
		Studio.Show();
		Studio.Close();
		Assert.Contains("Leave till next time", Ide.Seen[0]);
		Studio = Ide.Start(Folder);
		Ide.Seen.Clear();
		Ide.Answer("Close");
		Studio.Show();
		Studio.Close();
		// On the third start only the tip dialog appears, so a finished database is never asked
		// for again.
		Assert.Contains("Next Tip", Assert.Single(Ide.Seen));
	}

	[Fact]
	public void PeriodListsTheTypesMembersAndChoosingOneInsertsIt()
	{
		EditBox Box;
		Start(out Box);
		// The period opens Console's members, and "WriteL" moves the selection to WriteLine.
		List<string> Items = Type(Box, Head.Concat(new string[] { "\t\tConsole" }).ToArray(), ".WriteL");
		CodeCompletionListView List = Box.TypeInfo;
		Assert.Contains("Beep", Items);
		// The icon index follows the member kind: 0 for the property Out, 4 for the event
		// CancelKeyPress.
		Assert.Equal(0, List.Items[Items.IndexOf("Out")].ImageIndex);
		Assert.Equal(4, List.Items[Items.IndexOf("CancelKeyPress")].ImageIndex);
		Assert.Equal("WriteLine", List.SelectedEntry.Text);
		Assert.Contains("void WriteLine(string value)", List.Overload.Text);
		Ide.Call(List, "OnDoubleClick", EventArgs.Empty);
		// Double-clicking replaces the typed prefix "WriteL" with the whole chosen name.
		Assert.Equal("\t\tConsole.WriteLine", Box.Lines[5]);
	}

	[Fact]
	public void ParenShowsTheOverloadsAndTheLabelStaysInsideBesideTheListInEachQuadrant()
	{
		EditBox Box;
		CSharpStudio Studio = Start(out Box);
		Type(Box, Head.Concat(new string[] { "\t\tConsole.WriteLine" }).ToArray(), "(");
		CodeCompletionListView List = Box.TypeInfo;
		CodeCompletionLabel Label = List.Overload;
		// The label holds one line per WriteLine overload, joined with '\n' as FitEntries joins
		// them.
		Assert.Equal(19, Label.Text.Split('\n').Length);
		Assert.Contains("void WriteLine(string format, object arg0, object arg1)", Label.Text);
		Size Client = Studio.ClientSize;
		foreach (ScreenQuadrant Quadrant in Enum.GetValues(typeof(ScreenQuadrant)))
		{
			bool Right = Quadrant.ToString().EndsWith("Right"), Bottom = Quadrant.ToString().StartsWith("Bottom");
			List.ScreenQuadrant = Quadrant;
			// The list is placed in the client corner matching the quadrant, so the label has the
			// least room there.
			List.Location = new Point(Right ? Client.Width - List.Width : 0, Bottom ? Client.Height - List.Height : 0);
			// Clearing the selection first makes setting WriteLine's Selected a change again, so
			// the label is laid out for the new position.
			List.SelectedItems.Clear();
			List.Items.Cast<ListViewItem>().First(Item => Item.Text == "WriteLine").Selected = true;
			Assert.True(Label.Left >= 0 && Label.Right <= Client.Width, Quadrant + " " + Label.Bounds);
			// For bottom quadrants the label must sit above the list; for top quadrants it must
			// sit below.
			Assert.True(Bottom ? Label.Bottom <= List.Top : Label.Top >= List.Bottom, Quadrant + " " + Label.Bounds);
		}
		// A position in the right half is taken as the label's right edge, so Left becomes
		// Client.Width - 5 - Width and Right lands on the given point.
		List.DisplayOverload(Client.Width - 5);
		Assert.Equal(Client.Width - 5, Label.Right);
	}

	[Fact]
	public void ProjectClassesAndDllTypesResolveFromLocalsParametersAndFields()
	{
		EditBox Box;
		CSharpStudio Studio = Start(out Box);
		string Source = Path.Combine(m_Folder, "Shapes.cs");
		// The source ends inside Paint's body, so an appended line can use the local s, the
		// parameter p, the field m_Shape and b, whose type CodeBlock comes from the IDE's own
		// assembly.
		string[] Lines = { "namespace Shapes", "{", "\tusing System;", "\tusing TeldaLix.Structures;", "\tpublic class Shape", "\t{",
			"\t\tpublic void Draw(int x, int y)", "\t\t{", "\t\t}", "\t}", "\tpublic class Board", "\t{", "\t\tprivate Shape m_Shape;",
			"\t\tpublic Board()", "\t\t{", "\t\t}", "\t\tpublic void Paint(Shape p)", "\t\t{", "\t\t\tShape s = null;", "\t\t\tCodeBlock b = null;" };
		File.WriteAllLines(Source, Lines);
		// As LoadProject does, then ResolveDll.exe for the project's DLLs.
		CodeCompletionManager Project = Ide.Get<CodeCompletionManager>(Studio, "m_CodeCompletion");
		Project.AutoCompleteDirectory = m_Folder + "\\CodeCompletion";
		// The sources are read as LoadProject reads them, on top of the mscorlib database set just
		// before.
		Project.PrepareProjectSourceFilesCodeCompletion(new string[] { Source }, true);
		Project.PrepareProjectDllFilesCodeCompletion(new string[] { typeof(CSharpStudio).Assembly.Location }, false);
		foreach (string Name in new string[] { "s", "p", "m_Shape" })
		{
			// Each of the three kinds of declaration must resolve to Shape and list its Draw.
			Assert.Contains("Draw", Type(Box, Lines.Concat(new string[] { "\t\t\t" + Name }).ToArray(), "."));
		}
		List<string> Items = Type(Box, Lines.Concat(new string[] { "\t\t\tb" }).ToArray(), ".");
		Assert.Contains("ReturnType", Items);
		// For a variable of another type, only the members before the .cci marker appear, so the
		// protected Finalize does not.
		Assert.DoesNotContain("Finalize", Items);
		Type(Box, Lines.Concat(new string[] { "\t\t\ts.Draw" }).ToArray(), "(");
		// The label shows exactly the signature read from the source, with the parameter list
		// joined straight to the name.
		Assert.Equal("void Draw(int x, int y)", Box.TypeInfo.Overload.Text);
		// Switching tabs rebuilds the left file's classes from its lines.
		string[] Edited = Lines.Take(9).Concat(new string[] { "\t\tpublic int Area()" }).Concat(Lines.Skip(9)).ToArray();
		// The refresh uses the edited lines, not the file, which still holds the old text.
		Project.RefreshProjectSourceFileCodeCompletion(Edited, Source);
		Assert.Contains("Area", Type(Box, Edited.Concat(new string[] { "\t\t\ts" }).ToArray(), "."));
	}

	[Fact]
	public void SwitchedOffInPreferencesAPeriodShowsNoList()
	{
		EditBox Box;
		CSharpStudio Studio = Start(out Box);
		string[] Lines = Head.Concat(new string[] { "\t\tConsole" }).ToArray();
		// A non-empty baseline shows that any empty result later comes from the preference alone.
		Assert.NotEmpty(Type(Box, Lines, "."));
		PreferenceDialog Preferences = Ide.Get<PreferenceDialog>(Studio, "m_FPreferenceDialog");
		// The handler switches completion off once the dialog is shown, and the queued OK then
		// accepts it.
		Preferences.Shown += delegate { Preferences.CodeCompletion = false; };
		Ide.Answer("OK");
		Ide.Call(Studio, "m_MSettings_PreferencesSelected", null, EventArgs.Empty);
		Assert.Empty(Type(Box, Lines, "."));
	}

	[Fact]
	public void CciFilesHoldTheConstructorsThenPublicMembersThenTheMarkerThenProtectedOnesAndEnumsTheirNames()
	{
		string Folder = Ide.NewFolder();
		CodeCompletionManager Writer = new CodeCompletionManager();
		Writer.ProjectAutoCompleteDirectory = Folder;
		// Only the IDE's assembly is written here, into a fresh folder, so each type's file sits
		// at namespace/first letter/name.cci.
		Writer.PrepareProjectDllFilesCodeCompletion(new string[] { typeof(CSharpStudio).Assembly.Location }, false);
		List<string> Block = File.ReadAllLines(Path.Combine(Folder, "TeldaLix.Structures/C/CodeBlock.cci")).ToList();
		Assert.Equal(".ctor(string Name, string Parameters, string ReturnType, CodeBlockType BlockType, bool NewType, string Comment, string Access)", Block[0]);
		int Marker = Block.IndexOf("******");
		// IndexOf gives -1 for a missing line, which also fails this range of 1 to the marker.
		Assert.InRange(Block.IndexOf("0:System.string:Name:string Name {get}"), 1, Marker);
		Assert.InRange(Block.IndexOf("1:System.string:ToString:string ToString()"), 1, Marker);
		Assert.True(Block.IndexOf("3:void:Finalize:void Finalize()") > Marker);
		// An enum's file starts with NONE where the constructor line would stand, followed by one
		// line per value in declaration order.
		Assert.Equal(new string[] { "NONE", "1:void:TopLeft", "1:void:TopRight", "1:void:BottomLeft", "1:void:BottomRight" },
			File.ReadAllLines(Path.Combine(Folder, "TeldaLix.Enumerations/S/ScreenQuadrant.cci")));
		Assert.Equal("NONE", File.ReadAllLines(Path.Combine(Folder, "TeldaLix.Structures/S/SelectedLineInfo.cci"))[0]);
	}

	[Fact]
	public void MemberPathsWalkThroughMembersAndLeaveOutArgumentsAndEmptyTokens()
	{
		EditBox Box;
		Start(out Box);
		List<string> Items = Type(Box, Head.Concat(new string[] { "\t\tConsole.Out" }).ToArray(), ".");
		// The path Console.Out resolves to the property's type, whose members replace Console's
		// own.
		Assert.Contains("Flush", Items);
		Assert.DoesNotContain("Beep", Items);
		// Until a member is chosen the label shown with the list is empty and takes no room.
		Assert.True(Box.TypeInfo.Overload.Size.IsEmpty);
		// The open call F( and the finished argument Math.Max(1, 2) are skipped, leaving Console
		// as the path.
		Assert.Contains("Beep", Type(Box, Head.Concat(new string[] { "\t\tF(Math.Max(1, 2), Console" }).ToArray(), "."));
		// An empty token between two periods resolves to nothing, so no list opens.
		Assert.Empty(Type(Box, Head.Concat(new string[] { "\t\tConsole." }).ToArray(), "."));
		// A period typed inside a comment opens no list.
		Assert.Empty(Type(Box, Head.Concat(new string[] { "\t\t// Console" }).ToArray(), "."));
	}
}
