using System.IO;
using System.Windows.Forms;
using TeldaLix.Forms;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartShowsItsDialogsThenTheMainWindowAndClosingKeepsThePreferences()
	{
		string Folder = Ide.NewFolder();
		CSharpStudio Studio = Ide.Start(Folder);
		Ide.Seen.Clear();
		Ide.Answer("OK", "Leave till next time", "Close");
		Studio.Show();
		Application.DoEvents();
		Assert.Equal(3, Ide.Seen.Count);
		Assert.Contains("Start Code Completion", Ide.Seen[1]);
		Assert.Contains("Next Tip", Ide.Seen[2]);
		Assert.Equal(7, Studio.MainMenuStrip.Items.Count);
		Studio.Close();
		Assert.True(File.Exists(Path.Combine(Folder, "Config.cfg")));
		Assert.True(File.Exists(Path.Combine(Folder, "ProjectList.txt")));
	}
}
