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

	[Fact]
	public void NoArgumentAsksThenCopiesItselfToSystemRootAndStartsTheCopyWithTheInstallFolder()
	{
		string Work = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		string Install = Path.Combine(Work, "inst"), SystemRoot = Path.Combine(Work, "sys");
		Directory.CreateDirectory(Install);
		Directory.CreateDirectory(SystemRoot);
		// the program copied: a script that records the argument it is started with
		string Program = Path.Combine(Install, "Uninstall.exe"), Started = Path.Combine(Work, "started.txt");
		File.WriteAllText(Program, "#!/bin/sh\necho \"$1\" > " + Started + "\n");
		Process.Start("chmod", "+x " + Program).WaitForExit();
		string OldDirectory = Environment.CurrentDirectory;
		Environment.CurrentDirectory = Install;
		Environment.SetEnvironmentVariable("SystemRoot", SystemRoot);
		try
		{
			Assert.Equal(new[] { "Query" }, RunMain(new string[0], "No"));
			Assert.Empty(Directory.GetFiles(SystemRoot));

			Assert.Equal(new[] { "Query" }, RunMain(new string[0], "Yes"));
			Assert.True(File.Exists(Path.Combine(SystemRoot, "Uninxy123.exe")));
			for(int i = 0; i < 50 && !File.Exists(Started); i ++) Thread.Sleep(100);
			Assert.Equal(Install, File.ReadAllText(Started).Trim());
		}
		finally
		{
			Environment.CurrentDirectory = OldDirectory;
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
			Dialog.ProgressValue.Maximum = Count;
			// it always ends by throwing, also when everything went well
			Assert.Equal("Finished", Assert.Throws<Exception>(() => FileIO.DeleteAllFiles(Root, Dialog.FileInfo, Dialog.ProgressValue)).Message);
			Assert.Equal(Count, Dialog.ProgressValue.Value);
			Assert.Equal(Path.Combine(Root, "root.txt"), Dialog.FileInfo.Text);
			Assert.Empty(Directory.GetFiles(Root, "*", SearchOption.AllDirectories));
		}
		finally
		{
			Dialog.KillForm();
			Directory.Delete(Root, true);
		}
		Assert.True(Dialog.IsDisposed);
	}
}
