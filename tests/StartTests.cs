/*
 * These tests start the IDE in a fresh folder, queue button answers with the Ide helper, show the
 * main window, and pump messages. They then check which dialogs appeared and in what order, and
 * how editor settings behave. Preferences changed in one session must survive Close and come back
 * on the next start. A malformed Config.cfg must produce an error and the default settings.
 */
using System;
using System.IO;
using System.Windows.Forms;
using TeldaLix.Dialogs;
using TeldaLix.Forms;
using TeldaLix.UserControls;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartShowsItsDialogsThenTheMainWindowAndClosingKeepsThePreferences()
	{
		string Folder = Ide.NewFolder();
		CSharpStudio Studio = Ide.Start(Folder);
		Ide.Seen.Clear();
		// One answer for each of the three dialogs the first start is expected to show.
		Ide.Answer("OK", "Leave till next time", "Close");
		Studio.Show();
		// Pumps pending messages so the dialogs opened on showing have run before Seen is counted.
		Application.DoEvents();
		Assert.Equal(3, Ide.Seen.Count);
		Assert.Contains("Start Code Completion", Ide.Seen[1]);
		Assert.Contains("Next Tip", Ide.Seen[2]);
		Assert.Equal(7, Studio.MainMenuStrip.Items.Count);

		EditBox Editor = Ide.Get<EditBox>(Studio, "m_CEditBox");
		Editor.TabSize = 5;
		Editor.SyntaxHighlight = false;
		Ide.Get<PreferenceDialog>(Studio, "m_FPreferenceDialog").TipsOfTheDay = false;
		Studio.Close();
		Assert.True(File.Exists(Path.Combine(Folder, "ProjectList.txt")));

		// the next start reads them back and takes no first-run path
		Studio = Ide.Start(Folder);
		Editor = Ide.Get<EditBox>(Studio, "m_CEditBox");
		Assert.Equal(5, Editor.TabSize);
		Assert.False(Editor.SyntaxHighlight);
		Ide.Seen.Clear();
		Ide.Answer("Leave till next time");
		Studio.Show();
		Application.DoEvents();
		// On the second start only one dialog is expected, because tips were switched off before
		// closing.
		Assert.Single(Ide.Seen);
		Studio.Close();
	}

	[Fact]
	public void ABadValueInConfigGivesTheErrorAndTheDefaults()
	{
		string Folder = Ide.NewFolder();
		// The fourth line is not a number, so loading fails. The test expects the earlier lines to
		// be reset to the defaults as well.
		File.WriteAllText(Path.Combine(Folder, "Config.cfg"), "3\nFalse\nTrue\nfour\n");
		Ide.Seen.Clear();
		Ide.Answer("OK");
		CSharpStudio Studio = Ide.Start(Folder);
		Assert.StartsWith("Error", Ide.Seen[0]);
		// the editor's values read before the bad line go back to the defaults
		Assert.True(Ide.Get<EditBox>(Studio, "m_CEditBox").SyntaxHighlight);
		Assert.Equal(2, Ide.Get<EditBox>(Studio, "m_CEditBox").TabSize);
		Studio.Dispose();
	}

	[Fact]
	public void AboutAndTipsOfTheDay()
	{
		CSharpStudio Studio = Ide.Start();
		Ide.Seen.Clear();
		Ide.Answer("OK");
		Ide.Call(Studio, "m_MHelp_AboutSelected", null, EventArgs.Empty);
		Assert.Contains("Version", Ide.Seen[0]);

		// tips step both ways and wrap at either end
		TipsDialog Tips = new TipsDialog();
		Label Tip = Ide.Get<Label>(Tips, "m_CTipsLabel");
		string First = Tip.Text;
		// Going back from the first tip must wrap to a different tip, the last one.
		Ide.Call(Tips, "m_CPreviousTipButton_Clicked", null, EventArgs.Empty);
		string Last = Tip.Text;
		Assert.NotEqual(First, Last);
		Ide.Call(Tips, "m_CNextTipButton_Clicked", null, EventArgs.Empty);
		Assert.Equal(First, Tip.Text);
		Ide.Call(Tips, "m_CNextTipButton_Clicked", null, EventArgs.Empty);
		Assert.Equal(1, Tips.TipNumber);
		Studio.Dispose();
	}
}
