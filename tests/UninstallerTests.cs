using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using IXREMEX.FileInputOutput;
using IXREMEX.Uninstall;

public class UninstallerTests
{
	// root.txt, a/a.txt, a/b/b1.txt, a/b/b2.txt, a/b/d/d.txt, c/c.txt: 4 folders and 6 files
	private static string MakeTree()
	{
		string Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Directory.CreateDirectory(Path.Combine(Root, "a", "b", "d"));
		Directory.CreateDirectory(Path.Combine(Root, "c"));
		foreach(string Name in new string[] { "root.txt", "a/a.txt", "a/b/b1.txt", "a/b/b2.txt", "a/b/d/d.txt", "c/c.txt" })
		{
			File.WriteAllText(Path.Combine(Root, Name), "x");
		}
		return Root;
	}

	// chattr Flag ("+i" or "-i") on Folder: while it is immutable nothing in it can be deleted, also by root
	private static void Chattr(string Flag, string Folder)
	{
		Process.Start(new ProcessStartInfo("chattr", Flag + " \"" + Folder + "\"") { UseShellExecute = false }).WaitForExit();
	}

	// Runs Uninstall.exe's Main on this thread; while it shows a MessageBox, a timer notes the
	// captions of the modal windows open (other tests may leave windows) and clicks the box's button named Answer (or closes it).
	private static List<string> RunMain(string[] Args, string Answer)
	{
		List<string> Captions = new List<string>();
		System.Windows.Forms.Timer Closer = new System.Windows.Forms.Timer();
		Closer.Interval = 200;
		Closer.Tick += delegate
		{
			foreach(Form Box in new List<Form>(Application.OpenForms.OfType<Form>()))
			{
				if(Box.Visible && Box.Modal)
				{
					Captions.Add(Box.Text);
					Button Pick = Box.Controls.OfType<Button>().FirstOrDefault(Item => Item.Text == Answer);
					if(Pick != null) Pick.PerformClick(); else if(!(Box is UninstallDialog)) Box.Close();
				}
			}
		};
		Closer.Start();
		typeof(FileIO).Assembly.EntryPoint.Invoke(null, new object[] { Args });
		Closer.Dispose();
		return Captions;
	}

	// Presses Return, the first button, on the box named Caption that another process shows,
	// until the box is gone; false if it never showed within 30 s.
	private static bool Press(string Caption)
	{
		bool Shown = false;
		for(int i = 0; i < 300; i ++)
		{
			Process Tool = Process.Start(new ProcessStartInfo("xdotool", "search --onlyvisible --name ^" + Caption + "$ key --window %1 Return") { UseShellExecute = false });
			Tool.WaitForExit();
			if(Tool.ExitCode != 0 && Shown) return true;
			Shown |= Tool.ExitCode == 0;
			Thread.Sleep(100);
		}
		return false;
	}

	[Fact]
	public void NoArgumentAsksThenCopiesItselfToSystemRootAndStartsTheCopyWithItsOwnFolder()
	{
		Assert.Equal(new[] { "Query" }, RunMain(new string[0], "No"));

		// Uninstall.exe in an install folder, started from the folder above it
		string Work = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		string Install = Path.Combine(Work, "inst"), SystemRoot = Path.Combine(Work, "sys"), Kept = Path.Combine(Work, "kept.txt");
		Directory.CreateDirectory(Install);
		Directory.CreateDirectory(SystemRoot);
		File.WriteAllText(Kept, "x");
		foreach(string Built in Directory.GetFiles(Path.GetDirectoryName(typeof(FileIO).Assembly.Location), "Uninstall.exe*"))
		{
			File.Copy(Built, Path.Combine(Install, Path.GetFileName(Built)));
		}
		ProcessStartInfo Start = new ProcessStartInfo("mono", '"' + Path.Combine(Install, "Uninstall.exe") + '"') { UseShellExecute = false, WorkingDirectory = Work };
		Start.EnvironmentVariables["SystemRoot"] = SystemRoot;
		Process Uninstaller = Process.Start(Start);
		try
		{
			Assert.True(Press("Query"));
			Assert.True(Press("Information"));
			Assert.True(File.Exists(Path.Combine(SystemRoot, "Uninxy123.exe")));
			Assert.False(Directory.Exists(Install));
			Assert.True(File.Exists(Kept));
		}
		finally
		{
			if(!Uninstaller.HasExited) Uninstaller.Kill();
			Directory.Delete(Work, true);
		}
	}

	[Fact]
	public void WithTheFolderRemovesItClosesTheProgressWindowAndTellsTheUser()
	{
		string Root = MakeTree();

		// the progress window ("C#Studio") is closed before the message shows
		Assert.Equal(new[] { "Information" }, RunMain(new[] { Root }, "OK"));
		Assert.False(Directory.Exists(Root));

		// a file that can't be deleted is reported, not passed over as removed
		Root = MakeTree();
		Chattr("+i", Path.Combine(Root, "c"));
		try
		{
			Assert.Equal(new[] { "Error" }, RunMain(new[] { Root }, "OK"));
			Assert.True(File.Exists(Path.Combine(Root, "c", "c.txt")));
		}
		finally
		{
			Chattr("-i", Path.Combine(Root, "c"));
			Directory.Delete(Root, true);
		}
	}

	[Fact]
	public void GetNumberOfFilesCountsFoldersAndFilesAndDeleteAllFilesStepsTheBarToIt()
	{
		string Root = MakeTree();
		int Count = FileIO.GetNumberOfFiles(Root);
		Assert.Equal(10, Count);

		// as Uninstall.exe's Main does: the progress window on its own thread, the work on this one
		UninstallDialog Dialog = new UninstallDialog();
		new Thread(Dialog.StartForm).Start();
		while(!Dialog.IsHandleCreated) Thread.Sleep(10);
		try
		{
			// Main sets the title from this thread; the label is changed on the dialog's thread
			Control.CheckForIllegalCrossThreadCalls = true;
			try
			{
				Dialog.Title = "Removing C#Studio";
			}
			finally
			{
				Control.CheckForIllegalCrossThreadCalls = false;
			}
			Assert.Equal("Removing C#Studio", Dialog.Controls.Find("m_lblTitle", true)[0].Text);
			Dialog.ProgressValue.Maximum = Count;
			// it always ends by throwing, also when everything went well
			Assert.Equal("Finished", Assert.Throws<Exception>(() => FileIO.DeleteAllFiles(Root, Dialog.FileInfo, Dialog.ProgressValue)).Message);
			Assert.Equal(Count, Dialog.ProgressValue.Value);
			Assert.Equal(Path.Combine(Root, "root.txt"), Dialog.FileInfo.Text);
			Assert.Empty(Directory.GetFiles(Root, "*", SearchOption.AllDirectories));

			// a file that can't be deleted ends the walk with its own error, not "Finished"
			File.WriteAllText(Path.Combine(Root, "c", "c.txt"), "x");
			Chattr("+i", Path.Combine(Root, "c"));
			Dialog.ProgressValue.Value = 0;
			Assert.IsType<UnauthorizedAccessException>(Record.Exception(() => FileIO.DeleteAllFiles(Root, Dialog.FileInfo, Dialog.ProgressValue)));
		}
		finally
		{
			Chattr("-i", Path.Combine(Root, "c"));
			Dialog.KillForm();
			Directory.Delete(Root, true);
		}
		Assert.True(Dialog.IsDisposed);
	}
}
