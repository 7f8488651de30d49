using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using TeldaLix.Dialogs;
using TeldaLix.Forms;
using Xunit;

// The IDE keeps its files in the current folder, which the whole process shares.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the IDE behind Core.Main's checks, as the start does, in a new empty start folder,
/// reaches its private members, and answers the modal windows it opens.
/// </summary>
static class Ide
{
	private static Queue<string> m_Answers = new Queue<string>();
	private static Timer m_Timer;
	private static DateTime m_Waiting;

	public static string NewFolder()
	{
		string Folder = Path.Combine(Path.GetTempPath(), "ide" + Path.GetRandomFileName());
		Directory.CreateDirectory(Folder);
		return Folder;
	}

	public static CSharpStudio Start(string Folder = null)
	{
		Environment.CurrentDirectory = Folder ?? NewFolder();
		return new CSharpStudio();
	}

	public static object Call(object Target, string Method, params object[] Args)
	{
		return Target.GetType().GetMethod(Method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(Target, Args);
	}

	public static T Get<T>(object Target, string Field)
	{
		return (T)Target.GetType().GetField(Field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Target);
	}

	/// <summary>
	/// Clicks, on each modal window that opens from now on, the button with the next text.
	/// </summary>
	public static void Answer(params string[] Buttons)
	{
		foreach (string Button in Buttons) m_Answers.Enqueue(Button);
		m_Waiting = DateTime.Now;
		if (m_Timer == null)
		{
			m_Timer = new Timer();
			m_Timer.Interval = 50;
			m_Timer.Tick += delegate { ClickNext(); };
		}
		m_Timer.Start();
	}

	/// <summary>
	/// Drops the answers no window took: a spare "OK" answers a message that should not come, so
	/// that the test fails instead of waiting on it.
	/// </summary>
	public static void Drain()
	{
		m_Answers.Clear();
	}

	/// <summary>
	/// Fills the New File dialog, once it shows, with the kind (its row in the list) and the name,
	/// and clicks OK.
	/// </summary>
	public static void NewFile(CSharpStudio Studio, int Kind, string Name)
	{
		NewFileDialog Dialog = Get<NewFileDialog>(Studio, "m_FNewFileDialog");
		Timer Fill = new Timer();
		Fill.Interval = 50;
		Fill.Tick += delegate
		{
			if (!Dialog.Visible) return;
			Fill.Stop();
			Get<ListView>(Dialog, "m_CFileTypeListView").Items[Kind].Selected = true;
			Get<RichTextBox>(Dialog, "m_CNameRichTextBox").Text = Name;
			Get<Button>(Dialog, "m_COKButton").PerformClick();
		};
		Fill.Start();
	}

	/// <summary>
	/// The texts of the modal windows answered so far; a window whose button never comes is
	/// closed after ten seconds and noted as unanswered, so that no test waits for ever.
	/// </summary>
	public static List<string> Seen = new List<string>();

	private static void ClickNext()
	{
		if (m_Answers.Count == 0) { m_Timer.Stop(); return; }
		foreach (Form Open in Application.OpenForms)
		{
			if (!Open.Modal) continue;
			Button Found = FindButton(Open, m_Answers.Peek());
			if (Found == null && DateTime.Now - m_Waiting < TimeSpan.FromSeconds(10)) continue;
			m_Answers.Dequeue();
			m_Waiting = DateTime.Now;
			Seen.Add(Found == null ? "unanswered " + Open.Text : Open.Text + ": " + TextOf(Open));
			// Clicked after the tick: Mono ticks no timer again while a tick handler runs, and the
			// click may open the next modal window.
			if (Found != null) Found.BeginInvoke(new MethodInvoker(Found.PerformClick)); else Open.Close();
			return;
		}
	}

	private static Button FindButton(Control Parent, string Text)
	{
		foreach (Control Child in Parent.Controls)
		{
			if (Child is Button && Child.Text.Replace("&", "") == Text) return (Button)Child;
			Button Inner = FindButton(Child, Text);
			if (Inner != null) return Inner;
		}
		return null;
	}

	private static string TextOf(Control Parent)
	{
		string Text = "";
		foreach (Control Child in Parent.Controls) Text += Child.Text + " " + TextOf(Child);
		return Text;
	}
}
