/*
 * Drives the editor through xUnit tests that reach the IDE's private fields and handlers by
 * reflection instead of through real windows and input. Open writes a file into the working
 * folder, loads it through the studio's template edit box and rebuilds the tabs, returning the box
 * in the selected tab. At and Caret write and read the caret field directly, Type feeds characters
 * one by one to the key-press handler, and Paint renders the box into a 300 by 120 bitmap. Shows
 * then scans one text row of such a bitmap for a colour. Prompts raised along the way are answered
 * by the replies queued through Ide.Answer beforehand, and Ide.Seen is counted afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TeldaLix.Dialogs;
using TeldaLix.Enumerations;
using TeldaLix.Forms;
using TeldaLix.FormControls;
using TeldaLix.Strings;
using TeldaLix.UserControls;
using Xunit;

public class EditorTests
{
	/// <summary>
	/// Opens a file in a new tab as File > Open does once the file is chosen.
	/// </summary>
	static EditBox Open(CSharpStudio Studio, string Name, FileType Type, params string[] Lines)
	{
		// The file is written into the current directory, so opening the same name again in a
		// later test overwrites it; WriteAllLines ends every line with a newline.
		string FilePath = Path.Combine(Environment.CurrentDirectory, Name);
		File.WriteAllLines(FilePath, Lines);
		// Both the template box and m_FileName are set before UpdateTabControl runs, and the box
		// returned is the first control of whichever tab ends up selected.
		EditBox Template = Ide.Get<EditBox>(Studio, "m_CEditBox");
		Template.FileType = Type;
		Template.LoadFile(FilePath);
		typeof(CSharpStudio).GetField("m_FileName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Studio, FilePath);
		Ide.Call(Studio, "UpdateTabControl", false, false, false, false, false);
		return (EditBox)Ide.Get<TeldaLix.UserControls.TabControl>(Studio, "m_CEditTabControl").SelectedTab.Controls[0];
	}

	static void At(EditBox Box, int X, int Y)
	{
		// Writing m_Location moves the caret without any mouse or key event; X is the column and Y
		// the line, both from 0, as the Find test shows by expecting (0, 1) for a match at the
		// start of the second line.
		typeof(EditBox).GetField("m_Location", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Box, new PointF(X, Y));
	}

	static PointF Caret(EditBox Box)
	{
		return Ide.Get<PointF>(Box, "m_Location");
	}

	static void Type(EditBox Box, string Keys)
	{
		// Each character goes through OnKeyPress separately, so '\r' and '\b' act as Enter and
		// Backspace would when typed.
		foreach (char Key in Keys) Ide.Call(Box, "OnKeyPress", new KeyPressEventArgs(Key));
	}

	static Bitmap Paint(EditBox Box)
	{
		// The 300 by 120 area fits the few short lines the tests paint, and Shows and the column
		// clones in the colour test read from this same area.
		Bitmap Shot = new Bitmap(300, 120);
		using (Graphics G = Graphics.FromImage(Shot))
		{
			G.Clear(Color.White);
			// OnPaint is called straight onto the bitmap's Graphics, so no visible window is
			// needed; the clip rectangle covers the whole bitmap.
			Ide.Call(Box, "OnPaint", new PaintEventArgs(G, new Rectangle(0, 0, 300, 120)));
		}
		return Shot;
	}

	/// <summary>
	/// Whether text row Row of the shot holds a pixel of the given colour.
	/// </summary>
	static bool Shows(Bitmap Shot, EditBox Box, int Row, Func<Color, bool> Colour)
	{
		// A text row spans pixels from Row * Height up to (Row + 1) * Height, each truncated to an
		// integer; with a height of 13.5, row 1 covers pixels 13 to 26.
		float Height = Ide.Get<SizeF>(Box, "m_CharacterSize").Height;
		for (int Y = (int)(Row * Height); Y < (int)((Row + 1) * Height); Y++)
			for (int X = 0; X < Shot.Width; X++)
				if (Colour(Shot.GetPixel(X, Y))) return true;
		return false;
	}

	static void Click(object Target, string Method)
	{
		// Menu handlers take (sender, EventArgs), and a null sender is passed.
		Ide.Call(Target, Method, null, EventArgs.Empty);
	}

	[Fact]
	public void TypingIndentsUndoesColoursAndMovesTextThroughTheClipboard()
	{
		CSharpStudio Studio = Ide.Start();
		EditBox Box = Open(Studio, "Edit.cs", FileType.Source, "class A", "{");
		At(Box, 1, 1);
		Type(Box, "\rint x;\r}");
		Assert.Equal(new[] { "class A", "{", "\tint x;", "}" }, Box.Lines);
		Type(Box, " // end");
		// A repaint runs between the typing and the undo, so the undo history has to last across a
		// paint.
		Paint(Box);
		// Ctrl+Z is sent through ProcessCmdKey with a key-down message. The last line must come
		// back as the lone tab that the Enter put there, so this one undo takes back both "}" and
		// " // end".
		Message Key = Message.Create(Box.Handle, 0x100, (IntPtr)(int)Keys.Z, IntPtr.Zero);
		Assert.True((bool)Ide.Call(Box, "ProcessCmdKey", Key, Keys.Control | Keys.Z));
		Assert.Equal("\t", Box.Lines[3]);

		// Select All and then Cut leave a single empty line, and Paste brings back all four lines,
		// including the trailing tab.
		Click(Studio, "m_MEdit_SelectAllSelected");
		Ide.Get<MenuItem>(Studio, "m_MCCut").PerformClick();
		Assert.Equal(new[] { "" }, Box.Lines);
		Ide.Get<MenuItem>(Studio, "m_MCPaste").PerformClick();
		Assert.Equal(new[] { "class A", "{", "\tint x;", "\t" }, Box.Lines);
		Click(Studio, "m_MEdit_SelectAllSelected");
		Click(Studio, "m_MEdit_DeleteSelected");
		Assert.Equal(new[] { "" }, Box.Lines);
		// Clipboard text that uses a bare '\n' is split into separate lines when pasted, and it
		// replaces the one empty line rather than adding to it.
		Clipboard.SetDataObject("int y;\nint z;");
		Ide.Get<MenuItem>(Studio, "m_MCPaste").PerformClick();
		Assert.Equal(new[] { "int y;", "int z;" }, Box.Lines);

		// Each line carries a different kind of token: a block comment, code followed by a line
		// comment, a string, and a string on a tab-indented line.
		Box.Lines = new[] { "/* one */", "int x; // two", "f(\"three\");", "\tf(\"four\");" };
		Bitmap Shot = Paint(Box);
		// Row 1 must hold both strongly blue and strongly green pixels, and row 2 must hold
		// magenta.
		Assert.True(Shows(Shot, Box, 1, C => C.B > 200 && C.R < 60 && C.G < 60));
		Assert.True(Shows(Shot, Box, 1, C => C.G > 100 && C.R < 60 && C.B < 60));
		Assert.True(Shows(Shot, Box, 2, C => C.R > 200 && C.B > 200 && C.G < 60));
		float Width = Ide.Get<SizeF>(Box, "m_CharacterSize").Width;
		// Rows 2 and 3 hold the same call, but the second is indented with a tab, so its columns
		// are only right once the tab is expanded.
		for (int Row = 2; Row < 4; Row++)
		{
			// The column of "(" keeps its black and takes none of the string's magenta; the
			// closing quote's column is magenta on white, with no black left under it.
			string Columns = StringGenericMethods.ReplaceTabsWithSpaces(Box.Lines[Row], Box.TabSize);
			// Each clone is a strip one character wide and the full 120 pixels high. With a tab
			// size of 4, "\tf(\"four\");" expands to four spaces followed by the text, so "(" sits
			// at column 5, which is x = 40 for a width of 8.
			Bitmap Paren = Shot.Clone(new RectangleF(Columns.IndexOf('(') * Width, 0, Width, 120), Shot.PixelFormat);
			Bitmap Quote = Shot.Clone(new RectangleF(Columns.LastIndexOf('"') * Width, 0, Width, 120), Shot.PixelFormat);
			Assert.True(Shows(Paren, Box, Row, C => C.R < 60 && C.G < 60 && C.B < 60), "row " + Row);
			Assert.False(Shows(Paren, Box, Row, C => C.R > 200 && C.B > 200 && C.G < 60), "row " + Row);
			// Every pixel in the strip under the closing quote must have red of at least 240,
			// which allows white and magenta but no dark text.
			Assert.False(Shows(Quote, Box, Row, C => C.R < 240), "row " + Row);
		}
	}

	static bool Press(Control Target, Keys Key)
	{
		// Key & Keys.KeyCode drops the modifier bits from the message's key code, while the full
		// value, including Control and Shift, goes in as keyData.
		Message Down = Message.Create(Target.Handle, 0x100, (IntPtr)(int)(Key & Keys.KeyCode), IntPtr.Zero);
		return (bool)Ide.Call(Target, "ProcessCmdKey", Down, Key);
	}

	[Fact]
	public void FileShortcutsOpenTheirWindowsAndCtrlSSavesATabJustMadeByNew()
	{
		CSharpStudio Studio = Ide.Start();
		// m_ProjectDir is set to the working folder, so the file made by New is saved where the
		// last assertion reads New1.cs.
		typeof(CSharpStudio).GetField("m_ProjectDir", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Studio, Environment.CurrentDirectory);
		Ide.Seen.Clear();
		// Three replies are queued for the three windows the shortcuts open. The first window
		// shown must be a query, and the other two are cancelled.
		Ide.Answer("No", "Cancel", "Cancel");
		Assert.True(Press(Studio, Keys.Control | Keys.Shift | Keys.N));
		Assert.True(Press(Studio, Keys.Control | Keys.Shift | Keys.O));
		Assert.True(Press(Studio, Keys.Control | Keys.O));
		Assert.Equal(3, Ide.Seen.Count);
		Assert.StartsWith("Query", Ide.Seen[0]);

		// By the end, Ctrl+N must leave a tab that Ctrl+S saves as New1.cs in the project folder,
		// and the kind and name are given here before the shortcut runs.
		Ide.NewFile(Studio, 0, "New1");
		// The File menu opened over the Welcome tab leaves Save and Print off until a tab is selected.
		Click(Studio, "m_MFile_Popup");
		Assert.True(Press(Studio, Keys.Control | Keys.N));
		EditBox Box = (EditBox)Ide.Get<TeldaLix.UserControls.TabControl>(Studio, "m_CEditTabControl").SelectedTab.Controls[0];
		// Ctrl+S is sent to the edit box, not to the studio.
		Assert.True(Press(Box, Keys.Control | Keys.S));
		Assert.Equal(Box.Lines, File.ReadAllLines(Path.Combine(Environment.CurrentDirectory, "New1.cs")));
	}

	[Fact]
	public void FindSelectsEachMatchFromTheTopReplaceAsksAndAddToFindTakesTheSelectedLine()
	{
		CSharpStudio Studio = Ide.Start();
		EditBox Box = Open(Studio, "Find.cs", FileType.Source, "int a;", "int b; int c;");
		FindReplaceComboBox Find = Ide.Get<FindReplaceComboBox>(Studio, "m_CFindComboBox");
		// "int" occurs three times: at (0, 0), at (0, 1) and at (7, 1).
		Find.Text = "int";
		Ide.Seen.Clear();
		Ide.Answer("Yes", "No", "OK", "No", "OK");
		Click(Studio, "m_MEdit_FindSelected");
		Assert.Equal(new PointF(0, 1), Caret(Box));
		Click(Studio, "m_MEdit_FindSelected");
		Assert.Equal(new PointF(0, 0), Caret(Box));
		Find.Text = "zzz";
		Ide.Answer("OK");
		Click(Studio, "m_MEdit_FindSelected");
		// Six prompts are shown in all: the five answered above and an Information box for "zzz",
		// which has no match.
		Assert.Equal(6, Ide.Seen.Count);
		Assert.StartsWith("Information", Ide.Seen[5]);

		Find.Text = "int";
		Ide.Get<FindReplaceComboBox>(Studio, "m_CReplaceComboBox").Text = "long";
		Ide.Answer("No", "Yes", "Cancel", "OK");
		Click(Studio, "m_MEdit_ReplaceSelected");
		Assert.Equal(new[] { "int a;", "long b; int c;" }, Box.Lines);

		float Height = Ide.Get<SizeF>(Box, "m_CharacterSize").Height;
		Paint(Box);
		Ide.Call(Box, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 0, (int)(Height * 1.5), 0));
		Ide.Call(Box, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 250, (int)(Height * 1.5), 0));
		Ide.Call(Box, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 250, (int)(Height * 1.5), 0));
		Click(Studio, "m_MEdit_AddToFindSelected");
		Assert.Equal("long b; int c;", Find.Text);
		Assert.Contains("long b; int c;", Find.Items.Cast<object>());
		// Remove All asks first, and Yes empties the list.
		Ide.Answer("Yes");
		Click(Find, "m_MContextMenu_RemoveAllSelected");
		Assert.Empty(Find.Items);
	}

	[Fact]
	public void GotoLineMovesTheCaretAndTheDialogAnswersWrongEntries()
	{
		CSharpStudio Studio = Ide.Start();
		EditBox Box = Open(Studio, "Goto.cs", FileType.Source, "a", "b", "c", "d");
		// The Goto Line dialog is modal, so this 50 ms form timer fills it in while the handler
		// waits. It stops as soon as it finds the dialog, so the entry is made only once.
		System.Windows.Forms.Timer Fill = new System.Windows.Forms.Timer();
		Fill.Interval = 50;
		Fill.Tick += delegate
		{
			foreach (Form Shown in Application.OpenForms)
			{
				if (!(Shown is GotoLineDialog)) continue;
				Fill.Stop();
				Ide.Get<TextBox>(Shown, "m_CLineNumberTextBox").Text = "3";
				Ide.Get<Button>(Shown, "m_COKButton").PerformClick();
				return;
			}
		};
		Fill.Start();
		Click(Studio, "m_MEdit_GotoLineSelected");
		// Entering line "3" puts the caret on line index 2: lines are counted from 1 in the dialog
		// and from 0 in the box.
		Assert.Equal(2f, Caret(Box).Y);

		// A dialog built for a 4-line file refuses "5" (past the end), "0" and a non-number. Each
		// close attempt is cancelled, and each refusal shows one prompt, answered OK.
		GotoLineDialog Dialog = new GotoLineDialog(4);
		Ide.Seen.Clear();
		foreach (string Entry in new[] { "5", "0", "three" })
		{
			Ide.Get<TextBox>(Dialog, "m_CLineNumberTextBox").Text = Entry;
			Ide.Answer("OK");
			CancelEventArgs Closing = new CancelEventArgs();
			Ide.Call(Dialog, "OnClosing", Closing);
			Assert.True(Closing.Cancel);
		}
		Assert.Equal(3, Ide.Seen.Count);
		// With Cancel as the result, the entry is not checked: the close goes ahead and no fourth
		// prompt appears.
		Dialog.DialogResult = DialogResult.Cancel;
		CancelEventArgs Cancelled = new CancelEventArgs();
		Ide.Answer("OK");
		Ide.Call(Dialog, "OnClosing", Cancelled);
		Ide.Drain();
		Assert.False(Cancelled.Cancel);
		Assert.Equal(3, Ide.Seen.Count);
	}

	[Fact]
	public void HtmlMenuInsertsEachTagAtTheCaretOnAPageOnly()
	{
		CSharpStudio Studio = Ide.Start();
		Open(Studio, "Code.cs", FileType.Source, "x");
		// Opening the Html menu updates its items: they are disabled over a .cs tab and enabled
		// over an .aspx tab.
		Click(Studio, "m_MHtml_Popup");
		Assert.False(Ide.Get<ToolStripMenuItem>(Studio, "m_MBold").Enabled);
		EditBox Page = Open(Studio, "Page.aspx", FileType.AspNet, "ab");
		Click(Studio, "m_MHtml_Popup");
		Assert.True(Ide.Get<ToolStripMenuItem>(Studio, "m_MAlignRight").Enabled);
		int Items = 0;
		// Every private handler named m_MHtml_…Selected runs on a fresh "ab" with the caret
		// between the a and the b. Each must insert one whole <…> tag there and leave the caret
		// just after the tag's first '>'.
		foreach (MethodInfo Handler in typeof(CSharpStudio).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
		{
			if (!Handler.Name.StartsWith("m_MHtml_") || !Handler.Name.EndsWith("Selected")) continue;
			Page.Lines = new[] { "ab" };
			At(Page, 1, 0);
			Handler.Invoke(Studio, new object[] { null, EventArgs.Empty });
			// Dropping the first and last characters leaves only the inserted text. For
			// "a<b></b>b" that is "<b></b>", whose first '>' is at index 2, so the caret must be
			// at column 4.
			string Tag = Page.Lines[0].Substring(1, Page.Lines[0].Length - 2);
			Assert.Matches("^<.*>$", Tag);
			Assert.Equal(Tag.IndexOf('>') + 2f, Caret(Page).X);
			Items++;
		}
		// Exactly 13 handlers match the name pattern.
		Assert.Equal(13, Items);
	}

	[Fact]
	public void PrintLaysTheFileOutOnPdfPagesAndPageSetupKeepsTheMargins()
	{
		CSharpStudio Studio = Ide.Start();
		string[] Lines = new string[200];
		// Each of the 200 lines has a leading tab and an inner tab, so printing must expand tabs
		// and run onto more than one page.
		for (int i = 0; i < Lines.Length; i++) Lines[i] = "\tline " + i + "\tend";
		Open(Studio, "Print.cs", FileType.Source, Lines);
		Open(Studio, "Other.cs", FileType.Source, "x");
		// Index 1 is expected to be the Print.cs tab, so Print acts on that file rather than on
		// Other.cs, which Open left selected.
		Ide.Get<TeldaLix.UserControls.TabControl>(Studio, "m_CEditTabControl").SelectedIndex = 1;
		// The printed output is expected as a new PDF under HOME/PDF. The PDFs already there are
		// listed first, so only new ones are read.
		string Folder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
		List<string> Before = new List<string>(Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*.pdf") : new string[0]);
		Ide.Seen.Clear();
		Ide.Answer("OK");
		Click(Studio, "m_MFile_PrintSelected");
		Ide.Drain();
		Assert.Empty(Ide.Seen);
		string Text = "";
		for (int Wait = 0; Wait < 60 && !Text.Contains("line 199"); Wait++)
		{
			Thread.Sleep(500);
			if (!Directory.Exists(Folder)) continue;
			foreach (string Pdf in Directory.GetFiles(Folder, "*.pdf"))
			{
				if (Before.Contains(Pdf)) continue;
				Process Reader = Process.Start(new ProcessStartInfo("pdftotext", "\"" + Pdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
				Text = Reader.StandardOutput.ReadToEnd();
				Reader.WaitForExit();
			}
		}
		// Each page carries a "file - Page:n" header, and line numbers appear as "n:" up to 200.
		// Every source line is printed exactly once: splitting on "line " gives one more piece
		// than there are lines.
		Assert.Contains("Print.cs - Page:1", Text);
		Assert.Contains("Print.cs - Page:2", Text);
		Assert.Contains("200:", Text);
		Assert.Equal(Lines.Length, Text.Split(new[] { "line " }, StringSplitOptions.None).Length - 1);

		// Page Setup is opened twice and cancelled both times, and the document's left margin must
		// still be 100 afterwards.
		Ide.Answer("Cancel", "Cancel");
		Click(Studio, "m_MFile_PageSetupSelected");
		Click(Studio, "m_MFile_PageSetupSelected");
		Assert.Equal(2, Ide.Seen.Count);
		PrintDocument Document = Ide.Get<PrintDocument>(Ide.Get<TeldaLix.IO.Printer>(Studio, "m_Printer"), "m_Document");
		Assert.Equal(100, Document.DefaultPageSettings.Margins.Left);
	}

	[Fact]
	public void UndoKeepsLinesJoinedOrSplitAfterTyping()
	{
		CSharpStudio Studio = Ide.Start();
		EditBox Box = Open(Studio, "Undo.cs", FileType.Source, "one", "two");
		At(Box, 3, 0);
		Type(Box, "!");
		At(Box, 0, 1);
		Type(Box, "\b");
		Box.Undo();
		Assert.Equal(new[] { "one!two" }, Box.Lines);

		Box.Lines = new[] { "one", "two" };
		At(Box, 3, 1);
		Type(Box, "!");
		At(Box, 3, 0);
		Type(Box, "\r");
		Box.Undo();
		Assert.Equal(new[] { "one", "", "two!" }, Box.Lines);

		// typed on one line and undone from another: the typed line gets its text back
		Box.Lines = new[] { "one", "two" };
		At(Box, 3, 0);
		Type(Box, "!");
		At(Box, 1, 1);
		Box.Undo();
		Assert.Equal(new[] { "one", "two" }, Box.Lines);
	}

	[Fact]
	public void TabsExpandToTabStopsAndLinesKeepTheirIndentAndClicksStayInTheText()
	{
		// Tab stops fall every 4 columns. A leading tab becomes 4 spaces; "ab" then ends at column
		// 6, so the next tab adds 2; in "abcd\te" the tab at column 4 adds a full 4.
		Assert.Equal("    ab  c", StringGenericMethods.ReplaceTabsWithSpaces("\tab\tc", 4));
		Assert.Equal("abcd    e", StringGenericMethods.ReplaceTabsWithSpaces("abcd\te", 4));
		// The result for "\t\tx\t" from index 0 is 2, the number of tabs before the x; the tab
		// after it is not counted.
		Assert.Equal(2, StringGenericMethods.CharacterDifference("\t\tx\t", '\t', 0));

		CSharpStudio Studio = Ide.Start();
		EditBox Box = Open(Studio, "Tabs.cs", FileType.Source, "a", "\t\tb");
		Box.InsertLineAutoAdjust("c", 1);
		Assert.Equal(new[] { "a", "\t\tc", "\t\tb" }, Box.Lines);
		Paint(Box);
		float Height = Ide.Get<SizeF>(Box, "m_CharacterSize").Height;
		Ide.Call(Box, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, (int)(3 * Height), 0));
		Assert.Equal(2f, Caret(Box).Y);
	}
}
