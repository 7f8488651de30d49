/*
 * Manages the dockable panels of a main form. Each panel sits in one of four places: directly on
 * the form, inside a tree of SplitContainers, in a floating window, or in a left or right strip of
 * tabs from which it slides out over the form as a shared overlay control. Panels register through
 * AddDockControl, which wires their drag, close, resize and pin events to this manager. While a
 * panel is dragged, DrawDockFrame draws reversible frames, and on release UserStoppedDragging
 * moves the panel beside another panel, to an edge of the main control, or into a floating window.
 * Two timers run the overlay: a fast one moves it a fixed step per tick, and a slower one counts
 * ticks with the cursor outside and then retracts it. SaveState writes the layout as labelled text
 * lines; RestoreState reads them back and LinkAllSplitAndDockableControls rebuilds the tree, after
 * which InitializeVisualState applies the saved splitter distances.
 */
namespace TeldaLix.Managers 
{
	using System;
	using System.Runtime.InteropServices;
	using System.Drawing;
	using System.Collections;
	using System.Collections.Specialized;
	using System.Windows.Forms;
	using TeldaLix.UserControls;
	using TeldaLix.Forms;
	using TeldaLix.IO;
	using TeldaLix.Enumerations;

	/// <summary>
	/// Every handler shares the two lists, the cached screen rectangles and the sliding flags, so
	/// UpdateAllDockEntries has to run after any layout change for hit tests to use current
	/// coordinates. Panels placed in an unpinned strip are removed from m_DockableControls and are
	/// reached only through that strip's DockControls.
	/// </summary>
	public class DockableFormsManager
	{
		//Define constant used for the padding between right
		//dock area and the main control.
		private const int UNPINNED_RIGHT_PADDING = 5;

		//These are general member variables to the dockable
		//form manager class
		private ArrayList m_DockableControls = new ArrayList();
		/// <summary>
		/// Holds each SplitContainer the manager has created or restored. SaveState writes them by
		/// name and the restore code re-parents them by those names, and any lookup by name takes
		/// the first match in list order.
		/// </summary>
		private ArrayList m_SplitContainers = new ArrayList();
		
		/// <summary>
		/// Titles of closed panels, in the order they were closed. Add does not check for
		/// duplicates, and CreateNewFloatingDock removes one occurrence when a panel is reopened.
		/// </summary>
		private StringCollection m_ClosedDockControls = new StringCollection();
		private MenuStrip m_MenuStrip = null;
		private ToolBar m_ToolBar = null;
		private StatusBar m_StatusBar = null;
		/// <summary>
		/// Captured once, when StatusBar is assigned. It is subtracted from the strip and overlay
		/// heights on every relayout, so later changes to the status bar height are not seen.
		/// </summary>
		private int m_StatusBarHeight;
		private Point m_LastScreenCoords = new Point(0,0);
		/// <summary>
		/// Screen position of the top-left corner of the drag frame. It starts at the dragged
		/// control's origin and moves by the mouse delta on each drag event.
		/// </summary>
		private Point m_ScreenCoords = new Point(0,0);
		/// <summary>
		/// Last mouse position reported by the dragged control, in that control's own coordinates,
		/// used to compute the delta for the next move.
		/// </summary>
		private Point m_LastMouseCoords = new Point(0,0);
		/// <summary>
		/// While true, CloseSlidingDockControl treats the cursor as inside the overlay, so the
		/// overlay does not retract while the user is resizing it.
		/// </summary>
		private bool m_UserSizingUnpinned = false;

		/// <summary>
		/// Set only after RestoreState has parsed every section. InitializeVisualState applies the
		/// saved splitter distances only when it is true.
		/// </summary>
		private bool m_SuccessfulRestorationOfState = false;
		/// <summary>
		/// Makes UpdateDockEntry ignore SizeChanged events while SetCorrectSplitterDist is moving
		/// splitters.
		/// </summary>
		private bool m_RestoringState = false;
		/// <summary>
		/// Returns a new array on each call, so callers cannot change the manager's own collection
		/// through it.
		/// </summary>
		public string[] ClosedControls
		{
			get
			{
				string[] Temp = new string[m_ClosedDockControls.Count];
				m_ClosedDockControls.CopyTo(Temp, 0);
				return Temp;
			}
		}
		/// <summary>
		/// Used to compute the top offset for the strips and overlay, and kept highest in the
		/// form's z-order so that it docks outermost.
		/// </summary>
		public MenuStrip MenuStrip 
		{
			get { return m_MenuStrip; }
			set { m_MenuStrip = value; }
		}
		public ToolBar ToolBar 
		{
			get { return m_ToolBar; }
			set { m_ToolBar = value; }
		}
		/// <summary>
		/// The setter reads value.Height at once, so assigning null throws.
		/// </summary>
		public StatusBar StatusBar 
		{
			get { return m_StatusBar; }
			set 
			{
				m_StatusBar = value;
				m_StatusBarHeight = m_StatusBar.Height;
			}
		}
		/// <summary>
		/// Number of pixels the overlay moves on each tick of the 5 ms slide timer. At the default
		/// of 3, a 300-pixel panel takes 100 ticks to open fully.
		/// </summary>
		public int SlidingSpeed
		{
			get { return m_SlidingSpeed; }
			set { m_SlidingSpeed = value; }
		}
		/// <summary>
		/// Assign this before calling any other member, because nearly every method reads
		/// m_MainApplicationForm. The setter hooks Resize so the strips are laid out again, hooks
		/// LocationChanged so cached screen rectangles are refreshed, and records the size and
		/// location that SaveState writes.
		/// </summary>
		public Form MainApplicationForm 
		{
			get { return m_MainApplicationForm; }
			set 
			{
				m_MainApplicationForm = value;
				m_MainApplicationForm.Resize += new EventHandler(UpdateMainApplicationFormScreenArea);
				m_MainApplicationForm.LocationChanged += new EventHandler(UpdateAllDockEntries);
				m_LastMainFormSize = m_MainApplicationForm.Size;
				m_LastMainFormLocation = m_MainApplicationForm.Location;
			}
		}
		/// <summary>
		/// Set when a strip is clicked while the overlay for the other side is out or moving. That
		/// overlay slides shut first, and SlideUnpinned then opens the side under the mouse. While
		/// it is set, UserSelectedUnpinnedItem ignores clicks.
		/// </summary>
		private bool m_WaitForDockClose = false;		
		/// <summary>
		/// Marks a retraction started by the close timer rather than by a click on a tab.
		/// </summary>
		private bool m_DockSlideClosingFromExit = false;
		/// <summary>
		/// Marks a slide whose direction was reversed by a click while it was still moving.
		/// </summary>
		private bool m_DockSlideInterrupted = false;
		/// <summary>
		/// True once the overlay has reached its open position and stopped there.
		/// </summary>
		private bool m_DockSlideFullyExtended = false;
		/// <summary>
		/// Set by the first UserDragging event, so a press and release on a title bar without any
		/// movement does not move the panel.
		/// </summary>
		private bool m_Dragged = false;
		/// <summary>
		/// These two flags record which strips exist. They decide between the Style1 builders (no
		/// other strip) and the Style2 builders (the opposite strip already exists).
		/// </summary>
		private bool m_LeftDockUnpinnedVisible = false;
		private bool m_RightDockUnpinnedVisible = false;
		/// <summary>
		/// The last reversible frame drawn. Drawing the same rectangle again erases it, and
		/// DisplayNewFloatingDockControl takes a new floating window's position and size from it.
		/// </summary>
		private Rectangle m_LastDockFrame = new Rectangle();
		private Rectangle m_MainApplicationFormScreenArea = new Rectangle();
		private Rectangle m_MainControlScreenArea = new Rectangle();
		/// <summary>
		/// Screen area of the open overlay, widened to cover its strip. The close timer tests the
		/// cursor against this area.
		/// </summary>
		private Rectangle m_UnpinnedDockScreenArea = new Rectangle();
		private Form m_MainApplicationForm = null;
		/// <summary>
		/// Screen x of the last resize bar drawn while the overlay is being sized, kept so the bar
		/// can be erased.
		/// </summary>
		private int m_LastSizePosition = 0;
		/// <summary>
		/// Signed pixels per slide tick, where positive moves right. The left overlay opens with
		/// +speed and closes with -speed; the right overlay uses the opposite signs.
		/// </summary>
		private int m_SlidingIncrement = 0;
		/// <summary>
		/// Combined height of the menu strip and toolbar. It is the top coordinate of the strips
		/// and the overlay and is subtracted from their heights.
		/// </summary>
		private int m_AccumulatedOffset = 0;
		/// <summary>
		/// The close timer fires about every 100 ms. Seven consecutive ticks with the cursor
		/// outside, roughly 0.7 s, retract the overlay.
		/// </summary>
		private int m_TicksOutsideUnpinnedDock = 0;
		private int m_SlidingSpeed = 3;
		/// <summary>
		/// These fields are null whenever the strip for that side is absent. Each dummy indicator
		/// is added and removed together with its strip, docked Left on the left side and Fill on
		/// the right.
		/// </summary>
		private UnpinnedDockIndicator m_LeftUnpinnedDockIndicator = null;
		private UnpinnedDockIndicator m_RightUnpinnedDockIndicator = null;
		private UnpinnedDockIndicator m_LeftUnpinnedDummyIndicator = null;
		private UnpinnedDockIndicator m_RightUnpinnedDummyIndicator = null;
		/// <summary>
		/// Both values are updated only while the form's WindowState is Normal, so a maximized or
		/// minimized form still saves its normal bounds.
		/// </summary>
		private Point m_LastMainFormLocation = new Point(0, 0);
		private Size m_LastMainFormSize = new Size(100, 100);
		/// <summary>
		/// The drop side that DrawDockFrame computes during a drag. Undocked means the panel will
		/// float.
		/// </summary>
		private DockStatus m_CurrentDockStatus = DockStatus.Undocked;
		/// <summary>
		/// Window state read by RestoreState. It is applied only in InitializeVisualState.
		/// </summary>
		private FormWindowState m_InitialMainFormWindowState = System.Windows.Forms.FormWindowState.Normal;
		private Random m_RndNumber = new Random(); 
		/// <summary>
		/// These two flags say whether a reversible bar or frame is currently drawn. Erasing one
		/// that was never drawn would leave a stray frame on the screen.
		/// </summary>
		private bool m_FirstSizeDraw = true;
		private bool m_FirstFrameDraw = true;
		/// <summary>
		/// Index of the panel whose edge is the drop target. It is -1 when the target is an edge of
		/// the main control or there is no target.
		/// </summary>
		private int m_LastDockEntryIndex = -1;
		/// <summary>
		/// These are Windows Forms timers, so their Tick handlers run on the UI thread alongside
		/// the mouse handlers.
		/// </summary>
		private Timer m_UnpinnedSlideTimer = new Timer();
		private Timer m_UnpinnedDelayCloseTimer = new Timer();
		/// <summary>
		/// The single overlay shared by every unpinned panel on both sides. When no panel is slid
		/// out it is parked at Left = -3000, outside the form.
		/// </summary>
		private DockableControl m_UnpinnedDock = new DockableControl();
		/// <summary>
		/// The side whose overlay is opening, open or closing. The "Last" field holds the side from
		/// the previous click and is used to detect a switch between sides.
		/// </summary>
		private UnpinnedDockIndicatorSelected m_UnpinnedDockIndicatorSelected = UnpinnedDockIndicatorSelected.None;
		private UnpinnedDockIndicatorSelected m_LastUnpinnedDockIndicatorSelected = UnpinnedDockIndicatorSelected.None;
		/// <summary>
		/// Busy is raised when a slide, resize or drag starts, and Finished when it ends.
		/// DockControlClosed is raised whenever the closed-titles collection changes.
		/// </summary>
		public event DockControlClosedEventHandler DockControlClosed;
		public event BusyEventHandler Busy;
		public event FinishedEventHandler Finished;
		/// <summary>
		/// Win32 call that stops a window from painting. Passing IntPtr.Zero unlocks it. In this
		/// class each lock is followed by an unlock at the end of the same method.
		/// </summary>
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		private static extern bool LockWindowUpdate(IntPtr hWND);
		/// <summary>
		/// Wires both timers and the overlay's close, resize and pin events. The main form is not
		/// known yet, so MainApplicationForm must be set before the overlay can be shown.
		/// </summary>
		public DockableFormsManager()
		{
			m_UnpinnedSlideTimer.Interval = 5;
			m_UnpinnedSlideTimer.Tick += new EventHandler(SlideUnpinned);

			m_UnpinnedDelayCloseTimer.Interval = 100;
			m_UnpinnedDelayCloseTimer.Tick += new EventHandler(CloseSlidingDockControl);

			m_UnpinnedDock.UserClosed += new UserClosedEventHandler(UserClosedUnpinnedDock);
			m_UnpinnedDock.UserSizingUnpinned += new UserSizingUnpinnedEventHandler(UserSizingUnpinned);
			m_UnpinnedDock.UserFinishedSizingUnpinned += new UserFinishedSizingUnpinnedEventHandler(UserFinishedSizingUnpinned);
			m_UnpinnedDock.Left = -3000;
			// Borderless as UnpinnedDockStatus makes it, but before it has a handle: Mono recreates
			// the handle on a border change and stacks the new window above the strip of titles.
			m_UnpinnedDock.BorderStyle = BorderStyle.None;
			m_UnpinnedDock.IsPinned = false;
			// The overlay's pin button docks the current panel back into the layout through
			// UnpinnedDockedBackToApplication.
			m_UnpinnedDock.UserChangedPinStatus += new UserChangedPinStatusEventHandler(UnpinnedDockedBackToApplication);
			m_UnpinnedDock.Name = "UnpinnedDock";
		}
		/// <summary>
		/// Raises Finished with a null sender. CancelDockSlide calls this on every resize, so
		/// Finished can fire even when no slide was running.
		/// </summary>
		private void StopSlideTimer()
		{
			m_UnpinnedSlideTimer.Stop();
			if (Finished != null)
			{
				Finished(null, null);
			}
		}
		private void StartSlideTimer()
		{
			m_UnpinnedSlideTimer.Start();
			if (Busy != null)
			{
				Busy(null, null);
			}
		}
		/// <summary>
		/// The comparisons treat e.X as a screen x-coordinate. A bar is drawn only while x lies
		/// more than 60 pixels inside each form edge; for a form at screen x 100 and 800 wide, that
		/// means x from 161 to 839.
		/// </summary>
		private void UserSizingUnpinned(object sender, MouseEventArgs e)
		{
			if (Busy != null)
			{
				Busy(this, null);
			}
			m_UserSizingUnpinned = true;
			int First;
			int Last;
			Point LeftPoint = m_MainApplicationForm.PointToScreen(new Point(60, 0));
			First = LeftPoint.X;
			Point RightPoint = m_MainApplicationForm.PointToScreen(new Point(m_MainApplicationForm.Width - 60, 0));
			Last = RightPoint.X;
			if ((e.X > First) && (e.X < Last))
			{
				// Drawing the previous bar again erases it. The first call has nothing to erase.
				if (!m_FirstSizeDraw)
				{
					ControlPaint.DrawReversibleFrame(new Rectangle(m_LastSizePosition, m_UnpinnedDock.PointToScreen(new Point(0, 0)).Y, 3, m_UnpinnedDock.Height), Color.Black, FrameStyle.Thick);
				}
				ControlPaint.DrawReversibleFrame(new Rectangle(e.X, m_UnpinnedDock.PointToScreen(new Point(0, 0)).Y, 3, m_UnpinnedDock.Height), Color.Black, FrameStyle.Thick);
				m_LastSizePosition = e.X;
				m_FirstSizeDraw = false;
			}
		}
		/// <summary>
		/// Erases the last bar, clamps the release x to the same 60-pixel limits, and passes it to
		/// ChangeUnpinnedWidth. The two branches differ only in which strip is told the new size.
		/// The side is read from the overlay's own UnpinnedDockStatus.
		/// </summary>
		private void UserFinishedSizingUnpinned(object sender, MouseEventArgs e)
		{
			m_UserSizingUnpinned = false;
			m_FirstSizeDraw = true;
			ControlPaint.DrawReversibleFrame(new Rectangle(m_LastSizePosition, m_UnpinnedDock.PointToScreen(new Point(0, 0)).Y, 3, m_UnpinnedDock.Height), Color.Black, FrameStyle.Thick);
			int First;
			int Last;
			Point LeftPoint = m_MainApplicationForm.PointToScreen(new Point(60, 0));
			First = LeftPoint.X;
			Last = m_MainApplicationForm.PointToScreen(new Point(m_MainApplicationForm.Width - 60, 0)).X;
			if (m_UnpinnedDock.UnpinnedDockStatus == UnpinnedDockIndicatorSelected.Left)
			{
				if (e.X < First)
				{
					m_UnpinnedDock.ChangeUnpinnedWidth(First);
				}
				else if (e.X > Last)
				{
					m_UnpinnedDock.ChangeUnpinnedWidth(Last);
				}
				else
				{
					m_UnpinnedDock.ChangeUnpinnedWidth(e.X);
				}
				m_LeftUnpinnedDockIndicator.UpdateNewSize(m_UnpinnedDock.Title);
			}
			else
			{
				if (e.X < First)
				{
					m_UnpinnedDock.ChangeUnpinnedWidth(First);
				}
				else if (e.X > Last)
				{
					m_UnpinnedDock.ChangeUnpinnedWidth(Last);
				}
				else
				{
					m_UnpinnedDock.ChangeUnpinnedWidth(e.X);
				}
				m_RightUnpinnedDockIndicator.UpdateNewSize(m_UnpinnedDock.Title);
			}
			// The area is recomputed so the close timer tests the cursor against the new width.
			CalcUnpinnedDockScreenArea();
			if (Finished != null)
			{
				Finished(this, null);
			}
		}
		/// <summary>
		/// Takes the overlay's client area in screen coordinates and widens it by the strip width,
		/// to the left for the left strip and to the right otherwise. For an overlay at x 125 and
		/// 300 wide, with a 25-pixel left strip, the result spans 100 to 425, so hovering the tabs
		/// does not count as leaving.
		/// </summary>
		private void CalcUnpinnedDockScreenArea()
		{
			m_UnpinnedDockScreenArea = m_UnpinnedDock.RectangleToScreen(m_UnpinnedDock.ClientRectangle);
			if (m_UnpinnedDockIndicatorSelected == UnpinnedDockIndicatorSelected.Left)
			{
				m_UnpinnedDockScreenArea = new Rectangle(m_UnpinnedDockScreenArea.Left - m_LeftUnpinnedDockIndicator.Width, m_UnpinnedDockScreenArea.Top, m_UnpinnedDockScreenArea.Width + m_LeftUnpinnedDockIndicator.Width, m_UnpinnedDockScreenArea.Height);
			}
			else
			{
				m_UnpinnedDockScreenArea = new Rectangle(m_UnpinnedDockScreenArea.Left, m_UnpinnedDockScreenArea.Top, m_UnpinnedDockScreenArea.Width + m_RightUnpinnedDockIndicator.Width, m_UnpinnedDockScreenArea.Height);
			}
		}
		/// <summary>
		/// Records the title, then notifies listeners with null arguments.
		/// </summary>
		private void RegisterClosedDockControl(string Title)
		{
			m_ClosedDockControls.Add(Title);
			if (DockControlClosed != null)
			{
				DockControlClosed(null, null);
			}
		}
		/// <summary>
		/// The sender is the overlay itself. Both timers stop, the panel's title is removed from
		/// the strip, the flags are reset and the overlay is parked. Only then are its contents
		/// released and the title recorded as closed.
		/// </summary>
		private void UserClosedUnpinnedDock(object sender, EventArgs e)
		{
			DockableControl DCtrl = (DockableControl)sender;
			StopSlideTimer();
			m_UnpinnedDelayCloseTimer.Stop();
			if (m_UnpinnedDockIndicatorSelected == UnpinnedDockIndicatorSelected.Left)
			{
				m_LeftUnpinnedDockIndicator.RemoveDockControl(m_UnpinnedDock.Title);
				m_WaitForDockClose = false;
				m_DockSlideFullyExtended = false;
				m_UnpinnedDock.Left = -3000;
			}
			else
			{
				m_RightUnpinnedDockIndicator.RemoveDockControl(m_UnpinnedDock.Title);
				m_WaitForDockClose = false;
				m_DockSlideFullyExtended = false;
				m_UnpinnedDock.Left = -3000;
			}
			DCtrl.RemoveControl();
			RegisterClosedDockControl(DCtrl.Title);
		}
		/// <summary>
		/// Handles NowEmpty from either strip. It removes that strip and its dummy from the form,
		/// clears the field and the visibility flag, and lays out the main control again for the
		/// strip that remains.
		/// </summary>
		private void UnpinnedDockIndicatorEmpty(object sender, EventArgs e)
		{
			UnpinnedDockIndicator LeftOrRightEmpty = (UnpinnedDockIndicator)sender;
			
			if ((LeftOrRightEmpty == m_LeftUnpinnedDockIndicator) && (m_RightUnpinnedDockIndicator == null))
			{
				m_MainApplicationForm.Controls.Remove(m_LeftUnpinnedDockIndicator);
				m_MainApplicationForm.Controls.Remove(m_LeftUnpinnedDummyIndicator);
				m_LeftUnpinnedDockIndicator = null;
				m_LeftUnpinnedDummyIndicator = null;
				m_LeftDockUnpinnedVisible = false;
			}
			else if ((LeftOrRightEmpty == m_LeftUnpinnedDockIndicator) && (m_RightUnpinnedDockIndicator != null))
			{
				m_MainApplicationForm.Controls.Remove(m_LeftUnpinnedDockIndicator);
				m_MainApplicationForm.Controls.Remove(m_LeftUnpinnedDummyIndicator);
				Control MainControl = RetrieveMainControl();
				// The left strip is gone but the right one stays, so the width falls back to the
				// single-strip formula. For example, a 1000-pixel form with a 25-pixel strip gives
				// 970.
				MainControl.Width = m_MainApplicationForm.Width - (m_RightUnpinnedDockIndicator.Width + UNPINNED_RIGHT_PADDING);
				m_LeftUnpinnedDockIndicator = null;
				m_LeftUnpinnedDummyIndicator = null;
				m_LeftDockUnpinnedVisible = false;
			}
			else if ((LeftOrRightEmpty == m_RightUnpinnedDockIndicator) && (m_LeftUnpinnedDockIndicator == null))
			{
				m_MainApplicationForm.Controls.Remove(m_RightUnpinnedDockIndicator);
				m_MainApplicationForm.Controls.Remove(m_RightUnpinnedDummyIndicator);
				Control MainControl = RetrieveMainControl();
				// With no right strip the main control fills the form again. This happens whether
				// or not the left strip still exists.
				MainControl.Dock = DockStyle.Fill;
				m_RightUnpinnedDockIndicator = null;
				m_RightUnpinnedDummyIndicator = null;
				m_RightDockUnpinnedVisible = false;
			}
			else if ((LeftOrRightEmpty == m_RightUnpinnedDockIndicator) && (m_LeftUnpinnedDockIndicator != null))
			{
				m_MainApplicationForm.Controls.Remove(m_RightUnpinnedDockIndicator);
				m_MainApplicationForm.Controls.Remove(m_RightUnpinnedDummyIndicator);
				Control MainControl = RetrieveMainControl();
				MainControl.Dock = DockStyle.Fill;
				m_RightUnpinnedDockIndicator = null;
				m_RightUnpinnedDummyIndicator = null;
				m_RightDockUnpinnedVisible = false;
			}
		}
		/// <summary>
		/// Docks the overlay's panel back into the form. A new DockableControl with the same title
		/// takes the overlay's content, and a new vertical SplitContainer takes the main control's
		/// place holding both, with the panel on the side of the strip it came from.
		/// </summary>
		private void UnpinnedDockedBackToApplication(object sender, EventArgs e) 
		{
			// Lock the window update to avoid visual flicker effects
			LockWindowUpdate(m_MainApplicationForm.Handle);
			StopSlideTimer();
			m_UnpinnedDelayCloseTimer.Stop();

			// Locate the main control
			m_UnpinnedDock.RemoveControl();
			Control MainControl = RetrieveMainControl();
			// The index is read before removal so the new container can take the same place in the
			// form's docking order.
			int CCtrlIndex = m_MainApplicationForm.Controls.GetChildIndex(MainControl);

			// Preparing the new dock control
			DockableControl DCtrl = new DockableControl();
			DCtrl.Title = m_UnpinnedDock.Title;
			DCtrl.Name = DCtrl.Title;
			DCtrl.Dock = DockStyle.Fill;
			DCtrl.AddControl(m_UnpinnedDock.AddedControl);
			
			// Preparing the new split container where percentages will be updated in 
			// the topmost split container
			SplitContainer SC = new SplitContainer();
			// The container takes over the main control's Dock, location and size, and the main
			// control then fills its panel.
			SC.Dock = MainControl.Dock; 
			SC.Location = MainControl.Location;
			SC.Size = MainControl.Size;
			SC.Orientation = Orientation.Vertical;
			MainControl.Dock = DockStyle.Fill;
			m_MainApplicationForm.Controls.Remove(MainControl);
			if (m_UnpinnedDockIndicatorSelected == UnpinnedDockIndicatorSelected.Left)
			{
				SC.Panel1.Controls.Add(DCtrl);
				SC.Panel2.Controls.Add(MainControl);
			}
			else
			{
				SC.Panel1.Controls.Add(MainControl);
				SC.Panel2.Controls.Add(DCtrl);
			}

			m_MainApplicationForm.Controls.Add(SC);
			m_MainApplicationForm.Controls.SetChildIndex(SC, CCtrlIndex);

			if (m_UnpinnedDockIndicatorSelected == UnpinnedDockIndicatorSelected.Left)
			{
				// The splitter is set after the container is on the form, so the docked panel
				// keeps the overlay's width. On the right side, a 900-pixel container with a
				// 300-pixel overlay gives a distance of 600.
				SC.SplitterDistance = m_UnpinnedDock.Width;
				m_LeftUnpinnedDockIndicator.RemoveDockControl(DCtrl.Title);
			}
			else
			{
				SC.SplitterDistance = SC.Width - m_UnpinnedDock.Width;
				m_RightUnpinnedDockIndicator.RemoveDockControl(DCtrl.Title);
			}
			m_UnpinnedDock.Left = -3000;
			// Add new dockable control to the list of available dockable controls
			AddDockControl(DCtrl);
			// Add new split control to list of available split containers
			AddSplitContainer(SC);
			UpdateAllDockEntries(null, null);
			m_WaitForDockClose = false;
			m_DockSlideFullyExtended = false;
			LockWindowUpdate(System.IntPtr.Zero);
		}
		private void MouseEnteredUnpinnedDock(object sender, EventArgs e)
		{
			// Stopping the timer does not reset m_TicksOutsideUnpinnedDock. The count is reset
			// only in CloseSlidingDockControl or when a slide finishes opening.
			m_UnpinnedDelayCloseTimer.Stop();
		}
		private void MouseLeftedUnpinnedDock(object sender, EventArgs e)
		{
			m_UnpinnedDelayCloseTimer.Start();
		}
		/// <summary>
		/// On each tick the count resets while the cursor is inside the overlay area or the user is
		/// resizing, and grows otherwise. At exactly 7 the timer stops, the retraction is flagged
		/// as coming from exit, and the current side's strip is clicked through code, which
		/// reverses the slide.
		/// </summary>
		private void CloseSlidingDockControl(object sender, EventArgs e) 
		{
			//Mouse has not been within UnpinnedDock area
			//for a short while. So retract
			//sliding dock control if this is the case.
			if ((m_UnpinnedDockScreenArea.Contains(Cursor.Position)) || (m_UserSizingUnpinned))
			{
				m_TicksOutsideUnpinnedDock = 0;
			}
			else
			{
				m_TicksOutsideUnpinnedDock += 1;
			}
			// A tick inside the area resets the count, so six ticks outside followed by one inside
			// starts the count again from zero.
			if (m_TicksOutsideUnpinnedDock == 7)
			{
				m_UnpinnedDelayCloseTimer.Stop();
				m_DockSlideClosingFromExit = true;
				if (m_UnpinnedDockIndicatorSelected == UnpinnedDockIndicatorSelected.Left)
				{
					m_LeftUnpinnedDockIndicator.ClearLastSelectedControlReference();
					//Clicking of dock button to close dock control ...
					UserSelectedUnpinnedItem(m_LeftUnpinnedDockIndicator, null);
				}
				else //Selection is right ...
				{
					m_RightUnpinnedDockIndicator.ClearLastSelectedControlReference();
					//Clicking of dock button to close dock control ...
					UserSelectedUnpinnedItem(m_RightUnpinnedDockIndicator, null);
				}
			}
		}
		/// <summary>
		/// Each tick moves the overlay by m_SlidingIncrement and then checks four end states. For
		/// the left side these are closed (right edge behind the strip) and open (past the strip).
		/// For the right side they are open (at its target Left) and closed (behind the right
		/// strip). Outside these states the overlay simply keeps moving.
		/// </summary>
		private void SlideUnpinned(object sender, EventArgs e) 
		{
			m_UnpinnedDock.Left = m_UnpinnedDock.Left + m_SlidingIncrement;
			// With a 25-pixel strip and a 300-pixel overlay, the left side counts as closed once
			// Left drops below -275.
			if ((m_UnpinnedDockIndicatorSelected == UnpinnedDockIndicatorSelected.Left) && ((m_UnpinnedDock.Left + m_UnpinnedDock.Width) < m_LeftUnpinnedDockIndicator.Width))
			{
				//Left dock item is fully hidden ...
				StopSlideTimer(); //Will raise the 'Finished' event ...
				//If dock status is to only empty dock and
				//no other dock control is slid out, then slide
				//to right and empty the dock ...
				if (m_WaitForDockClose)
				{
					// m_WaitForDockClose is only set when a click comes from the strip opposite
					// the last one selected, so both strips exist here. Setting the last side
					// before the simulated click makes that click open the new side rather than
					// count as another switch.
					m_WaitForDockClose = false;
					m_DockSlideFullyExtended = false;
					m_LeftUnpinnedDockIndicator.ClearLastSelectedControlReference();
					m_RightUnpinnedDockIndicator.ClearLastSelectedControlReference();
					if (m_LeftUnpinnedDockIndicator.IsMouseOver)
					{
						m_LastUnpinnedDockIndicatorSelected = UnpinnedDockIndicatorSelected.Left;
						//Clicking of dock button to close dock control ...
						UserSelectedUnpinnedItem(m_LeftUnpinnedDockIndicator, null);
					}
					else if (m_RightUnpinnedDockIndicator.IsMouseOver)
					{
						m_LastUnpinnedDockIndicatorSelected = UnpinnedDockIndicatorSelected.Right;
						//Clicking of dock button to close dock control ...
						UserSelectedUnpinnedItem(m_RightUnpinnedDockIndicator, null);
					}
					//Done, dock window is slid into hidden position ...
					return;
				}
				// The timer has stopped and the overlay is not fully extended, so this call
				// reaches the first branch of UserSelectedLeftUnpinnedItem and starts a new slide
				// out.
				if (m_DockSlideInterrupted && !m_DockSlideClosingFromExit)
				{
					//Was interrupted by a mouse leaving the dock object
					//but came back in. But still waiting on close for
					//a possible different dock item ...
					UserSelectedUnpinnedItem(m_LeftUnpinnedDockIndicator, null);
				}
				if (m_DockSlideFullyExtended)
				{
					// The flag is cleared first so that the simulated click takes the slide-out
					// branch instead of closing again.
					m_DockSlideFullyExtended = false;
					if (!m_DockSlideClosingFromExit)
					{
						//Clicking of dock button to close dock control ...
						UserSelectedUnpinnedItem(m_LeftUnpinnedDockIndicator, null);
					}
				}
				// After a timed close, the overlay reopens only if the mouse is resting on the
				// strip. The flag is then cleared for the next slide.
				if (m_DockSlideClosingFromExit)
				{
					m_LeftUnpinnedDockIndicator.ClearLastSelectedControlReference();
					if (m_LeftUnpinnedDockIndicator.IsMouseOver)
					{
						//Clicking of dock button to close dock control ...
						UserSelectedUnpinnedItem(m_LeftUnpinnedDockIndicator, null);
					}
					m_DockSlideClosingFromExit = false;
				}
				//Done, dock control is now in hidden position ...
			}
			else if ((m_UnpinnedDockIndicatorSelected == UnpinnedDockIndicatorSelected.Left) && (m_UnpinnedDock.Left > m_LeftUnpinnedDockIndicator.Width))
			{
				StopSlideTimer();
				// Snapping to the strip width keeps the overlay from overshooting by part of a
				// step.
				m_UnpinnedDock.Left = m_LeftUnpinnedDockIndicator.Width;
				m_DockSlideFullyExtended = true;
				//Get the control are of unpinned dock ...
				CalcUnpinnedDockScreenArea();	
				//Start slide close timer ...
				m_TicksOutsideUnpinnedDock = 0;
				//Force redraw of control to appear on all
				//platforms correctly.
				m_UnpinnedDock.Width = m_UnpinnedDock.Width + 1;					
				m_UnpinnedDock.Width = m_UnpinnedDock.Width - 1;
				// The close countdown starts only once the overlay is fully open.
				m_UnpinnedDelayCloseTimer.Start();
			}
			else if ((m_UnpinnedDockIndicatorSelected == UnpinnedDockIndicatorSelected.Right) && (m_UnpinnedDock.Left < ((m_MainApplicationForm.Width - m_RightUnpinnedDockIndicator.Width) - (m_UnpinnedDock.Width + UNPINNED_RIGHT_PADDING))))
			{
				StopSlideTimer();
				m_UnpinnedDock.Left = m_MainApplicationForm.Width - m_RightUnpinnedDockIndicator.Width - (m_UnpinnedDock.Width + UNPINNED_RIGHT_PADDING);
				m_DockSlideFullyExtended = true;
				//Get the control are of unpinned dock ...
				CalcUnpinnedDockScreenArea();	
				//Start slide close timer ...
				m_TicksOutsideUnpinnedDock = 0;
				//Force redraw of control to appear on all
				//platforms correctly.
				m_UnpinnedDock.Width = m_UnpinnedDock.Width + 1;					
				m_UnpinnedDock.Width = m_UnpinnedDock.Width - 1;
				m_UnpinnedDelayCloseTimer.Start();
			}
			else if ((m_UnpinnedDockIndicatorSelected == UnpinnedDockIndicatorSelected.Right) && (m_UnpinnedDock.Left > (m_MainApplicationForm.Width - m_RightUnpinnedDockIndicator.Width)))
			{
				StopSlideTimer();
				//If dock status is to only empty dock and
				//no other dock control is slid out, then slide
				//to right and empty the dock ...
				if (m_WaitForDockClose)
				{
					m_WaitForDockClose = false;
					m_DockSlideFullyExtended = false;
					m_LeftUnpinnedDockIndicator.ClearLastSelectedControlReference();
					m_RightUnpinnedDockIndicator.ClearLastSelectedControlReference();
					if (m_LeftUnpinnedDockIndicator.IsMouseOver)
					{
						m_LastUnpinnedDockIndicatorSelected = UnpinnedDockIndicatorSelected.Left;
						//Clicking of dock button to close dock control ...
						UserSelectedUnpinnedItem(m_LeftUnpinnedDockIndicator, null);
					}
					else if (m_RightUnpinnedDockIndicator.IsMouseOver)
					{
						m_LastUnpinnedDockIndicatorSelected = UnpinnedDockIndicatorSelected.Right;
						//Clicking of dock button to close dock control ...
						UserSelectedUnpinnedItem(m_RightUnpinnedDockIndicator, null);
					}
					//Done, dock window is slid into hidden position ...
					return;
				}
				if (m_DockSlideInterrupted && !m_DockSlideClosingFromExit)
				{
					//Was interrupted by a mouse leaving the dock object
					//but came back in. But still waiting on close for
					//a possible different dock item ...
					UserSelectedUnpinnedItem(m_RightUnpinnedDockIndicator, null);
				}
				if (m_DockSlideFullyExtended)
				{
					m_DockSlideFullyExtended = false;
					if (!m_DockSlideClosingFromExit)
					{
						//Clicking of dock button to close dock control ...
						UserSelectedUnpinnedItem(m_RightUnpinnedDockIndicator, null);
					}
				}
				if (m_DockSlideClosingFromExit)
				{
					m_RightUnpinnedDockIndicator.ClearLastSelectedControlReference();
					if (m_RightUnpinnedDockIndicator.IsMouseOver)
					{
						//Clicking of dock button to close dock control ...
						UserSelectedUnpinnedItem(m_RightUnpinnedDockIndicator, null);
					}
					m_DockSlideClosingFromExit = false;
				}
			}
		}
		/// <summary>
		/// A linear search by reference that returns -1 when the control is not registered. Callers
		/// index the list with the result directly, so the control must already be registered.
		/// </summary>
		private int GetDockEntryIndex(Control DockCtrl)
		{
			for (int i = 0; i < m_DockableControls.Count; i++)
			{
				if (((DockableEntry)m_DockableControls[i]).Control == DockCtrl)
				{
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Diagnostic listing of each form child's type name and z-order index, written to the
		/// console.
		/// </summary>
		private void OutputChildIndexList()
		{
			foreach (Control C in m_MainApplicationForm.Controls)
			{
				System.Console.WriteLine("Name: " + C.GetType().Name + " - Index: " + m_MainApplicationForm.Controls.GetChildIndex(C));
			}
			System.Console.WriteLine("*****************");
		}
		/// <summary>
		/// Returns the first floating-excluded entry whose cached area contains the cursor. Where
		/// areas overlap, list order decides, and the result is only as current as the last
		/// UpdateAllDockEntries.
		/// </summary>
		private int CheckMouseWithinDockControl()
		{
			for (int i = 0; i < m_DockableControls.Count; i++)
			{
				DockableEntry DockEntry = (DockableEntry)m_DockableControls[i];

				if ((DockEntry.ControlScreenArea.Contains(Cursor.Position)) && (!DockEntry.Undocked))
				{
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Only a left-button press starts a drag. The frame starts at the sender's screen origin,
		/// and the caches are refreshed so DrawDockFrame tests against the current layout.
		/// </summary>
		private void RequestDockDrag(object sender, MouseEventArgs e) 
		{
			if (e.Button == MouseButtons.Left)
			{
				Control DockCtrl = (Control)sender;
				m_ScreenCoords = DockCtrl.PointToScreen(new Point(0, 0));
				m_LastScreenCoords.X = m_LastScreenCoords.X + e.X;
				m_LastScreenCoords.Y = m_LastScreenCoords.Y + e.Y;

				m_LastMouseCoords.X = e.X;
				m_LastMouseCoords.Y = e.Y;
				
				UpdateAllDockEntries(null, null);
				if (Busy != null)
				{
					Busy(this, null);
				}				
			}
		}
		/// <summary>
		/// Moves the frame by the mouse delta since the last event. From (10, 5) to (14, 9), for
		/// example, the frame moves 4 pixels right and 4 down. The drop status is cleared before
		/// DrawDockFrame computes it again.
		/// </summary>
		private void UserDragging(object sender, MouseEventArgs e) 
		{
			Control DockCtrl = (Control)sender;
			m_ScreenCoords.X += (e.X - m_LastMouseCoords.X);
			m_ScreenCoords.Y += (e.Y - m_LastMouseCoords.Y);
	
			// Reset docking type ...
			m_CurrentDockStatus = DockStatus.Undocked;
			DrawDockFrame(DockCtrl);
			m_LastScreenCoords = m_ScreenCoords;
			m_LastMouseCoords.X = e.X;
			m_LastMouseCoords.Y = e.Y;
			m_FirstFrameDraw = false;
			m_Dragged = true;
		}
		/// <summary>
		/// Runs only when a drag actually moved. It erases the last frame and then floats the
		/// panel, swaps it or reinserts it beside a panel or at an edge of the main control.
		/// Finished is raised even when nothing moved.
		/// </summary>
		private void UserStoppedDragging(object sender, MouseEventArgs e) 
		{
			if (m_Dragged)
			{
				m_Dragged = false;
				LockWindowUpdate(m_MainApplicationForm.Handle);
				DockableControl DockCtrl = (DockableControl)sender;
				if (!m_FirstFrameDraw)
				{
					ControlPaint.DrawReversibleFrame(m_LastDockFrame, Color.Black, FrameStyle.Thick);
				}
				if (m_CurrentDockStatus == DockStatus.Undocked)
				{
					// A panel that is already floating keeps its window.
					// DisplayNewFloatingDockControl then only moves that window.
					if (DockCtrl.Parent.GetType().Name != "FloatingDock")
					{
						RemoveDockControlFromOldLocation(DockCtrl);
					}
					DisplayNewFloatingDockControl(DockCtrl);
				}
				else if (m_LastDockEntryIndex != -1)
				{
					// When both panels share one container and the drop side matches its
					// orientation, the two panels swap places instead of a new container being
					// created.
					if (!SwapWithinSameSplitContainer(DockCtrl))
					{
						RemoveDockControlFromOldLocation(DockCtrl);
						InsertDockControlAtNewLocation(m_LastDockEntryIndex, DockCtrl);
					}
				}
				else
				{
					RemoveDockControlFromOldLocation(DockCtrl);
					InsertDockControlToEdgeOfMainForm(DockCtrl);
				}
				UpdateAllDockEntries(null, null);
				m_FirstFrameDraw = true;
				// Resetting the target index makes the next drag start without a drop target.
				m_LastDockEntryIndex = -1;
				LockWindowUpdate(System.IntPtr.Zero);
				if (DockCtrl.ContainsTreeView)
				{
					DockCtrl.SetToolTip();
				}
			}
			if (Finished != null)
			{
				Finished(this, null);
			}
		}
		/// <summary>
		/// Returns true and exchanges the contents of Panel1 and Panel2 when the dragged panel and
		/// the target sit in the same SplitContainer. The drop side must run along its split: Top
		/// or Bottom for Horizontal, Left or Right for Vertical. A panel on the form or in a
		/// floating window never qualifies, and the splitter distance is left unchanged.
		/// </summary>
		private bool SwapWithinSameSplitContainer(Control DockControl)
		{
			DockableEntry SwapWith = (DockableEntry)m_DockableControls[m_LastDockEntryIndex];
			if ((DockControl.Parent != m_MainApplicationForm) && (DockControl.Parent.GetType().Name != "FloatingDock") && (SwapWith.Control.Parent.Parent == DockControl.Parent.Parent))
			{
				SplitContainer SC = (SplitContainer)DockControl.Parent.Parent;
				if (((SC.Orientation == Orientation.Horizontal) && (m_CurrentDockStatus == DockStatus.Top || m_CurrentDockStatus == DockStatus.Bottom)) || ((SC.Orientation == Orientation.Vertical) && (m_CurrentDockStatus == DockStatus.Left || m_CurrentDockStatus == DockStatus.Right)))
				{
					// Each splitter panel managed here holds exactly one control, at index 0.
					Control C1 = SC.Panel1.Controls[0];
					Control C2 = SC.Panel2.Controls[0];
					SC.Panel1.Controls.Clear();
					SC.Panel2.Controls.Clear();
					SC.Panel1.Controls.Add(C2);
					SC.Panel2.Controls.Add(C1);
					return true;
				}
				else
				{
					return false;
				}
			}
			return false;
		}
		/// <summary>
		/// Takes a panel out of the layout. A floating panel's window is closed and the panel is
		/// marked docked. A panel in a nested container has its sibling take that container's place
		/// in the grandparent's panel. A panel in a top-level container has its sibling take the
		/// container's place on the form. In the last two cases the emptied container is dropped
		/// from the list, and a panel sitting directly on the form matches no branch.
		/// </summary>
		private void RemoveDockControlFromOldLocation(Control DockControl)
		{
			if (DockControl.Parent.GetType().Name == "FloatingDock")
			{
				Form TempFloatingDock = (Form)DockControl.Parent;
				TempFloatingDock.Controls.Remove(DockControl);
				TempFloatingDock.Close();
				ChangeUndockedStatus(DockControl, false);
			}
			else if ((DockControl.Parent.Parent != null) && (DockControl.Parent.Parent.Parent != null) && (DockControl.Parent.Parent.Parent.GetType().Name == "SplitterPanel"))
			{
				Control NewMainControl = null;
				SplitContainer SC2 = (SplitContainer)DockControl.Parent.Parent; 
				SplitContainer SC3 = (SplitContainer)DockControl.Parent.Parent.Parent.Parent;
				// The sibling is given the combined width and height of both containers before it
				// is re-parented.
				Size ReassignSize = new Size(SC2.Width + SC3.Width, SC2.Height + SC3.Height);
				if (SC2.Panel1.Controls[0] == DockControl)
				{
					NewMainControl = SC2.Panel2.Controls[0];
					SC2.Panel1.Controls.Remove(DockControl);
				}
				else
				{
					NewMainControl = SC2.Panel1.Controls[0];
					SC2.Panel2.Controls.Remove(DockControl);
				}
				NewMainControl.Size = ReassignSize;
				if (SC3.Panel1.Controls[0] == SC2)
				{ 
					SC3.Panel1.Controls.Remove(SC2);
					SC3.Panel1.Controls.Add(NewMainControl);
				}
				else
				{
					SC3.Panel2.Controls.Remove(SC2);
					SC3.Panel2.Controls.Add(NewMainControl);
				}
				m_SplitContainers.Remove(SC2);
			}
			else if (DockControl.Parent.GetType().Name == "SplitterPanel")
			{
				SplitContainer SC1 = (SplitContainer)DockControl.Parent.Parent;
				int TempSCIndex = m_MainApplicationForm.Controls.GetChildIndex(SC1);
				Size ReassignSize = SC1.Size;
				Control NewMainControl = null;
				if (SC1.Panel1.Controls[0] == DockControl)
				{
					NewMainControl = SC1.Panel2.Controls[0];
					SC1.Panel1.Controls.Remove(DockControl);
				}
				else
				{
					NewMainControl = SC1.Panel1.Controls[0];
					SC1.Panel2.Controls.Remove(DockControl);
				}
				// The sibling takes the container's Dock, size and z-order index, so the form
				// gives it the same area the container had.
				NewMainControl.Dock = SC1.Dock;
				NewMainControl.Size = ReassignSize;
				m_MainApplicationForm.Controls.Remove(SC1);
				m_MainApplicationForm.Controls.Add(NewMainControl);
				m_MainApplicationForm.Controls.SetChildIndex(NewMainControl, TempSCIndex);							
				m_SplitContainers.Remove(SC1);
			}
		}
		/// <summary>
		/// Puts the main control and the panel side by side in a new container that takes the main
		/// control's place and z-order index. The side comes from m_CurrentDockStatus and the
		/// splitter is centred.
		/// </summary>
		private void InsertDockControlToEdgeOfMainForm(DockableControl DockControl)
		{
			DockControl.DisplayPin = true;
			SplitContainer SC = new SplitContainer();
			Control MainControl = RetrieveMainControl();
			SC.Dock = MainControl.Dock;
			SC.Size = MainControl.Size;
			SC.Location = MainControl.Location;
			MainControl.Dock = DockStyle.Fill;
			int CCtrlIndex = m_MainApplicationForm.Controls.GetChildIndex(MainControl);
			m_MainApplicationForm.Controls.Remove(MainControl);
			switch (m_CurrentDockStatus)
			{
				case DockStatus.Bottom:
					SC.Orientation = Orientation.Horizontal;
					SC.Panel1.Controls.Add(MainControl);
					SC.Panel2.Controls.Add(DockControl); 
					break;
				case DockStatus.Top:
					SC.Orientation = Orientation.Horizontal;
					SC.Panel1.Controls.Add(DockControl);
					SC.Panel2.Controls.Add(MainControl);
					break;
				case DockStatus.Left:
					SC.Orientation = Orientation.Vertical;
					SC.Panel1.Controls.Add(DockControl);
					SC.Panel2.Controls.Add(MainControl);
					break;
				case DockStatus.Right:
					SC.Orientation = Orientation.Vertical;
					SC.Panel1.Controls.Add(MainControl);
					SC.Panel2.Controls.Add(DockControl);
					break;
			}
			// Names built here use a colon, while AddSplitContainer uses a dash. Save and restore
			// only need the names to match each other.
			SC.Name = "DynamicSplitContainerID:" + GenerateSplitContainerIDNumber();
			// The splitter can be centred before the container is added because its size was
			// copied from the main control.
			CenterSplitContainerSplitter(SC);
			m_MainApplicationForm.Controls.Add(SC);
			m_MainApplicationForm.Controls.SetChildIndex(SC, CCtrlIndex);
			m_SplitContainers.Add(SC);
		}
		/// <summary>
		/// Integer division, so an 801-pixel-wide vertical container gets a distance of 400.
		/// </summary>
		private void CenterSplitContainerSplitter(SplitContainer SC)
		{
			if (SC.Orientation == Orientation.Vertical)
			{
				SC.SplitterDistance = SC.Width/2;					
			}
			else
			{
				SC.SplitterDistance = SC.Height/2;					
			}
		}
		/// <summary>
		/// Splits the target panel's space in two with the dragged panel. If the target sits
		/// directly on the form, the new container replaces it there, keeping its Dock, size and
		/// z-order. Otherwise a Fill container replaces it inside its splitter panel. The
		/// orientation and the dragged panel's side come from m_CurrentDockStatus.
		/// </summary>
		private void InsertDockControlAtNewLocation(int DockEntryIndex, Control DockControl)
		{
			DockableEntry DockEntry = (DockableEntry)m_DockableControls[DockEntryIndex];
			DockableControl DockControlTemp = (DockableControl)DockControl;
			DockControlTemp.DisplayPin = true;

			// The target's parent is the top-level form, whose own Parent is null.
			if (DockEntry.Control.Parent.Parent == null)
			{
				int CCtrlIndex = m_MainApplicationForm.Controls.GetChildIndex(DockEntry.Control);
				DockStyle Dstyle = DockEntry.Control.Dock;
				Size DSize =DockEntry.Control.Size;
				m_MainApplicationForm.Controls.Remove(DockEntry.Control);
				DockEntry.Control.Dock = DockStyle.Fill;
				DockControl.Dock = DockStyle.Fill;
				SplitContainer SC = new SplitContainer();
				SC.Dock = Dstyle;
				SC.Size = DSize;
				SC.Name = "DynamicSplitContainerID:" + GenerateSplitContainerIDNumber();
				m_SplitContainers.Add(SC);
				if (m_CurrentDockStatus == DockStatus.Left)
				{
					SC.Orientation = Orientation.Vertical;
					SC.Panel1.Controls.Add(DockControl);
					SC.Panel2.Controls.Add(DockEntry.Control);
				}
				else if (m_CurrentDockStatus == DockStatus.Right)
				{
					SC.Orientation = Orientation.Vertical;
					SC.Panel1.Controls.Add(DockEntry.Control);
					SC.Panel2.Controls.Add(DockControl);
				}
				else if (m_CurrentDockStatus == DockStatus.Top)
				{
					SC.Orientation = Orientation.Horizontal;
					SC.Panel1.Controls.Add(DockControl);
					SC.Panel2.Controls.Add(DockEntry.Control);
				}
				else 
				{
					SC.Orientation = Orientation.Horizontal;
					SC.Panel1.Controls.Add(DockEntry.Control);
					SC.Panel2.Controls.Add(DockControl);
				}
				m_MainApplicationForm.Controls.Add(SC);
				m_MainApplicationForm.Controls.SetChildIndex(SC, CCtrlIndex);
				// The distance is set after the container is on the form and has its size.
				if ((m_CurrentDockStatus == DockStatus.Left) || (m_CurrentDockStatus == DockStatus.Right))
				{
					SC.SplitterDistance = SC.Width/2;					
				}
				else
				{
					SC.SplitterDistance = SC.Height/2;
				}
			}
			else
			{
				SplitContainer Parent = (SplitContainer)DockEntry.Control.Parent.Parent;
				SplitContainer SC = new SplitContainer();
				SC.Dock = DockStyle.Fill;
				SC.Name = "DynamicSplitContainerID:" + GenerateSplitContainerIDNumber();
				DockControl.Dock = DockStyle.Fill;
				m_SplitContainers.Add(SC);
				if (Parent.Panel1.Controls[0] == DockEntry.Control)
				{
					Parent.Panel1.Controls.Remove(DockEntry.Control);
					// Both controls are placed before the orientation is set, and the splitter is
					// centred only after that.
					CalcCorrectPanelPosition(DockEntry.Control, DockControl, SC);
					Parent.Panel1.Controls.Add(SC);
				}
				else
				{
					Parent.Panel2.Controls.Remove(DockEntry.Control);
					CalcCorrectPanelPosition(DockEntry.Control, DockControl, SC);
					Parent.Panel2.Controls.Add(SC);
				}
				if ((m_CurrentDockStatus == DockStatus.Left) || (m_CurrentDockStatus == DockStatus.Right))
				{
					SC.Orientation = Orientation.Vertical;
					SC.SplitterDistance = SC.Width/2;					
				}
				else
				{
					SC.Orientation = Orientation.Horizontal;
					SC.SplitterDistance = SC.Height/2;
				}
			}
		}
		/// <summary>
		/// For Top and Left the dragged panel goes in Panel1, and for Bottom and Right in Panel2.
		/// With any other status neither control is added.
		/// </summary>
		private void CalcCorrectPanelPosition(Control EntryControl, Control DockControl, SplitContainer NewSC)
		{
			switch (m_CurrentDockStatus)
			{
				case DockStatus.Top:
					NewSC.Panel1.Controls.Add(DockControl);
					NewSC.Panel2.Controls.Add(EntryControl);
					break;
				case DockStatus.Bottom:
					NewSC.Panel2.Controls.Add(DockControl);
					NewSC.Panel1.Controls.Add(EntryControl);
					break;
				case DockStatus.Left:
					NewSC.Panel1.Controls.Add(DockControl);
					NewSC.Panel2.Controls.Add(EntryControl);
					break;
				case DockStatus.Right:
					NewSC.Panel2.Controls.Add(DockControl);
					NewSC.Panel1.Controls.Add(EntryControl);
					break;
			}
		}
		/// <summary>
		/// Removes only the first matching entry. An unregistered control leaves the list
		/// unchanged.
		/// </summary>
		private void RemoveDockEntry(Control DockableControl)
		{
			for (int i = 0; i < m_DockableControls.Count; i++)
			{
				if (((DockableEntry)m_DockableControls[i]).Control == DockableControl)
				{
					m_DockableControls.RemoveAt(i);
					break;
				}
			}
		}
		/// <summary>
		/// Chooses the drop target from the cursor, but only while it is over some registered
		/// panel. First come 5-pixel bands inside the main control's left, right, top and bottom
		/// edges. Then come bands inside another panel's edges: 10 pixels, or 20 at the top. The
		/// frame shows the half of the target on the chosen side; otherwise the frame is the
		/// floating window at the dragged position.
		/// </summary>
		private void DrawDockFrame(Control DockControl)
		{
			int EntryIndex = CheckMouseWithinDockControl();
			// By default the frame has the size of the dragged panel's parent at the dragged
			// position, which is what a new floating window gets.
			Rectangle NewFrame = new Rectangle(m_ScreenCoords.X, m_ScreenCoords.Y, DockControl.Parent.Width, DockControl.Parent.Height);
			m_LastDockEntryIndex = -1;

			if (EntryIndex != -1)
			{ 
				DockableEntry DockEntry = (DockableEntry)m_DockableControls[EntryIndex];
				// With the main control at screen x 100, a cursor at x 102 selects the left edge
				// and a frame half the control's width. Main-control edges are tested before a
				// panel's own edges, so they win where the bands overlap.
				if ((Cursor.Position.X > m_MainControlScreenArea.Left) && (Cursor.Position.X < (m_MainControlScreenArea.Left + 5)))
				{
					m_CurrentDockStatus = DockStatus.Left;
					NewFrame = new Rectangle(m_MainControlScreenArea.Left, m_MainControlScreenArea.Top, (m_MainControlScreenArea.Width/2), m_MainControlScreenArea.Height);
				}
				else if ((Cursor.Position.X < (m_MainControlScreenArea.Left + m_MainControlScreenArea.Width)) && (Cursor.Position.X > ((m_MainControlScreenArea.Left + m_MainControlScreenArea.Width) - 5)))
				{
					m_CurrentDockStatus = DockStatus.Right;
					NewFrame = new Rectangle(m_MainControlScreenArea.Left + (m_MainControlScreenArea.Width/2), m_MainControlScreenArea.Top, (m_MainControlScreenArea.Width/2), m_MainControlScreenArea.Height);
				}
				else if ((Cursor.Position.Y > m_MainControlScreenArea.Top) && (Cursor.Position.Y < (m_MainControlScreenArea.Top + 5)))
				{
					m_CurrentDockStatus = DockStatus.Top;
					NewFrame = new Rectangle(m_MainControlScreenArea.Left, m_MainControlScreenArea.Top, m_MainControlScreenArea.Width, m_MainControlScreenArea.Height/2);
				}
				else if ((Cursor.Position.Y < (m_MainControlScreenArea.Top + m_MainControlScreenArea.Height)) && (Cursor.Position.Y > ((m_MainControlScreenArea.Top + m_MainControlScreenArea.Height) - 5)))
				{
					m_CurrentDockStatus = DockStatus.Bottom;
					NewFrame = new Rectangle(m_MainControlScreenArea.Left, m_MainControlScreenArea.Top + (m_MainControlScreenArea.Height/2), m_MainControlScreenArea.Width, m_MainControlScreenArea.Height/2);
				}
				else if (DockEntry.Control != DockControl)
				{
					//Make sure mouse is over the control region ...
					//Near the edges of individual dockable controls ...
					if ((Cursor.Position.X > DockEntry.ControlScreenArea.Left) && (Cursor.Position.X < (DockEntry.ControlScreenArea.Left + 10)))
					{
						m_CurrentDockStatus = DockStatus.Left;
						m_LastDockEntryIndex = EntryIndex;
						NewFrame = new Rectangle(DockEntry.ControlScreenArea.Left, DockEntry.ControlScreenArea.Top, DockEntry.ControlScreenArea.Width/2, DockEntry.ControlScreenArea.Height);
					}
					else if ((Cursor.Position.X < (DockEntry.ControlScreenArea.Left + DockEntry.ControlScreenArea.Width)) && (Cursor.Position.X > ((DockEntry.ControlScreenArea.Left + DockEntry.ControlScreenArea.Width) - 10)))
					{
						m_CurrentDockStatus = DockStatus.Right;
						m_LastDockEntryIndex = EntryIndex;
						NewFrame = new Rectangle(DockEntry.ControlScreenArea.Left + (DockEntry.ControlScreenArea.Width/2), DockEntry.ControlScreenArea.Top, DockEntry.ControlScreenArea.Width/2, DockEntry.ControlScreenArea.Height);
					}
					else if ((Cursor.Position.Y > DockEntry.ControlScreenArea.Top) && (Cursor.Position.Y < (DockEntry.ControlScreenArea.Top + 20)))
					{
						m_CurrentDockStatus = DockStatus.Top;
						m_LastDockEntryIndex = EntryIndex;
						NewFrame = new Rectangle(DockEntry.ControlScreenArea.Left, DockEntry.ControlScreenArea.Top, DockEntry.ControlScreenArea.Width, DockEntry.ControlScreenArea.Height/2);
					}
					else if ((Cursor.Position.Y < (DockEntry.ControlScreenArea.Top + DockEntry.ControlScreenArea.Height)) && (Cursor.Position.Y > ((DockEntry.ControlScreenArea.Top + DockEntry.ControlScreenArea.Height) - 10)))
					{
						m_CurrentDockStatus = DockStatus.Bottom;
						m_LastDockEntryIndex = EntryIndex;
						NewFrame = new Rectangle(DockEntry.ControlScreenArea.Left, DockEntry.ControlScreenArea.Top + (DockEntry.ControlScreenArea.Height/2), DockEntry.ControlScreenArea.Width, DockEntry.ControlScreenArea.Height/2);
					}
				}
				else
				{
					m_CurrentDockStatus = DockStatus.Undocked;
					NewFrame = new Rectangle(m_ScreenCoords.X, m_ScreenCoords.Y, DockControl.Parent.Width, DockControl.Parent.Height);
				}
			}
			else
			{
				m_CurrentDockStatus = DockStatus.Undocked;
				NewFrame = new Rectangle(m_ScreenCoords.X, m_ScreenCoords.Y, DockControl.Parent.Width, DockControl.Parent.Height);
			}
			// The previous frame is erased by drawing it again before the new one is drawn.
			if (!m_FirstFrameDraw)
			{
				ControlPaint.DrawReversibleFrame(m_LastDockFrame, Color.Black, FrameStyle.Thick);
			}
			ControlPaint.DrawReversibleFrame(NewFrame, Color.Black, FrameStyle.Thick);
			m_LastDockFrame = NewFrame;
		}
		/// <summary>
		/// Returns the first form child, in z-order, that is neither the overlay nor one of the six
		/// listed types. This is the root of the docking layout: a top-level container or a lone
		/// panel. It returns null when every child is excluded.
		/// </summary>
		private Control RetrieveMainControl()
		{
			foreach (Control C in m_MainApplicationForm.Controls)
			{
				if ((C.Name != "UnpinnedDock")  && 
					(C.GetType().Name != "UnpinnedDockIndicator") && 
					(C.GetType().Name != "CodeCompletionLabel") && 
					(C.GetType().Name != "CodeCompletionListView") &&
					(C.GetType().Name != "MenuStrip") &&
					(C.GetType().Name != "ToolBar") &&
					(C.GetType().Name != "StatusBar"))
				{
					return C;
				}
			}
			return null;
		}
		/// <summary>
		/// Records the normal bounds and recomputes each entry's screen origin and client area,
		/// then the form and main-control areas. If RetrieveMainControl returns null, the
		/// dereference throws and the empty catch leaves the previous form and main-control
		/// rectangles in place.
		/// </summary>
		private void UpdateAllDockEntries(object sender, EventArgs e)
		{
			if (m_MainApplicationForm.WindowState == FormWindowState.Normal)
			{
				m_LastMainFormSize = m_MainApplicationForm.Size;
				m_LastMainFormLocation = m_MainApplicationForm.Location;
			}
			for (int i = 0; i < m_DockableControls.Count; i++)
			{
				DockableEntry DockEntry = (DockableEntry)m_DockableControls[i];
				DockEntry.ScreenLocation = DockEntry.Control.PointToScreen(new Point(0, 0));
				DockEntry.ControlScreenArea = DockEntry.Control.RectangleToScreen(DockEntry.Control.ClientRectangle);
				m_DockableControls[i] = DockEntry;
			}
			try
			{
				Control MainControl = RetrieveMainControl();
				m_MainApplicationFormScreenArea = m_MainApplicationForm.RectangleToScreen(m_MainApplicationForm.ClientRectangle);
				m_MainControlScreenArea = MainControl.RectangleToScreen(MainControl.ClientRectangle);
			}
			catch
			{}
		}
		/// <summary>
		/// SizeChanged handler that refreshes only the sender's entry. It does nothing while
		/// splitter distances are being restored.
		/// </summary>
		private void UpdateDockEntry(object sender, EventArgs e)
		{
			if (!m_RestoringState)
			{
				Control SentCtrl = (Control)sender;
				for (int i = 0; i < m_DockableControls.Count; i++)
				{
					DockableEntry DockEntry = (DockableEntry)m_DockableControls[i];
					if (SentCtrl == DockEntry.Control)
					{
						DockEntry.ScreenLocation = SentCtrl.PointToScreen(new Point(0, 0));
						DockEntry.ControlScreenArea = SentCtrl.RectangleToScreen(SentCtrl.ClientRectangle);
						m_DockableControls[i] = DockEntry;
						break;
					}
				}
			}
		}
		/// <summary>
		/// Resize handler. It puts the menu strip, toolbar and status bar at the highest child
		/// indexes so they dock first, along the outer edges. It sizes the strips and overlay
		/// between the top offset and the status bar, narrows the main control for the strips,
		/// cancels any slide, and restacks the code-completion controls.
		/// </summary>
		private void UpdateMainApplicationFormScreenArea(object sender, EventArgs e)
		{
			try
			{
				Control MainControl = RetrieveMainControl();
				m_MainApplicationFormScreenArea = m_MainApplicationForm.RectangleToScreen(m_MainApplicationForm.ClientRectangle);
				m_AccumulatedOffset = 0;
				if (m_MenuStrip != null)
				{
					m_AccumulatedOffset = m_AccumulatedOffset + m_MenuStrip.Height;
					m_MainApplicationForm.Controls.SetChildIndex(m_MenuStrip, m_MainApplicationForm.Controls.Count - 1);
				}
				if (m_ToolBar != null)
				{
					m_AccumulatedOffset = m_AccumulatedOffset + m_ToolBar.Height;
					m_MainApplicationForm.Controls.SetChildIndex(m_ToolBar, m_MainApplicationForm.Controls.Count - 2);
				}
				if (m_StatusBar != null)
				{
					m_MainApplicationForm.Controls.SetChildIndex(m_StatusBar, m_MainApplicationForm.Controls.Count - 3);
				}
				if (m_LeftUnpinnedDockIndicator != null)
				{
					// For a 700-pixel client area, a 24-pixel menu, a 28-pixel toolbar and a
					// 22-pixel status bar, the strip is 626 pixels high and starts 52 pixels down.
					m_LeftUnpinnedDockIndicator.Height = (m_MainApplicationFormScreenArea.Height - m_AccumulatedOffset - m_StatusBarHeight);
					m_LeftUnpinnedDockIndicator.Top = m_AccumulatedOffset;
				}
				if (m_RightUnpinnedDockIndicator != null)
				{
					// The strip's left edge is the client width minus the strip width plus 3. With
					// a 984-pixel client area and a 25-pixel strip, that is 962.
					m_RightUnpinnedDockIndicator.Left = m_MainApplicationFormScreenArea.Width - (m_RightUnpinnedDockIndicator.Width - 3);
					m_UnpinnedDock.Left = m_RightUnpinnedDockIndicator.Left;
					m_RightUnpinnedDockIndicator.Height = (m_MainApplicationFormScreenArea.Height - m_AccumulatedOffset - m_StatusBarHeight);
					m_RightUnpinnedDockIndicator.Top = m_AccumulatedOffset;
					if (m_LeftUnpinnedDockIndicator == null)
					{
						MainControl.Width = m_MainApplicationForm.Width - (m_RightUnpinnedDockIndicator.Width + UNPINNED_RIGHT_PADDING);
					}
					else
					{
						// With both strips present, twice the right strip's width is subtracted
						// along with the padding.
						MainControl.Width = m_MainApplicationForm.Width - (m_RightUnpinnedDockIndicator.Width * 2 + UNPINNED_RIGHT_PADDING);
					}
				}
				m_MainControlScreenArea = MainControl.RectangleToScreen(MainControl.ClientRectangle);
				m_UnpinnedDock.Height = (m_MainApplicationFormScreenArea.Height - m_AccumulatedOffset - m_StatusBarHeight);
				m_UnpinnedDock.Top = m_AccumulatedOffset;
				// Any resize hides an open or moving overlay, since its position was computed for
				// the old size.
				CancelDockSlide();
				PlaceCodeCompletionAboveMainControl(MainControl);

				if (m_MainApplicationForm.WindowState == FormWindowState.Normal)
				{
					m_LastMainFormSize = m_MainApplicationForm.Size;
					m_LastMainFormLocation = m_MainApplicationForm.Location;
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Moves the two code-completion controls to the indexes just in front of the main control.
		/// With the main control at index 5, the label goes to 4 and the list to 3. Any exception
		/// is swallowed.
		/// </summary>
		private void PlaceCodeCompletionAboveMainControl(Control MainControl)
		{
			try
			{
				int CCtrlIndex = m_MainApplicationForm.Controls.GetChildIndex(MainControl);
				foreach (Control ControlCheck in m_MainApplicationForm.Controls)
				{
					if (ControlCheck.GetType().Name == "CodeCompletionLabel")
					{
						m_MainApplicationForm.Controls.SetChildIndex(ControlCheck, CCtrlIndex - 1);
						break;
					}
				}
				foreach (Control ControlCheck in m_MainApplicationForm.Controls)
				{
					if (ControlCheck.GetType().Name == "CodeCompletionListView")
					{
						m_MainApplicationForm.Controls.SetChildIndex(ControlCheck, CCtrlIndex - 2);
						break;
					}
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// A panel that is already floating only has its window moved to the frame's corner.
		/// Otherwise the panel loses its pin button, is marked undocked, and is shown in a new
		/// FloatingDock with the frame's bounds, with the window's drag and close events routed
		/// back here.
		/// </summary>
		private void DisplayNewFloatingDockControl(DockableControl DockControl)
		{
			if ((DockControl.Parent != null) && (DockControl.Parent.GetType().Name == "FloatingDock"))
			{
				DockControl.Parent.Left = m_LastDockFrame.Left;
				DockControl.Parent.Top = m_LastDockFrame.Top;

			}
			else
			{
				DockControl.DisplayPin = false;
				ChangeUndockedStatus(DockControl, true);
				FloatingDock NewDockForm = new FloatingDock(DockControl, this);
				NewDockForm.Location = new Point(m_LastDockFrame.Left, m_LastDockFrame.Top);
				NewDockForm.Size = new Size(m_LastDockFrame.Width, m_LastDockFrame.Height);
				NewDockForm.TitleBarSelected += new FormTitleBarSelectedEventHandler(RequestDockDrag);
				NewDockForm.UserDragging += new FormUserDraggingEventHandler(UserDragging);
				NewDockForm.UserStoppedDragging += new FormUserDragReleaseEventHandler(UserStoppedDragging);
				NewDockForm.UserClosed += new FormUserClosedEventHandler(UserClosed);
				NewDockForm.Show();
			}
			m_CurrentDockStatus = DockStatus.Undocked;
		}
		/// <summary>
		/// Handles a click on a strip's tab and is also called from code to simulate one. If the
		/// click is on the other side while either timer runs, the side being closed is reselected
		/// and slides shut with m_WaitForDockClose set. Otherwise the per-side handler toggles the
		/// overlay.
		/// </summary>
		private void UserSelectedUnpinnedItem(object sender, EventArgs e)
		{
			if (!m_WaitForDockClose)
			{
				UnpinnedDockIndicator TempInd = (UnpinnedDockIndicator)sender;
				TempInd.BringToFront();
				if (TempInd == m_LeftUnpinnedDockIndicator)
				{
					m_UnpinnedDockIndicatorSelected = UnpinnedDockIndicatorSelected.Left;
					//Code below handles the situation where another unpinned dock control
					//is currently showing or in motion to be removed. Basically, user
					//wants to show a different unpinned dock control without waiting for
					//the other one to slide out to give an more response interface ...
					if ((m_LastUnpinnedDockIndicatorSelected != m_UnpinnedDockIndicatorSelected) && (m_UnpinnedSlideTimer.Enabled || m_UnpinnedDelayCloseTimer.Enabled) == true)
					{
						m_UnpinnedDelayCloseTimer.Stop();
						StopSlideTimer();
						// The selection goes back to the right side because it is the right
						// overlay that must close first, moving right with +speed.
						m_UnpinnedDockIndicatorSelected = UnpinnedDockIndicatorSelected.Right;
						m_WaitForDockClose = true;
						m_SlidingIncrement = m_SlidingSpeed;
						StartSlideTimer();
					}
					else
					{
						UserSelectedLeftUnpinnedItem();
					}
				}
				else
				{
					m_UnpinnedDockIndicatorSelected = UnpinnedDockIndicatorSelected.Right;
					if ((m_LastUnpinnedDockIndicatorSelected != m_UnpinnedDockIndicatorSelected) && (m_UnpinnedSlideTimer.Enabled || m_UnpinnedDelayCloseTimer.Enabled) == true)
					{
						m_UnpinnedDelayCloseTimer.Stop();
						StopSlideTimer();
						m_UnpinnedDockIndicatorSelected = UnpinnedDockIndicatorSelected.Left;
						m_WaitForDockClose = true;
						m_SlidingIncrement = -m_SlidingSpeed;
						StartSlideTimer();
					}
					else
					{
						UserSelectedRightUnpinnedItem();
					}
				}
				// After a switch this records the side being closed, because the selection was
				// reassigned above.
				m_LastUnpinnedDockIndicatorSelected = m_UnpinnedDockIndicatorSelected;
			}
		}
		/// <summary>
		/// Three states are handled. When the overlay is idle and closed, it starts opening from
		/// the left and the strip takes the new selection. When it is idle and fully open, it
		/// starts closing. While it is still moving, it is turned to closing and flagged as
		/// interrupted.
		/// </summary>
		private void UserSelectedLeftUnpinnedItem()
		{
			//If user decides to set focus (not close the control but
			//keep it visible, we need to insure that the slide out
			//ceases ...
			m_UnpinnedDelayCloseTimer.Stop();
			if ((!m_UnpinnedSlideTimer.Enabled) &&
				(!m_DockSlideFullyExtended))
			{
				m_SlidingIncrement = m_SlidingSpeed;
				m_UnpinnedDock.Height = m_MainApplicationFormScreenArea.Height - m_AccumulatedOffset - m_StatusBarHeight;
				m_UnpinnedDock.UnpinnedDockStatus = UnpinnedDockIndicatorSelected.Left;
				m_LeftUnpinnedDockIndicator.SetNewSelection();
				StartSlideTimer();
				m_DockSlideInterrupted = false;
			}
			else if ((!m_UnpinnedSlideTimer.Enabled) && (m_DockSlideFullyExtended))
			{
				m_SlidingIncrement = -m_SlidingSpeed;
				StartSlideTimer();
			}
			else if (m_UnpinnedSlideTimer.Enabled)
			{
				// A slide in motion always switches to the closing direction, whichever way it was
				// moving.
				m_SlidingIncrement = -m_SlidingSpeed;
				m_DockSlideInterrupted = true;
				m_DockSlideFullyExtended = false;
			}
		}		
		
		/// <summary>
		/// The right side mirrors the left with opposite signs. It also sizes the overlay to a
		/// third of the form, so a 900-pixel form gives 300, and starts it at the strip's left
		/// edge.
		/// </summary>
		private void UserSelectedRightUnpinnedItem()
		{
			//If user decides to set focus (not close the control but
			//keep it visible, we need to insure that the slide out
			//ceases ...
			m_UnpinnedDelayCloseTimer.Stop();
			if ((!m_UnpinnedSlideTimer.Enabled) &&
				(!m_DockSlideFullyExtended))
			{
				m_SlidingIncrement = -m_SlidingSpeed;
				m_UnpinnedDock.Width = m_MainApplicationForm.Width / 3;
				m_UnpinnedDock.Left = m_MainApplicationForm.Width - m_RightUnpinnedDockIndicator.Width; 
				m_UnpinnedDock.Height = m_MainApplicationFormScreenArea.Height - m_AccumulatedOffset - m_StatusBarHeight;
				m_UnpinnedDock.UnpinnedDockStatus = UnpinnedDockIndicatorSelected.Right;
				m_RightUnpinnedDockIndicator.SetNewSelection();
				StartSlideTimer();
				m_DockSlideInterrupted = false;
			}
			else if ((!m_UnpinnedSlideTimer.Enabled) && (m_DockSlideFullyExtended))
			{
				m_SlidingIncrement = m_SlidingSpeed;
				StartSlideTimer();
			}
			else if (m_UnpinnedSlideTimer.Enabled)
			{
				m_SlidingIncrement = m_SlidingSpeed;
				m_DockSlideInterrupted = true;
				m_DockSlideFullyExtended = false;
			}
		}
		/// <summary>
		/// Writes the Undocked flag back into the entry. The control must be registered.
		/// </summary>
		private void ChangeUndockedStatus(Control DockCtrl, bool NewStatus)
		{
			DockableEntry TempEntry;
			int TempEntryPosition = GetDockEntryIndex(DockCtrl);
			TempEntry = ((DockableEntry)m_DockableControls[TempEntryPosition]);
			TempEntry.Undocked = NewStatus;
			m_DockableControls[TempEntryPosition] = TempEntry;
		}
		/// <summary>
		/// Closes a panel. A docked panel has its content released, leaves the layout and the list,
		/// and its title is recorded, all under a window lock. A floating panel's window is closed
		/// instead. A panel directly on the form matches no case in
		/// RemoveDockControlFromOldLocation and stays where it is.
		/// </summary>
		private void UserClosed(object sender, EventArgs e) 
		{
			DockableControl DockCtrl = (DockableControl)sender;
			if (DockCtrl.Parent.GetType().Name != "FloatingDock")
			{
				LockWindowUpdate(m_MainApplicationForm.Handle);
				DockCtrl.RemoveControl();
				RemoveDockControlFromOldLocation(DockCtrl);
				RemoveDockEntry(DockCtrl);
				RegisterClosedDockControl(DockCtrl.Title);
				LockWindowUpdate(System.IntPtr.Zero);
			}
			else
			{
				DockCtrl.RemoveControl();
				Form FloatingDock = (Form)DockCtrl.Parent;
				FloatingDock.Controls.Remove(DockCtrl);
				FloatingDock.Close();
				RegisterClosedDockControl(DockCtrl.Title);
				RemoveDockEntry(DockCtrl);
			}
		}
		/// <summary>
		/// Used when no strip exists yet. The strip and its dummy are added, and the overlay is
		/// added only once because both sides share it.
		/// </summary>
		private void CreateLeftUnpinnedDockIndicatorStyle1()
		{
			m_LeftUnpinnedDummyIndicator = new UnpinnedDockIndicator(m_MainApplicationForm, m_UnpinnedDock);
			m_LeftUnpinnedDummyIndicator.Dock = DockStyle.Left;
			m_LeftUnpinnedDockIndicator = new UnpinnedDockIndicator(m_MainApplicationForm, m_UnpinnedDock);
			m_LeftUnpinnedDockIndicator.UnpinnedItemSelected += new UnpinnedItemSelectedEventHandler(UserSelectedUnpinnedItem);
			m_LeftUnpinnedDockIndicator.NowEmpty += new NowEmptyEventHandler(UnpinnedDockIndicatorEmpty);
			m_MainApplicationForm.Controls.Add(m_LeftUnpinnedDockIndicator);
			m_MainApplicationForm.Controls.Add(m_LeftUnpinnedDummyIndicator);
			//The next control added will place it over another unpinned dock control
			//so we're adding in the following 'If' statement ...
			if (!m_MainApplicationForm.Controls.Contains(m_UnpinnedDock))
			{
				m_MainApplicationForm.Controls.Add(m_UnpinnedDock);
			}
			m_LeftDockUnpinnedVisible = true;
			// Index 0 draws the overlay above the rest. Bringing the strip to front then places
			// the strip above the overlay.
			m_MainApplicationForm.Controls.SetChildIndex(m_UnpinnedDock, 0);
			m_LeftUnpinnedDockIndicator.BringToFront();
			UpdateMainApplicationFormScreenArea(null, null);
		}
		/// <summary>
		/// Stops both timers, clears the waiting and extended flags, parks the overlay and clears
		/// each strip's selection. The interrupted and closing-from-exit flags are left as they
		/// are.
		/// </summary>
		private void CancelDockSlide()
		{
			StopSlideTimer();
			m_UnpinnedDelayCloseTimer.Stop();
			m_WaitForDockClose = false;
			m_DockSlideFullyExtended = false;
			m_UnpinnedDock.Left = -3000;
			if (m_LeftUnpinnedDockIndicator != null)
			{
				m_LeftUnpinnedDockIndicator.ClearLastSelectedControlReference();
			}
			if (m_RightUnpinnedDockIndicator != null)
			{
				m_RightUnpinnedDockIndicator.ClearLastSelectedControlReference();
			}
		}
		/// <summary>
		/// Used when the right strip already exists. The main control switches to Dock Left and
		/// leaves room for two strips, using the right strip's width for both.
		/// </summary>
		private void CreateLeftUnpinnedDockIndicatorStyle2()
		{
			Control MainControl = RetrieveMainControl();
			MainControl.Dock = DockStyle.Left;
			MainControl.Width = m_MainApplicationForm.Width - (m_RightUnpinnedDockIndicator.Width * 2 + UNPINNED_RIGHT_PADDING);
			m_LeftUnpinnedDummyIndicator = new UnpinnedDockIndicator(m_MainApplicationForm, m_UnpinnedDock);
			m_LeftUnpinnedDummyIndicator.Dock = DockStyle.Left;
			m_LeftUnpinnedDockIndicator = new UnpinnedDockIndicator(m_MainApplicationForm, m_UnpinnedDock);
			m_MainApplicationForm.Controls.Add(m_LeftUnpinnedDockIndicator);
			m_MainApplicationForm.Controls.Add(m_LeftUnpinnedDummyIndicator);
			//The next control added will place it over another unpinned dock control
			//so we're adding in the following 'If' statement ...
			if (!m_MainApplicationForm.Controls.Contains(m_UnpinnedDock))
			{
				m_MainApplicationForm.Controls.Add(m_UnpinnedDock);
			}
			m_LeftDockUnpinnedVisible = true;
			m_LeftUnpinnedDockIndicator.UnpinnedItemSelected += new UnpinnedItemSelectedEventHandler(UserSelectedUnpinnedItem);
			m_LeftUnpinnedDockIndicator.NowEmpty += new NowEmptyEventHandler(UnpinnedDockIndicatorEmpty);
			m_MainApplicationForm.Controls.SetChildIndex(m_UnpinnedDock, 0);
			m_LeftUnpinnedDockIndicator.BringToFront();
			UpdateMainApplicationFormScreenArea(null, null);
		}
		/// <summary>
		/// Places the right strip 3 pixels in from the client width minus its width. The main
		/// control becomes Dock Left with room for one strip, and the dummy fills what remains.
		/// </summary>
		private void CreateRightUnpinnedDockIndicatorStyle1()
		{
			Control MainControl = RetrieveMainControl();
			
			m_RightUnpinnedDummyIndicator = new UnpinnedDockIndicator(m_MainApplicationForm, m_UnpinnedDock);
			m_RightUnpinnedDummyIndicator.Dock = DockStyle.Fill;
			m_RightUnpinnedDockIndicator = new UnpinnedDockIndicator(m_MainApplicationForm, m_UnpinnedDock);			
			m_RightUnpinnedDockIndicator.Left = m_MainApplicationFormScreenArea.Width - (m_RightUnpinnedDockIndicator.Width - 3);
			m_RightUnpinnedDockIndicator.UnpinnedItemSelected += new UnpinnedItemSelectedEventHandler(UserSelectedUnpinnedItem);
			m_RightUnpinnedDockIndicator.NowEmpty += new NowEmptyEventHandler(UnpinnedDockIndicatorEmpty);
			m_MainApplicationForm.Controls.Add(m_RightUnpinnedDummyIndicator);
			m_MainApplicationForm.Controls.Add(m_RightUnpinnedDockIndicator);
			//The next control added will place it over another unpinned dock control
			//so we're adding in the following 'If' statement ...
			if (!m_MainApplicationForm.Controls.Contains(m_UnpinnedDock))
			{
				m_MainApplicationForm.Controls.Add(m_UnpinnedDock);
			}
			m_MainApplicationForm.Controls.SetChildIndex(m_UnpinnedDock, 0);
			m_RightUnpinnedDockIndicator.BringToFront();
			MainControl.Dock = DockStyle.Left;
			MainControl.Width = m_MainApplicationForm.Width - (m_RightUnpinnedDockIndicator.Width + UNPINNED_RIGHT_PADDING);
			m_RightDockUnpinnedVisible = true;
			UpdateMainApplicationFormScreenArea(null, null);
		}
		/// <summary>
		/// Same as Style1, except that the left strip also exists, so the main control leaves room
		/// for two strip widths.
		/// </summary>
		private void CreateRightUnpinnedDockIndicatorStyle2()
		{
			Control MainControl = RetrieveMainControl();
			m_RightUnpinnedDummyIndicator = new UnpinnedDockIndicator(m_MainApplicationForm, m_UnpinnedDock);
			m_RightUnpinnedDummyIndicator.Dock = DockStyle.Fill;
			m_RightUnpinnedDockIndicator = new UnpinnedDockIndicator(m_MainApplicationForm, m_UnpinnedDock);			
			m_RightUnpinnedDockIndicator.Left = m_MainApplicationFormScreenArea.Width - (m_RightUnpinnedDockIndicator.Width - 3);
			m_RightUnpinnedDockIndicator.UnpinnedItemSelected += new UnpinnedItemSelectedEventHandler(UserSelectedUnpinnedItem);
			m_RightUnpinnedDockIndicator.NowEmpty += new NowEmptyEventHandler(UnpinnedDockIndicatorEmpty);
			m_MainApplicationForm.Controls.Add(m_RightUnpinnedDummyIndicator);
			m_MainApplicationForm.Controls.Add(m_RightUnpinnedDockIndicator);
			//The next control added will place it over another unpinned dock control
			//so we're adding in the following 'If' statement ...
			if (!m_MainApplicationForm.Controls.Contains(m_UnpinnedDock))
			{
				m_MainApplicationForm.Controls.Add(m_UnpinnedDock);
			}
			m_MainApplicationForm.Controls.SetChildIndex(m_UnpinnedDock, 0);
			m_RightUnpinnedDockIndicator.BringToFront();
			MainControl.Dock = DockStyle.Left;
			MainControl.Width = m_MainApplicationForm.Width - (m_RightUnpinnedDockIndicator.Width * 2 + UNPINNED_RIGHT_PADDING);
			m_RightDockUnpinnedVisible = true;
			UpdateMainApplicationFormScreenArea(null, null);
		}
		// If we are coming from a load (load routine), some attributes such as
		// screen coordinate needs to be updated ...
		private void RestoreFromLoadLeftUnpinnedDockControl(DockableControl DockCtrl)
		{
			LockWindowUpdate(m_MainApplicationForm.Handle);
			// If the left strip already exists, nothing new is created.
			if ((!m_LeftDockUnpinnedVisible) && (!m_RightDockUnpinnedVisible))
			{
				CreateLeftUnpinnedDockIndicatorStyle1();
			}
			else if ((!m_LeftDockUnpinnedVisible) && (m_RightDockUnpinnedVisible))
			{
				CreateLeftUnpinnedDockIndicatorStyle2();
			}
			// AddDockControl gives a newly unpinned panel a third of the form; the width is read
			// first so a restored panel keeps its saved width.
			int SavedWidth = DockCtrl.Width;
			m_LeftUnpinnedDockIndicator.AddDockControl(DockCtrl);
			// AddDockControl gives a newly unpinned panel a third of the form; a restored one keeps
			// its saved width.
			DockCtrl.Width = SavedWidth;
			// Dropping the entry here is why the restore loop steps its index back after this
			// call.
			RemoveDockEntry(DockCtrl);
			UpdateAllDockEntries(null, null);
			LockWindowUpdate(System.IntPtr.Zero);
		}
		private void RestoreFromLoadRightUnpinnedDockControl(DockableControl DockCtrl)
		{
			LockWindowUpdate(m_MainApplicationForm.Handle);
			if ((!m_RightDockUnpinnedVisible) && (!m_LeftDockUnpinnedVisible))
			{
				CreateRightUnpinnedDockIndicatorStyle1();
			}
			else if ((!m_RightDockUnpinnedVisible) && (m_LeftDockUnpinnedVisible))
			{
				CreateRightUnpinnedDockIndicatorStyle2();
			}
			int SavedWidth = DockCtrl.Width;
			m_RightUnpinnedDockIndicator.AddDockControl(DockCtrl);
			DockCtrl.Width = SavedWidth;
			RemoveDockEntry(DockCtrl);
			UpdateAllDockEntries(null, null);
			LockWindowUpdate(System.IntPtr.Zero);
		}
		/// <summary>
		/// Moves a docked panel into a strip. The side is chosen by whether the panel's cached left
		/// edge lies in the left half of the form's client area: with the area spanning 0 to 1000,
		/// a panel starting at 499 goes left and one at 500 goes right. The strip is created first
		/// if needed.
		/// </summary>
		private void UserChangedPinStatus(object sender, EventArgs e)
		{
			LockWindowUpdate(m_MainApplicationForm.Handle);
			DockableControl DockCtrl = (DockableControl)sender;
			int TempEntryPosition = GetDockEntryIndex(DockCtrl);
			DockableEntry TempEntry = (DockableEntry)m_DockableControls[TempEntryPosition];
			// The panel leaves the layout before its content is released. The side test uses the
			// area cached before the move.
			RemoveDockControlFromOldLocation(DockCtrl);
			DockCtrl.RemoveControl();
			if (TempEntry.ControlScreenArea.Left < ((m_MainApplicationFormScreenArea.Width/2) + m_MainApplicationFormScreenArea.Left))
			{ 
				if ((!m_LeftDockUnpinnedVisible) && (!m_RightDockUnpinnedVisible))
				{
					CreateLeftUnpinnedDockIndicatorStyle1();
				}
				else if ((!m_LeftDockUnpinnedVisible) && (m_RightDockUnpinnedVisible))
				{
					CreateLeftUnpinnedDockIndicatorStyle2();
				}
				m_LeftUnpinnedDockIndicator.AddDockControl(DockCtrl);
			}
			else
			{
				if ((!m_RightDockUnpinnedVisible) && (!m_LeftDockUnpinnedVisible))
				{
					CreateRightUnpinnedDockIndicatorStyle1();
				}
				else if ((!m_RightDockUnpinnedVisible) && (m_LeftDockUnpinnedVisible))
				{
					CreateRightUnpinnedDockIndicatorStyle2();
				}
				m_RightUnpinnedDockIndicator.AddDockControl(DockCtrl); 
			}
			RemoveDockEntry(DockCtrl);
			UpdateAllDockEntries(null, null);
			LockWindowUpdate(System.IntPtr.Zero);
		}
		/// <summary>
		/// Random.Next excludes its upper bound, so names get a seven-digit number from 1,000,000
		/// to 8,999,999. Collisions are not checked.
		/// </summary>
		private int GenerateSplitContainerIDNumber()
		{
			return m_RndNumber.Next(1000000, 9000000);
		}
		/// <summary>
		/// Rebuilds the tree after parsing. Containers attach to the form or, by the name stored in
		/// their Tag, to a panel of another listed container, wherever that container sits in the
		/// list. Then each panel attaches to the form, a strip, a new floating window or a
		/// container panel. A container with an unknown parent name, or a panel number other than 1
		/// or 2, is left unattached.
		/// </summary>
		private void LinkAllSplitAndDockableControls()
		{
			for (int i = 0; i < m_SplitContainers.Count; i++)
			{
				SplitContainer TempSC = (SplitContainer)m_SplitContainers[i];
				RestoreSplitContainerExtraInfo RestoreInfo = (RestoreSplitContainerExtraInfo)TempSC.Tag;
				TempSC.Dock = DockStyle.Fill;
				// If parent is MainForm, add to MainApplicationForm ...
				if (RestoreInfo.ParentName == "MainForm")
				{
					m_MainApplicationForm.Controls.Add(TempSC);
				}
				// Otherwise, parent is some other split container ...
				else
				{
					for (int j = 0; j < m_SplitContainers.Count; j++)
					{
						SplitContainer CheckSC = (SplitContainer)m_SplitContainers[j];
						if (RestoreInfo.ParentName == CheckSC.Name)
						{
							if (RestoreInfo.Panel == 1)
							{
								CheckSC.Panel1.Controls.Add(TempSC);
								break;
							}
							else if (RestoreInfo.Panel == 2)
							{
								CheckSC.Panel2.Controls.Add(TempSC);
								break;
							}
							// The search stops at the first container with the matching name, even
							// when the panel number is invalid.
							break;
						}
					}
				}
			}
			for (int i = 0; i < m_DockableControls.Count; i++)
			{
				DockableEntry DockEntry = (DockableEntry)m_DockableControls[i];
				DockableControl CheckDC = DockEntry.Control;
				RestoreDockControlExtraInfo RestoreInfo = (RestoreDockControlExtraInfo)CheckDC.Tag;
				CheckDC.Dock = DockStyle.Fill;
				// If parent is MainForm, add to MainApplicationForm ...
				if (RestoreInfo.ParentName == "MainForm")
				{
					m_MainApplicationForm.Controls.Add(CheckDC);
				}
				else if (RestoreInfo.DockStatus == "LeftUnpinned")
				{
					// This call removes the entry from the list, so the entry that slides into
					// index i must be visited next.
					RestoreFromLoadLeftUnpinnedDockControl(CheckDC);
					//We just removed a dock control from the list of dockable
					//controls and added it to the unpinned dock indicator.
					//So need to lower index ...
					i--;
				}
				else if (RestoreInfo.DockStatus == "RightUnpinned")
				{
					RestoreFromLoadRightUnpinnedDockControl(CheckDC);
					//We just removed a dock control from the list of dockable
					//controls and added it to the unpinned dock indicator.
					//So need to lower index ...
					i--;
				}
				// If parent is floating dock, then create a new floating dock with
				// docking control. Because this was the parent, it was undocked.
				// Therefore, perform the same actions as when a user drags the control
				// to an undocked position ...
				else if (RestoreInfo.ParentName == "FloatingDock")
				{
					// The flag is set on the local copy and written back to the list further down.
					DockEntry.Undocked = true;
					CheckDC.DisplayPin = false;
					FloatingDock NewDockForm = new FloatingDock(CheckDC, this, CheckDC.Size, CheckDC.Location);
					NewDockForm.TitleBarSelected += new FormTitleBarSelectedEventHandler(RequestDockDrag);
					NewDockForm.UserDragging += new FormUserDraggingEventHandler(UserDragging);
					NewDockForm.UserStoppedDragging += new FormUserDragReleaseEventHandler(UserStoppedDragging);
					NewDockForm.UserClosed += new FormUserClosedEventHandler(UserClosed);
					NewDockForm.Show();
				}
				// Otherwise, parent is a split container ...
				else
				{
					for (int j = 0; j < m_SplitContainers.Count; j++)
					{
						SplitContainer CheckSC = (SplitContainer)m_SplitContainers[j];
						if (RestoreInfo.ParentName == CheckSC.Name)
						{
							if (RestoreInfo.Panel == 1)
							{
								CheckSC.Panel1.Controls.Add(CheckDC);
								break;
							}
							else 
							{
								// For panels, any panel number other than 1 goes to Panel2.
								CheckSC.Panel2.Controls.Add(CheckDC);
								break;
							}
						}
					}
				}
				// Unpinned entries have left the list, so index i may now hold a different entry
				// and must not be overwritten.
				if ((RestoreInfo.DockStatus != "LeftUnpinned") && (RestoreInfo.DockStatus != "RightUnpinned"))
				{
					//This ensures that the list of dockcontrols gets saved back down after
					//changing docking info. This eliminates possible bugs ...
					m_DockableControls[i] = DockEntry;
				}
			}
			UpdateAllDockEntries(null, null);
		}
		/// <summary>
		/// Applies saved distances in three passes: first the container directly on the form, then
		/// containers that hold another container in either panel, then the rest. Each pass removes
		/// what it sets, and the full list is restored from a snapshot afterwards. UpdateDockEntry
		/// is muted throughout.
		/// </summary>
		private void SetCorrectSplitterDist()
		{
			SplitContainer [] AllSplitContainers = new SplitContainer[m_SplitContainers.Count];
			m_SplitContainers.CopyTo(AllSplitContainers);
			try
			{
				m_RestoringState = true;
				//Attempt to set any split containers inside the top level main object.
				for (int i = 0; i < m_SplitContainers.Count; i++)
				{
					SplitContainer SC = (SplitContainer)m_SplitContainers[i];
					if (SC.Parent == m_MainApplicationForm)
					{ 
						RestoreSplitContainerExtraInfo SavedInfo = (RestoreSplitContainerExtraInfo)SC.Tag;
						SC.SplitterDistance = SavedInfo.Distance;
						m_SplitContainers.Remove(SC);
						break;
					}
				}
				//Attempt to set any split containers that are NOT inside the top level main object.
				for (int i = 0; i < m_SplitContainers.Count; i++)
				{
					SplitContainer SC = (SplitContainer)m_SplitContainers[i];
					// An empty panel makes Controls[0] throw, which goes to the catch that
					// restores the list.
					if ((SC.Panel1.Controls[0].GetType().Name == "SplitContainer") || (SC.Panel2.Controls[0].GetType().Name == "SplitContainer"))
					{ 
						RestoreSplitContainerExtraInfo SavedInfo = (RestoreSplitContainerExtraInfo)SC.Tag;
						SC.SplitterDistance = SavedInfo.Distance;
						m_SplitContainers.Remove(SC);
						i--;
					}
				}
				//Attempt to set the rest ...
				for (int i = 0; i < m_SplitContainers.Count; i++, i--)
				{
					SplitContainer SC = (SplitContainer)m_SplitContainers[i];
					RestoreSplitContainerExtraInfo SavedInfo = (RestoreSplitContainerExtraInfo)SC.Tag;
					SC.SplitterDistance = SavedInfo.Distance;
					m_SplitContainers.Remove(SC);
				}
				m_SplitContainers.AddRange(AllSplitContainers);
			}
			catch
			{
				m_SplitContainers.Clear();
				m_SplitContainers.AddRange(AllSplitContainers);
				MessageBox.Show("A critical error has occurred when attempting to set split container distance.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
			m_RestoringState = false;
		}
		public void Reset()
		{
			// The strips go first: emptying one re-lays the main control, which may be a dock
			// control that the loop below takes off the form.
			if (m_LeftUnpinnedDockIndicator != null)
			{
				m_LeftUnpinnedDockIndicator.Reset();
				m_LeftUnpinnedDockIndicator = null;
			}
			if (m_RightUnpinnedDockIndicator != null)
			{
				m_RightUnpinnedDockIndicator.Reset();
				m_RightUnpinnedDockIndicator = null;
			}
			// Panels on the form or in a floating window are detached here. Panels inside
			// containers leave with the form's controls cleared at the end.
			foreach (DockableEntry DockEntry in m_DockableControls)
			{
				DockableControl DockCtrl = DockEntry.Control;
				if (DockEntry.Control.Parent == m_MainApplicationForm)
				{
					m_MainApplicationForm.Controls.Remove(DockEntry.Control);
				}
				else if (DockEntry.Control.Parent.GetType().Name == "FloatingDock")
				{
					Form FloatingDock = (Form)DockEntry.Control.Parent;
					FloatingDock.Controls.Remove(DockEntry.Control);
					FloatingDock.Close();
				}
				DockCtrl.RemoveControl();
			}
			StopSlideTimer();
			m_UnpinnedDelayCloseTimer.Stop();
			m_DockableControls.Clear();
			m_SplitContainers.Clear();
			m_ClosedDockControls.Clear();
			m_SuccessfulRestorationOfState = false;
			m_RestoringState = false;
			m_WaitForDockClose = false;
			m_DockSlideClosingFromExit = false;
			m_DockSlideInterrupted = false;
			m_DockSlideFullyExtended = false;
			m_FirstFrameDraw = true;
			m_Dragged = false;
			m_LeftDockUnpinnedVisible = false;
			m_RightDockUnpinnedVisible = false;
			if (m_UnpinnedDock != null)
			{
				m_UnpinnedDock.Left = -3000;
				m_UnpinnedDock.RemoveControl();
			}
			// Clearing removes every child of the form, including the menu strip, toolbar, status
			// bar and overlay.
			m_MainApplicationForm.Controls.Clear();
		}
		/// <summary>
		/// Finds the first registered panel whose title equals the old control's Name and delegates
		/// the swap to it. Panels held in strips are not searched.
		/// </summary>
		public void SwapControl(Control NewControl, Control OldControl)
		{
			foreach (DockableEntry DockEntry in m_DockableControls)
			{
				DockableControl DockCtrl = DockEntry.Control;
				if (OldControl.Name == DockCtrl.Title)
				{
					DockCtrl.SwapControl(NewControl, OldControl);
					break;
				}
			}
		}
		/// <summary>
		/// Panels built by RestoreState have a name and title but no content. This matches each
		/// control by Name to a registered panel, then to a panel in the left strip, then in the
		/// right strip. A name with no match is recorded as closed, raising DockControlClosed each
		/// time.
		/// </summary>
		public void AddControlsToDockControls(Control [] ControlList)
		{
			bool Found;
			DockableControl DockCtrl;
			foreach (Control C in ControlList)
			{
				Found = false;
				foreach (DockableEntry DockEntry in m_DockableControls)
				{
					if (C.Name == DockEntry.Control.Name)
					{
						DockCtrl = DockEntry.Control;
						DockCtrl.AddControl(C);
						Found = true;
						break;
					}
				}
				if ((!Found) && (m_LeftUnpinnedDockIndicator != null))
				{
					foreach (DockableControl TempDockCtrl in m_LeftUnpinnedDockIndicator.DockControls)
					{
						if (TempDockCtrl.Title == C.Name)
						{
							m_LeftUnpinnedDockIndicator.AddControlToDockControl(TempDockCtrl.Title, C);
							Found = true;
							break;
						}
					}
				}
				if ((!Found) && (m_RightUnpinnedDockIndicator != null))
				{
					foreach (DockableControl TempDockCtrl in m_RightUnpinnedDockIndicator.DockControls)
					{
						if (TempDockCtrl.Title == C.Name)
						{
							m_RightUnpinnedDockIndicator.AddControlToDockControl(TempDockCtrl.Title, C);
							Found = true;
							break;
						}
					}
				}
				if (!Found)
				{
					RegisterClosedDockControl(C.Name);
				}
			}
		}
		/// <summary>
		/// Routes the panel's drag, resize, close and pin events to this manager and records
		/// whether it is floating. Its screen area stays unset until UpdateAllDockEntries runs.
		/// Registering the same panel twice adds a second entry and a second set of handlers.
		/// </summary>
		public void AddDockControl(DockableControl DockCtrl)
		{
			DockCtrl.TitleBarSelected += new TitleBarSelectedEventHandler(RequestDockDrag);
			DockCtrl.UserDragging += new UserDraggingEventHandler(UserDragging);					
			DockCtrl.UserStoppedDragging += new UserDragReleaseEventHandler(UserStoppedDragging); 
			DockCtrl.SizeChanged += new EventHandler(UpdateDockEntry);
			DockCtrl.UserClosed += new UserClosedEventHandler(UserClosed);
			DockCtrl.UserChangedPinStatus += new UserChangedPinStatusEventHandler(UserChangedPinStatus);
			DockableEntry NewEntry;
			NewEntry = new DockableEntry();
			NewEntry.Control = DockCtrl;
			if ((DockCtrl.Parent != null) && (DockCtrl.Parent.GetType().Name == "FloatingDock"))
			{
				NewEntry.Undocked = true;
			}
			else
			{
				NewEntry.Undocked = false;
			}
			NewEntry.ScreenLocation = DockCtrl.PointToScreen(new Point(0, 0));
			m_DockableControls.Add(NewEntry);
		}
		/// <summary>
		/// The container's name is always overwritten with a dash-formatted random ID.
		/// </summary>
		public void AddSplitContainer(SplitContainer SC)
		{
			SC.Name = "DynamicSplitContainerID-" + GenerateSplitContainerIDNumber().ToString();
			m_SplitContainers.Add(SC);
		}
		/// <summary>
		/// Call after RestoreState. The window state is applied first so splitter distances are set
		/// against the final size. The distances are applied only when restoring succeeded, and
		/// then the caches and strips are laid out.
		/// </summary>
		public void InitializeVisualState()
		{
			LockWindowUpdate(m_MainApplicationForm.Handle);
			m_MainApplicationForm.WindowState = m_InitialMainFormWindowState;
			if (m_SuccessfulRestorationOfState)
			{
				SetCorrectSplitterDist();
			}
			UpdateAllDockEntries(null, null);
			UpdateMainApplicationFormScreenArea(null, null);
			LockWindowUpdate(System.IntPtr.Zero);
		}
		/// <summary>
		/// Reopens a closed control as a floating panel named after it. One occurrence of its name
		/// leaves the closed-titles collection, listeners are notified, and the window opens
		/// centred on the screen.
		/// </summary>
		public void CreateNewFloatingDock(Control Ctrl)
		{
			DockableControl NewDock = new DockableControl();
			NewDock.Title = Ctrl.Name;
			NewDock.Name = Ctrl.Name; 
			NewDock.DisplayPin = false;
			NewDock.AddControl(Ctrl);
			AddDockControl(NewDock);
			ChangeUndockedStatus(NewDock, true);
			m_ClosedDockControls.Remove(Ctrl.Name);
			if (DockControlClosed != null)
			{
				DockControlClosed(null, null);
			}
			FloatingDock NewDockForm = new FloatingDock(NewDock, this);
			NewDockForm.StartPosition = FormStartPosition.CenterScreen;
			NewDockForm.TitleBarSelected += new FormTitleBarSelectedEventHandler(RequestDockDrag);
			NewDockForm.UserDragging += new FormUserDraggingEventHandler(UserDragging);
			NewDockForm.UserStoppedDragging += new FormUserDragReleaseEventHandler(UserStoppedDragging);
			NewDockForm.UserClosed += new FormUserClosedEventHandler(UserClosed);
			NewDockForm.Show();
			if (NewDock.ContainsTreeView)
			{
				NewDock.SetToolTip();
			}
		}
		/// <summary>
		/// Chooses an entry index with Random.Next(0, Count - 1) and sets that panel's Locked flag,
		/// which SaveState writes as status Locked. An empty list makes the call throw, because the
		/// upper bound falls below the lower.
		/// </summary>
		public void RandomLock()
		{
			Random RndNumber = new Random(); 
			int DockEntryPosition = RndNumber.Next(0, m_DockableControls.Count - 1);
			DockableEntry DockEntry = (DockableEntry)m_DockableControls[DockEntryPosition];
			DockableControl DockCtrl = DockEntry.Control;
			DockCtrl.Locked = true;
		}
		/// <summary>
		/// Writes three blocks: the main form, each panel in eight "Key : value" lines (Name,
		/// Status, Parent, Panel, Left, Top, Width, Height), and each container in five lines. Each
		/// value follows a colon and one space, which is what RestoreState's Substring after the
		/// last colon expects. A name that itself contains a colon would be cut at that colon when
		/// read back.
		/// </summary>
		public bool SaveState(FileIO DockState)
		{
			bool Success = false;
			try
			{
				DockState.WriteLineOfText("START OF MAIN FORM");
				// The stored normal bounds are written, so a maximized form saves its restore size
				// and position.
				DockState.WriteLineOfText("Left  : " + m_LastMainFormLocation.X);
				DockState.WriteLineOfText("Top   : " + m_LastMainFormLocation.Y);
				DockState.WriteLineOfText("Width : " + m_LastMainFormSize.Width);
				DockState.WriteLineOfText("Height: " + m_LastMainFormSize.Height);
				if (m_MainApplicationForm.WindowState == FormWindowState.Maximized)
				{
					DockState.WriteLineOfText("State : Maximized");
				}
				else if (m_MainApplicationForm.WindowState == FormWindowState.Normal)
				{
					DockState.WriteLineOfText("State : Normal");
				}
				else
				{
					DockState.WriteLineOfText("State : Minimized");
				}
				DockState.WriteLineOfText("END OF MAIN FORM");
				DockState.WriteLineOfText("START OF DOCKABLE CONTROLS");

				for (int i = 0; i < m_DockableControls.Count; i++)
				{
					DockableEntry DockEntry = (DockableEntry)m_DockableControls[i];
					DockableControl DockCtrl = DockEntry.Control;
					DockState.WriteLineOfText("Name  : " + DockEntry.Control.Name);
					// A panel directly on the form is saved with Left and Top as 0 and its own
					// size.
					if ((DockCtrl.Parent == m_MainApplicationForm) && (!DockCtrl.Locked))
					{
						DockState.WriteLineOfText("Status: Docked");
						DockState.WriteLineOfText("Parent: MainForm");
						DockState.WriteLineOfText("Panel : -1");
						DockState.WriteLineOfText("Left  : 0");
						DockState.WriteLineOfText("Top   : 0");
						DockState.WriteLineOfText("Width : " + DockEntry.Control.Width);
						DockState.WriteLineOfText("Height: " + DockEntry.Control.Height);
						continue;
					}
					else if ((DockCtrl.Parent == m_MainApplicationForm) && (DockCtrl.Locked))
					{
						DockState.WriteLineOfText("Status: Locked");
						DockState.WriteLineOfText("Parent: MainForm");
						DockState.WriteLineOfText("Panel : -1");  // Do not know which panel the dock is in.
						DockState.WriteLineOfText("Left  : 0");
						DockState.WriteLineOfText("Top   : 0");
						DockState.WriteLineOfText("Width : " + DockEntry.Control.Width);
						DockState.WriteLineOfText("Height: " + DockEntry.Control.Height);
						continue;
					}
					else if (DockCtrl.Parent.GetType().Name == "FloatingDock")
					{
						DockState.WriteLineOfText("Status: Undocked");
						DockState.WriteLineOfText("Parent: FloatingDock");
						DockState.WriteLineOfText("Panel : -1");
						DockState.WriteLineOfText("Left  : " + DockEntry.Control.Parent.Left);
						DockState.WriteLineOfText("Top   : " + DockEntry.Control.Parent.Top);
						DockState.WriteLineOfText("Width : " + DockEntry.Control.Parent.Width);
						DockState.WriteLineOfText("Height: " + DockEntry.Control.Parent.Height);
						continue;
					}
					else
					{
						// Any remaining panel is taken to sit in a splitter panel of a
						// SplitContainer. Its panel number is found by testing Panel1.
						SplitContainer TempSC = (SplitContainer)DockCtrl.Parent.Parent;
						if (DockCtrl.Locked)
						{
							DockState.WriteLineOfText("Status: Locked");
						}
						else
						{
							DockState.WriteLineOfText("Status: Docked");
						}
						DockState.WriteLineOfText("Parent: " + TempSC.Name);
						if (TempSC.Panel1.Controls.Contains(DockCtrl))
						{
							DockState.WriteLineOfText("Panel : 1");
						}
						else
						{
							DockState.WriteLineOfText("Panel : 2");
						}
						DockState.WriteLineOfText("Left  : 0");
						DockState.WriteLineOfText("Top   : 0");
						DockState.WriteLineOfText("Width : " + DockCtrl.Width);
						DockState.WriteLineOfText("Height: " + DockCtrl.Height);
					}
				}
				// Save the unpinned dockable controls too ...
				if (m_LeftUnpinnedDockIndicator != null)
				{
					for (int i = 0; i < m_LeftUnpinnedDockIndicator.DockControls.Count; i++)
					{
						DockableControl DockCtrl = (DockableControl)m_LeftUnpinnedDockIndicator.DockControls[i];
						DockState.WriteLineOfText("Name  : " + DockCtrl.Name);
						DockState.WriteLineOfText("Status: " + "LeftUnpinned");
						DockState.WriteLineOfText("Parent: None");
						DockState.WriteLineOfText("Panel : -1");
						DockState.WriteLineOfText("Left  : " + DockCtrl.Left);
						DockState.WriteLineOfText("Top   : " + DockCtrl.Top);
						DockState.WriteLineOfText("Width : " + DockCtrl.Width);
						DockState.WriteLineOfText("Height: " + DockCtrl.Height);
					}
				}
				if (m_RightUnpinnedDockIndicator != null)
				{
					for (int i = 0; i < m_RightUnpinnedDockIndicator.DockControls.Count; i++)
					{
						DockableControl DockCtrl = (DockableControl)m_RightUnpinnedDockIndicator.DockControls[i];
						DockState.WriteLineOfText("Name  : " + DockCtrl.Name);
						DockState.WriteLineOfText("Status: " + "RightUnpinned");
						DockState.WriteLineOfText("Parent: None");
						DockState.WriteLineOfText("Panel : -1");
						DockState.WriteLineOfText("Left  : " + DockCtrl.Left);
						DockState.WriteLineOfText("Top   : " + DockCtrl.Top);
						DockState.WriteLineOfText("Width : " + DockCtrl.Width);
						DockState.WriteLineOfText("Height: " + DockCtrl.Height);
					}
				}
				// Finished saving dockable controls ...
				DockState.WriteLineOfText("END OF DOCKABLE CONTROLS");
				DockState.WriteLineOfText("START OF SPLIT CONTAINERS");
				for (int i = 0; i < m_SplitContainers.Count; i++)
				{
					SplitContainer TempSC = (SplitContainer)m_SplitContainers[i];
					DockState.WriteLineOfText("Name       : " + TempSC.Name);
					// The enum's text is Horizontal or Vertical, which is what RestoreState
					// compares against.
					DockState.WriteLineOfText("Orientation: " + TempSC.Orientation);
					DockState.WriteLineOfText("Distance   : " + TempSC.SplitterDistance.ToString());
					// A container whose Parent has no parent sits directly on the top-level form.
					if (TempSC.Parent.Parent == null)
					{
						DockState.WriteLineOfText("Parent     : MainForm");
						DockState.WriteLineOfText("Panel      : -1");
					}
					else
					{
						DockState.WriteLineOfText("Parent     : " + TempSC.Parent.Parent.Name);
						SplitContainer ParentSC = (SplitContainer)TempSC.Parent.Parent;
						if (ParentSC.Panel1.Controls.Contains(TempSC))
						{
							DockState.WriteLineOfText("Panel      : 1");
						}
						else
						{
							DockState.WriteLineOfText("Panel      : 2");
						}
					}
				}
				DockState.WriteLineOfText("END OF SPLIT CONTAINERS");
				Success = true;
			}
			catch
			{
				MessageBox.Show("An error occurred when attempting to save the visual state of C#Studio.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				Success = false;
			}
			return Success;
		}
		/// <summary>
		/// Assigns the form and reads lines in the exact order SaveState writes them, skipping
		/// section headers without checking them. Form bounds are applied at once, while panels and
		/// containers are built with their saved placement in Tag and then linked. Any parse error
		/// clears both lists, shows a message and returns false.
		/// </summary>
		public bool RestoreState(FileIO DockState, Form MainApplicationForm)
		{
			m_SuccessfulRestorationOfState = false;
			this.MainApplicationForm = MainApplicationForm;
			try
			{
				string Value = "";
				string Line = DockState.ReadLineOfText();
				// Parse out the left location of main form ...
				Line = DockState.ReadLineOfText();
				// From two characters after the last colon to the end of the line. For "Left  :
				// 120" the colon is at index 6, so the value starts at 8 and reads "120".
				Value = Line.Substring(Line.LastIndexOf(":") + 2, Line.Length - (Line.LastIndexOf(":") + 2));
				m_MainApplicationForm.Left = Convert.ToInt32(Value);
				
				// Parse out the top location of the main form ...
				Line = DockState.ReadLineOfText();
				Value = Line.Substring(Line.LastIndexOf(":") + 2, Line.Length - (Line.LastIndexOf(":") + 2));
				m_MainApplicationForm.Top = Convert.ToInt32(Value);
				
				// Parse out the width of the main form ...
				Line = DockState.ReadLineOfText();
				Value = Line.Substring(Line.LastIndexOf(":") + 2, Line.Length - (Line.LastIndexOf(":") + 2));
				m_MainApplicationForm.Width = Convert.ToInt32(Value);

				// Parse out the height of main form ...
				Line = DockState.ReadLineOfText();
				Value = Line.Substring(Line.LastIndexOf(":") + 2, Line.Length - (Line.LastIndexOf(":") + 2));
				m_MainApplicationForm.Height = Convert.ToInt32(Value);
				m_LastMainFormLocation = m_MainApplicationForm.Location;
				m_LastMainFormSize = m_MainApplicationForm.Size;

				// Parse out window state (maximized, normal, minimized) of main form ...
				Line = DockState.ReadLineOfText();
				Value = Line.Substring(Line.LastIndexOf(":") + 2, Line.Length - (Line.LastIndexOf(":") + 2));
				if (Value == "Maximized")
				{
					m_InitialMainFormWindowState = FormWindowState.Maximized;
				}
				else if (Value == "Minimized")
				{
					m_InitialMainFormWindowState = FormWindowState.Minimized;
				}
				else
				{
					m_InitialMainFormWindowState = FormWindowState.Normal;
				}

				//Closing main form tag and start of dockable controls tag ...
				Line = DockState.ReadLineOfText();
				// These two reads consume the "END OF MAIN FORM" and "START OF DOCKABLE CONTROLS"
				// lines.
				Line = DockState.ReadLineOfText();
				
				while (true)
				{
					// A panel is created before the end tag is checked. The one made on the final
					// pass is never registered.
					DockableControl DockCtrl = new DockableControl();
					RestoreDockControlExtraInfo RestoreInfo;
					RestoreInfo = new RestoreDockControlExtraInfo();

					//Name of the docking control or ending tag ...
					Line = DockState.ReadLineOfText();
					if (Line == "END OF DOCKABLE CONTROLS")
					{
						break;
					}
					
					Value = Line.Substring(Line.LastIndexOf(":") + 2, Line.Length - (Line.LastIndexOf(":") + 2));
					DockCtrl.Name = Value;
					DockCtrl.Title = Value;
					Line = DockState.ReadLineOfText();
					Value = Line.Substring(Line.LastIndexOf(":") + 2, Line.Length - (Line.LastIndexOf(":") + 2));

					//Status for the dock control (docked (normal), undocked, or locked)
					RestoreInfo.DockStatus = Value;
					Line = DockState.ReadLineOfText();
					Value = Line.Substring(Line.LastIndexOf(":") + 2, Line.Length - (Line.LastIndexOf(":") + 2));
					//Parent for the docking control ...
					RestoreInfo.ParentName = Value;
					Line = DockState.ReadLineOfText();
					Value = Line.Substring(Line.LastIndexOf(":") + 2, Line.Length - (Line.LastIndexOf(":") + 2));
					//Panel the Docking control is in ...
					RestoreInfo.Panel = Convert.ToInt32(Value);
					Line = DockState.ReadLineOfText();
					Value = Line.Substring(Line.LastIndexOf(":") + 2, Line.Length - (Line.LastIndexOf(":") + 2));
					//X-Coordinate of the Dock Control (screen area) ...
					DockCtrl.Left = Convert.ToInt32(Value);
					Line = DockState.ReadLineOfText();
					Value = Line.Substring(Line.LastIndexOf(":") + 2, Line.Length - (Line.LastIndexOf(":") + 2));
					//Y-Coordinate of the Dock Control (screen area) ...
					DockCtrl.Top = Convert.ToInt32(Value);
					Line = DockState.ReadLineOfText();
					Value = Line.Substring(Line.LastIndexOf(":") + 2, Line.Length - (Line.LastIndexOf(":") + 2));
					//Dock Control's Width ...
					DockCtrl.Width = Convert.ToInt32(Value);
					Line = DockState.ReadLineOfText();
					Value = Line.Substring(Line.LastIndexOf(":") + 2, Line.Length - (Line.LastIndexOf(":") + 2));
					//Dock Controls's Height ...
					DockCtrl.Height = Convert.ToInt32(Value);
					// Now set the extra info value and add the docking control to the dockable entry ...
					DockCtrl.Tag = RestoreInfo;
					AddDockControl(DockCtrl);
					// The Locked flag is set after the panel is registered.
					if (RestoreInfo.DockStatus == "Locked")
					{
						DockCtrl.Locked = true;
					}
				}

				//Now read start of split containers tag ...
				Line = DockState.ReadLineOfText();

				while (true)
				{
					//Initialize new split container object ...
					SplitContainer SC = new SplitContainer();
					RestoreSplitContainerExtraInfo RestoreInfo;
					RestoreInfo = new RestoreSplitContainerExtraInfo();

					//Name of the split container or ending tag ...
					Line = DockState.ReadLineOfText();
					if (Line == "END OF SPLIT CONTAINERS")
					{
						//All split containers read, exit loop ...
						break;
					}
					//Split container name ...
					Value = Line.Substring(Line.LastIndexOf(":") + 2, Line.Length - (Line.LastIndexOf(":") + 2));
					SC.Name = Value;
					Line = DockState.ReadLineOfText();
					//Split container orientation ...
					Value = Line.Substring(Line.LastIndexOf(":") + 2, Line.Length - (Line.LastIndexOf(":") + 2));
					// Any value other than Horizontal gives a vertical split.
					if (Value == "Horizontal")
					{
						SC.Orientation = Orientation.Horizontal;
					}
					else
					{
						SC.Orientation = Orientation.Vertical;
					}
					Line = DockState.ReadLineOfText();
					//Split container distance ...
					Value = Line.Substring(Line.LastIndexOf(":") + 2, Line.Length - (Line.LastIndexOf(":") + 2));
					// The distance is kept in the Tag because the container has no size yet.
					// SetCorrectSplitterDist applies it later.
					RestoreInfo.Distance = Convert.ToInt32(Value);
					Line = DockState.ReadLineOfText();
					//Split container parent ...
					Value = Line.Substring(Line.LastIndexOf(":") + 2, Line.Length - (Line.LastIndexOf(":") + 2));
					RestoreInfo.ParentName = Value;
					Line = DockState.ReadLineOfText();
					//Split container panel (1 or 2) exists in parent ...
					Value = Line.Substring(Line.LastIndexOf(":") + 2, Line.Length - (Line.LastIndexOf(":") + 2));
					RestoreInfo.Panel = Convert.ToInt32(Value);
					SC.Tag = RestoreInfo;
					
					//Done with the split container restoration info. Save it to
					//the main form manager object ...
					m_SplitContainers.Add(SC);
				}
				// The flag is set before linking, and InitializeVisualState reads it to decide
				// whether to restore distances.
				m_SuccessfulRestorationOfState = true;
				LinkAllSplitAndDockableControls();
			}
			catch
			{
				// Both lists are cleared, while the form bounds already applied stay as they are.
				m_DockableControls.Clear();
				m_SplitContainers.Clear();
				MessageBox.Show("An error occurred when loading C#Studio visual state. Restoring to default.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
			return m_SuccessfulRestorationOfState;
		}
	}
}
