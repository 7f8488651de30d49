/*
 * Drives the IDE's docking manager through its private handlers to check that the four tool panels
 * close, reopen, unpin, slide out, float, dock again and come back across restarts. Each test
 * starts a shown IDE with Shown, which queues the answers for the modal windows of the start, then
 * reaches the manager's panel list by reflection; a title missing from that list means the panel
 * is closed, floating or unpinned. State turns the layout into text for comparison. End closes the
 * IDE and disposes the floating windows, so the next test starts with none open.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using TeldaLix.Forms;
using TeldaLix.IO;
using TeldaLix.Managers;
using TeldaLix.UserControls;
using Xunit;

public class DockingTests
{
	static CSharpStudio Shown(string Folder, params string[] Answers)
	{
		// The answers are queued before the constructor runs, because the windows they answer may
		// open while the IDE starts; a null folder starts the IDE in a new temp folder.
		Ide.Answer(Answers);
		CSharpStudio Studio = Ide.Start(Folder);
		Studio.Show();
		Application.DoEvents();
		return Studio;
	}

	static DockableFormsManager Mng(CSharpStudio Studio) { return Ide.Get<DockableFormsManager>(Studio, "m_DockMng"); }

	static ArrayList Entries(DockableFormsManager Mng) { return Ide.Get<ArrayList>(Mng, "m_DockableControls"); }

	static DockableControl Dock(DockableFormsManager Mng, string Title)
	{
		// Returns the first docked panel with that title, or null when no entry has it, which is
		// how the tests see that a panel has left the docked set.
		foreach (DockableEntry Entry in Entries(Mng)) if (Entry.Control.Title == Title) return Entry.Control;
		return null;
	}

	/// <summary>Clicks a handler of the titled panel's title bar (UserRequestedClose, PinStatusChanged).</summary>
	static void Click(DockableFormsManager Mng, string Title, string Handler)
	{
		DockableControl Panel = Dock(Mng, Title);
		Ide.Call(Panel, Handler, Panel, EventArgs.Empty);
	}

	static void Wait(Func<bool> Done)
	{
		// Pumps messages for up to five seconds so that timer-driven sliding can run, then
		// asserts, so a condition that is never met fails instead of hanging.
		for (DateTime End = DateTime.Now.AddSeconds(5); !Done() && DateTime.Now < End; ) Application.DoEvents();
		Assert.True(Done());
	}

	static MouseEventArgs Left(int X) { return new MouseEventArgs(MouseButtons.Left, 1, X, 0, 0); }

	static string State(DockableFormsManager Mng)
	{
		// Pending messages are handled first so that the saved layout takes in changes still
		// queued.
		Application.DoEvents();
		string Path = System.IO.Path.GetTempFileName();
		FileIO State = new FileIO(Path, TeldaLix.Enumerations.Access.CreateUnicodeWrite);
		Assert.True(Mng.SaveState(State));
		State.CloseAll();
		return File.ReadAllText(Path);
	}

	static void End(CSharpStudio Studio)
	{
		Studio.Close();
		// Walks backwards because disposing a form removes it from OpenForms, which would shift
		// the indexes of a forward walk.
		for (int i = Application.OpenForms.Count - 1; i >= 0; i--) if (Application.OpenForms[i] is FloatingDock) Application.OpenForms[i].Dispose();
	}

	[Fact]
	public void EachPanelClosesFromItsTitleBarAndComesBackFromTheViewMenu()
	{
		CSharpStudio Studio = Shown(null, "OK", "Leave till next time", "Close");
		DockableFormsManager M = Mng(Studio);
		string[] Titles = { "Project Explorer", "ToolBox", "Properties", "Compiler Output" };
		string[] Items = { "ProjectExplorer", "ToolBox", "Properties", "CompilerOutput" };
		for (int i = 0; i < 4; i++)
		{
			DockableControl Panel = Dock(M, Titles[i]);
			Control Content = Panel.AddedControl;
			ToolStripMenuItem Item = Ide.Get<ToolStripMenuItem>(Studio, "m_M" + Items[i]);
			// Closing from the title bar removes the panel from the docked list, detaches its
			// content and enables the View menu item that brings it back; choosing that item
			// disables it again until the floating window closes.
			Click(M, Titles[i], "UserRequestedClose");
			Assert.Null(Dock(M, Titles[i]));
			Assert.Null(Content.Parent);
			Assert.True(Item.Enabled);
			Ide.Call(Studio, "m_MView_" + Items[i] + "Selected", null, EventArgs.Empty);
			Assert.False(Item.Enabled);
			Assert.DoesNotContain(Titles[i], M.ClosedControls);
			// Shown again in a window of its own; its close box (WM_CLOSE under Mono) closes it again.
			Form Floating = Assert.IsType<FloatingDock>(Content.Parent.Parent);
			Floating.Close();
			Assert.Contains(Titles[i], M.ClosedControls);
			Assert.True(Item.Enabled);
		}
		End(Studio);
	}

	[Fact]
	public void UnpinnedPanelLeavesItsTitleInTheStripSlidesOutKeepsItsSizeAndPinsBack()
	{
		CSharpStudio Studio = Shown(null, "OK", "Leave till next time", "Close");
		DockableFormsManager M = Mng(Studio);
		DockableControl Explorer = Dock(M, "Project Explorer");
		Control Tree = Explorer.AddedControl;
		Click(M, "Project Explorer", "PinStatusChanged");
		Assert.Null(Dock(M, "Project Explorer"));
		UnpinnedDockIndicator Strip = Ide.Get<UnpinnedDockIndicator>(M, "m_LeftUnpinnedDockIndicator");
		DerivedLabel Title = (DerivedLabel)Strip.Controls[0];
		Assert.Equal("Project Explorer", Title.Text);
		// The title reads top to bottom: its ink is long and narrow.
		Rectangle Ink = Rectangle.Empty;
		using (Bitmap Drawn = new Bitmap(Title.Width, Title.Height))
		{
			Title.DrawToBitmap(Drawn, new Rectangle(Point.Empty, Title.Size));
			// Scans inside a two-pixel margin for dark pixels (brightness under 0.4) and grows one
			// bounding box around them; text drawn vertically gives a box taller than 50 and
			// narrower than 14 pixels.
			for (int x = 2; x < Drawn.Width - 2; x++)
				for (int y = 2; y < Drawn.Height - 2; y++)
					if (Drawn.GetPixel(x, y).GetBrightness() < 0.4) Ink = Ink.IsEmpty ? new Rectangle(x, y, 1, 1) : Rectangle.Union(Ink, new Rectangle(x, y, 1, 1));
		}
		Assert.True(Ink.Height > 50 && Ink.Width < 14, Ink.ToString());

		DockableControl Sliding = Ide.Get<DockableControl>(M, "m_UnpinnedDock");
		IntPtr Handle = Sliding.Handle;
		Ide.Call(Strip, "HighlightDockName", Title, EventArgs.Empty);
		// A left edge equal to the strip's width means the panel has slid fully out and sits
		// against the strip.
		Wait(() => Sliding.Left == Strip.Width);
		Assert.Same(Tree, Sliding.AddedControl);
		// Its window is not made anew (Mono would stack a new one over the strip).
		Assert.Equal(Handle, Sliding.Handle);
		Panel Size = Ide.Get<Panel>(Sliding, "m_pnlSize");
		int Width = Sliding.Width;
		// A drag on the size panel from x 0 to x 40 widens the sliding panel by 40 pixels, so 200
		// becomes 240, and that width must hold after it slides in and out again.
		Ide.Call(Sliding, "m_pnlSize_MouseDown", Size, Left(0));
		Ide.Call(Sliding, "m_pnlSize_MouseUp", Size, Left(40));
		Assert.Equal(Width + 40, Sliding.Width);

		Ide.Call(Strip, "UnHighlightDockName", Title, EventArgs.Empty);
		// The cursor is parked near the bottom right of the IDE, away from the strip and the
		// panel, so the unhighlighted panel slides back until its right edge is behind the strip.
		Cursor.Position = Studio.PointToScreen(new Point(Studio.ClientSize.Width - 5, Studio.ClientSize.Height - 30));
		Wait(() => Sliding.Right < Strip.Width);
		Ide.Call(Strip, "HighlightDockName", Title, EventArgs.Empty);
		Wait(() => Sliding.Left == Strip.Width);
		Assert.Equal(Width + 40, Sliding.Width);

		// Pinning back removes the strip from the manager and from the form, and docks the same
		// tree again in the first panel of a split.
		Ide.Call(Sliding, "PinStatusChanged", Sliding, EventArgs.Empty);
		Assert.Null(Ide.Get<UnpinnedDockIndicator>(M, "m_LeftUnpinnedDockIndicator"));
		Assert.False(Studio.Controls.Contains(Strip));
		Explorer = Dock(M, "Project Explorer");
		Assert.Same(Tree, Explorer.AddedControl);
		Assert.Same(((SplitContainer)Explorer.Parent.Parent).Panel1, Explorer.Parent);
		End(Studio);
	}

	[Fact]
	public void DraggedTitleFloatsThePanelAndDraggingItBackDocksItWhereItIsDropped()
	{
		CSharpStudio Studio = Shown(null, "OK", "Leave till next time", "Close");
		DockableFormsManager M = Mng(Studio);
		DockableControl Output = Dock(M, "Compiler Output");
		DockableControl Editor = Dock(M, "EditTabControl");
		// The cursor sits over the middle of the editor while the title is dragged from x 5 to x
		// 9; releasing there leaves the panel in a visible floating window.
		Cursor.Position = Editor.PointToScreen(new Point(Editor.Width / 2, Editor.Height / 2));
		Ide.Call(Output, "RequestDockChange", Output, Left(5));
		Ide.Call(Output, "UserDraggingControl", Output, Left(9));
		Ide.Call(Output, "UserFinishedDragging", Output, Left(9));
		FloatingDock Floating = Assert.IsType<FloatingDock>(Output.Parent);
		Assert.True(Floating.Visible);

		// Dropped on the bottom edge of the main area: docked below it.
		Control Main = (Control)Ide.Call(M, "RetrieveMainControl");
		// A point two pixels above the main control's bottom counts as its bottom edge, so the
		// drop splits horizontally, with the main control in Panel1 and the output in Panel2, and
		// hides the floating window.
		Cursor.Position = Main.PointToScreen(new Point(Main.Width / 2, Main.Height - 2));
		Ide.Call(Floating, "OnMouseMove", Left(1));
		Ide.Call(Floating, "OnMouseUp", Left(1));
		SplitContainer Split = Assert.IsType<SplitContainer>(Output.Parent.Parent);
		Assert.Same(Split.Panel2, Output.Parent);
		Assert.Equal(Orientation.Horizontal, Split.Orientation);
		Assert.Same(Main, Split.Panel1.Controls[0]);
		Assert.False(Floating.Visible);
		End(Studio);
	}

	[Fact]
	public void RestoreLayoutGivesTheDefaultFromUnpinnedFloatingAndClosedPanels()
	{
		CSharpStudio Studio = Shown(null, "OK", "Leave till next time", "Close");
		DockableFormsManager M = Mng(Studio);
		// The default layout is taken before two panels are unpinned, two closed and one reopened
		// as a floating window, all of which Restore Layout must undo.
		string Default = State(M);
		Click(M, "Project Explorer", "PinStatusChanged");
		Click(M, "Properties", "PinStatusChanged");
		Click(M, "ToolBox", "UserRequestedClose");
		Click(M, "Compiler Output", "UserRequestedClose");
		Ide.Call(Studio, "m_MView_CompilerOutputSelected", null, EventArgs.Empty);
		Ide.Call(Studio, "m_MView_RestoreLayoutSelected", null, EventArgs.Empty);
		Assert.Empty(M.ClosedControls);
		Assert.Null(Ide.Get<UnpinnedDockIndicator>(M, "m_LeftUnpinnedDockIndicator"));
		Assert.Null(Ide.Get<UnpinnedDockIndicator>(M, "m_RightUnpinnedDockIndicator"));
		foreach (Form Open in Application.OpenForms) Assert.False(Open is FloatingDock);
		string Restored = State(M);
		// Digits after "ID-" or ": " are dropped before comparing, so ids and sizes may differ
		// while the layout's shape must match; "Width : 150" becomes "Width : ".
		Func<string, string> Shape = Text => System.Text.RegularExpressions.Regex.Replace(Text, @"(ID-|: )\d+", "$1");
		Assert.Equal(Shape(Default), Shape(Restored));
		End(Studio);
	}

	[Fact]
	public void LayoutAtClosingComesBackAtTheNextStartAndABadStateFallsBackToTheDefault()
	{
		string Folder = Ide.NewFolder();
		CSharpStudio Studio = Shown(Folder, "OK", "Leave till next time", "Close");
		DockableFormsManager M = Mng(Studio);
		Click(M, "Project Explorer", "PinStatusChanged");
		Click(M, "Properties", "PinStatusChanged");
		// The first unpinned panel is widened to 150 so that a size set while unpinned is part of
		// the saved state.
		UnpinnedDockIndicator Strip = Ide.Get<UnpinnedDockIndicator>(M, "m_LeftUnpinnedDockIndicator");
		((DockableControl)Strip.DockControls[0]).Width = 150;
		Click(M, "ToolBox", "UserRequestedClose");
		Click(M, "Compiler Output", "UserRequestedClose");
		Ide.Call(Studio, "m_MView_CompilerOutputSelected", null, EventArgs.Empty);
		string Saved = State(M);
		End(Studio);

		// The second start in the same folder must rebuild the layout it had at closing: the same
		// saved text, the closed ToolBox still offered by the menu and the output panel still
		// floating.
		Studio = Shown(Folder, "Leave till next time", "Close");
		M = Mng(Studio);
		Assert.Equal(Saved, State(M));
		Assert.True(Ide.Get<ToolStripMenuItem>(Studio, "m_MToolBox").Enabled);
		Assert.IsType<FloatingDock>(Dock(M, "Compiler Output").Parent);
		End(Studio);

		string Config = Path.Combine(Folder, "Config.cfg");
		// An x before every Width value makes the saved configuration unreadable; the file is
		// written back as Unicode text.
		File.WriteAllText(Config, File.ReadAllText(Config).Replace("Width : ", "Width : x"), Encoding.Unicode);
		Ide.Seen.Clear();
		Studio = Shown(Folder, "OK", "Leave till next time", "Close");
		// Seen was cleared just before, so its first entry is the message shown by this start,
		// which must report an error.
		Assert.StartsWith("Error", Ide.Seen[0]);
		M = Mng(Studio);
		// After the bad state the manager falls back to the default: five panels, four split
		// containers, nothing closed and the ToolBox docked.
		Assert.Equal(5, Entries(M).Count);
		Assert.Equal(4, Ide.Get<ArrayList>(M, "m_SplitContainers").Count);
		Assert.Empty(M.ClosedControls);
		Assert.NotNull(Dock(M, "ToolBox").AddedControl);
		End(Studio);
	}
}
