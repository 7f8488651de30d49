/*
 * A custom-painted tab strip with a three-way link: the TabPages collection raises an event when a
 * page is added, the control makes that page the one hosted child below the strip, and painting
 * lays out tab headers left to right from a first-visible index. Adding a page, clicking a header
 * and removing the selected tab all go through SwapTabPage, which hosts the page, records the
 * selection and raises SelectedIndexChanged. The scroll arrows move the first-visible index and
 * set a flag so the next paint keeps that index instead of recomputing it from the selected tab.
 * The close arrow only raises TabCloseRequest; a tab is removed only when RemoveSelectedTab is
 * called.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace TeldaLix.UserControls
{
	public delegate void SelectedIndexChangedEventHandler(Object Sender, EventArgs e);
	public delegate void TabCloseRequestEventHandler(Object Sender, EventArgs e);

	#region TabControl class
	internal class TabControl : System.Windows.Forms.UserControl
	{
		#region Class Attributes
		private int			m_TabPageYPos;
		/// <summary>
		/// OnPaint sets the first and last visible indices, and OnMouseDown hit-tests only that
		/// range, so a click uses the layout of the most recent paint.
		/// </summary>
		private int			m_FirstVisibleTabIndex;
		private int			m_LastVisibleTabIndex;
		/// <summary>
		/// -1 stands for no previous selection; OnMouseDown sets it and the close click resets it.
		/// </summary>
		private int			m_LastSelectedIndex = -1;
		private int			m_SelectedIndex;
		/// <summary>
		/// Recomputed on every paint as the room left of the left scroll arrow minus
		/// TAB_AREA_SPACING; with the designer location of 227 that gives 217 pixels.
		/// </summary>
		private int			m_TabAreaWidth;
		private int			m_BorderWidth;
		/// <summary>
		/// Set by scroll clicks and header clicks so the next OnPaint skips CalcVisibleStartTab,
		/// then cleared at the end of that paint.
		/// </summary>
		private bool		m_ButtonClicked;
		private TabPage		m_SelectedTab;
		private PanelIcon	m_pnlClose = new PanelIcon();
		private PanelIcon	m_pnlScrollRight = new PanelIcon();
		private PanelIcon	m_pnlScrollLeft = new PanelIcon();
		/// <summary>
		/// The constructor subscribes to TabPageAdded on this instance.
		/// </summary>
		private TabPages	m_TabPages = new TabPages();

		// Horizontal padding in pixels within tabs containing text
		const int HORIZONTAL_TEXT_PADDING		= 10;

		// Vertical padding in pixels within tabs containing text
		const int VERTICAL_TEXT_PADDING			= 5;

		// Text vertical draw offset
		const int VERTICAL_TEXT_OFFSET			= 3;

		// Text horizontal draw offset
		const int HORIZONTAL_TEXT_OFFSET		= 6;

		// Tab area spacing in pixels
		const int TAB_AREA_SPACING				= 10;

		// Selected tab fill spacing in pixels
		const int SELECTED_TAB_FILL_SPACING		= 1;

		// Selected tab fill height in pixels
		const int SELECTED_TAB_FILL_HEIGHT		= 3;

		// Height reduction of deselected tabs
		const int DESELECTED_TAB_HEIGHT_REDUCTION = 2;

		public event SelectedIndexChangedEventHandler SelectedIndexChanged;
		public event TabCloseRequestEventHandler TabCloseRequest;

		#endregion

		#region Constructor
		public TabControl()
		{	
			// This adds the three arrow panels as Controls 0 to 2, so SwapTabPage and the add
			// handler can treat index 3 as the hosted page.
			InitializeComponent();
		
			// This call is required by the Windows.Forms Designer.

			m_TabPages.TabPageAdded += new TabPageAddedEventHandler(this.m_TabPages_TabPageAdded);
		}
		#endregion

		#region Dispose
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region InitializeComponent
		private System.ComponentModel.IContainer components;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// m_pnlClose
			// 
			this.m_pnlClose.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.m_pnlClose.BackColor = System.Drawing.SystemColors.Control;
			this.m_pnlClose.ShapeOutline = new System.Drawing.Point[] {
																													 new Point(1, 1),
																													 new Point(10, 10),
																													 new Point(10, 1),
																													 new Point(1, 10)};
			this.m_pnlClose.ForeColor = System.Drawing.SystemColors.Control;
			this.m_pnlClose.Location = new System.Drawing.Point(259, 2);
			this.m_pnlClose.Name = "m_pnlClose";
			this.m_pnlClose.Size = new System.Drawing.Size(13, 13);
			this.m_pnlClose.TabIndex = 0;
			this.m_pnlClose.Click += new System.EventHandler(this.m_pnlClose_Click);
			// 
			// m_pnlScrollRight
			// 
			this.m_pnlScrollRight.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.m_pnlScrollRight.BackColor = System.Drawing.SystemColors.Control;
			this.m_pnlScrollRight.ShapeOutline = new System.Drawing.Point[] {
																															new Point(1, 1),
																															new Point(1, 10),
																															new Point(1, 10),
																															new Point(6, 10),
																															new Point(1, 1),
																															new Point(6, 1),
																															new Point(6, 1),
																															new Point(10, 5),
																															new Point(6, 10),
																															new Point(10, 6)};
			this.m_pnlScrollRight.ForeColor = System.Drawing.SystemColors.Control;
			this.m_pnlScrollRight.Location = new System.Drawing.Point(242, 2);
			this.m_pnlScrollRight.Name = "m_pnlScrollRight";
			this.m_pnlScrollRight.Size = new System.Drawing.Size(13, 13);
			this.m_pnlScrollRight.TabIndex = 1;
			this.m_pnlScrollRight.Click += new System.EventHandler(this.m_pnlScrollRight_Click);
			// 
			// m_pnlScrollLeft
			// 
			this.m_pnlScrollLeft.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.m_pnlScrollLeft.BackColor = System.Drawing.SystemColors.Control;
			this.m_pnlScrollLeft.ShapeOutline = new System.Drawing.Point[] {
																														  new Point(1, 5),
																														  new Point(5, 1),
																														  new Point(5, 1),
																														  new Point(10, 1),
																														  new Point(10, 1),
																														  new Point(10, 10),
																														  new Point(10, 10),
																														  new Point(5, 10),
																														  new Point(5, 10),
																														  new Point(1, 6)};
			this.m_pnlScrollLeft.ForeColor = System.Drawing.SystemColors.Control;
			this.m_pnlScrollLeft.Location = new System.Drawing.Point(227, 2);
			this.m_pnlScrollLeft.Name = "m_pnlScrollLeft";
			this.m_pnlScrollLeft.Size = new System.Drawing.Size(13, 13);
			this.m_pnlScrollLeft.TabIndex = 2;
			this.m_pnlScrollLeft.Click += new System.EventHandler(this.m_pnlScrollLeft_Click);
			// 
			// TabControl
			// 
			this.Controls.Add(this.m_pnlScrollLeft);
			this.Controls.Add(this.m_pnlScrollRight);
			this.Controls.Add(this.m_pnlClose);
			this.SetStyle ( ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			this.Name = "TabControl";
			this.Size = new System.Drawing.Size(277, 150);
			this.ResumeLayout(false);

		}
		#endregion

		#region Properties
		/// <summary>
		/// Subtracted from width and height when SwapTabPage sizes a page; a change takes effect at
		/// the next swap.
		/// </summary>
		public int BorderWidth
		{
			get { return m_BorderWidth; }
			set { m_BorderWidth = value; }
		}

		public int TabCount
		{
			get { return m_TabPages.Count; }
		}
		public int LastSelectedIndex
		{
			get { return m_LastSelectedIndex ; }
		}
		/// <summary>
		/// The setter clears Selected on the page at the old index before hosting the new one, so
		/// both indices must be valid in m_TabPages.
		/// </summary>
		public int SelectedIndex
		{
			get { return m_SelectedIndex;   }
			set 
			{ 
				m_TabPages[m_SelectedIndex].Selected = false;
				m_SelectedIndex = value;
				SwapTabPage(m_TabPages[m_SelectedIndex]);
				this.Invalidate();
			}
		}

		public TabPages TabPages
		{
			get { return this.m_TabPages; }
			set { this.m_TabPages = value ; }
		}

		/// <summary>
		/// The setter only stores the reference; it neither hosts the page nor changes any Selected
		/// flag.
		/// </summary>
		public TabPage SelectedTab
		{
			get { return m_SelectedTab; }
			set { m_SelectedTab = value; }
		}
		#endregion Properties

		#region Draw Tab Area
		protected override void OnPaint(PaintEventArgs e)
		{
			m_TabAreaWidth = m_pnlScrollLeft.Left -  TAB_AREA_SPACING;
			if (m_TabPages.Count > 0)
			{
				// Keeps a scrolled or clicked position for this one paint; otherwise the start tab
				// follows the selected tab.
				if ( !m_ButtonClicked )
				{
					CalcVisibleStartTab();
				}
			}
			m_ButtonClicked = false;

			// Create the Graphics object we do our drawing through.
			Graphics		g = e.Graphics;
			int XPos = 0;

			SolidBrush	SelectedTabInterior	= new SolidBrush ( System.Drawing.SystemColors.Info );
			SolidBrush	DeselectedTabInterior	= new SolidBrush ( System.Drawing.SystemColors.ControlLight );
			Pen			SelectedTabOutline	= new Pen ( System.Drawing.SystemColors.Info );

			// Determine whether we need to enable the left scroll button
			if ( m_FirstVisibleTabIndex > 0 )
				m_pnlScrollLeft.Enabled = true;
			
			else
				m_pnlScrollLeft.Enabled = false;
			// The separator and m_TabPageYPos use the first page's TabHeight for the whole strip.
			if (m_TabPages.Count > 0)
			{
				TabPage Page = m_TabPages[0];
				g.DrawLine(Pens.Black, new Point(0, Page.TabHeight), new Point(this.Width, Page.TabHeight));
				m_TabPageYPos = Page.TabHeight + 1;
			}

			// Paint the last tab on the right if we are all scrolled to the end
			if (m_FirstVisibleTabIndex == m_TabPages.Count && m_TabPages.Count > 0)
			{
				TabPage Page = m_TabPages[m_TabPages.Count - 1];
				int TempTabWidth = Page.TabWidth;
				Page.TabWidth = m_TabAreaWidth;
				DrawTab ( g, Page, XPos, SelectedTabInterior, DeselectedTabInterior, SelectedTabOutline );
				Page.TabWidth = TempTabWidth;
			}
			else
			{
				// Example with a 217 pixel area and widths 80, 90, 70: the first two are drawn
				// (XPos 170), then 170 + 70 > 217 on a tab that is not first, so the last visible
				// index is 1 and the right arrow is enabled.
				for ( int i = m_FirstVisibleTabIndex ; i < m_TabPages.Count ; i ++ )
				{
					TabPage Page = m_TabPages[i];
					if ( XPos + Page.TabWidth > m_TabAreaWidth)
					{
						// A first tab wider than the area is clipped to the area width so at least
						// one tab shows; the right arrow stays off only if it is the last page.
						if ( i == m_FirstVisibleTabIndex)
						{
							int TempTabWidth = Page.TabWidth;
							Page.TabWidth = m_TabAreaWidth;
							DrawTab ( g, Page, XPos, SelectedTabInterior, DeselectedTabInterior, SelectedTabOutline );
							Page.TabWidth = TempTabWidth;
							m_LastVisibleTabIndex = i;
							if (m_FirstVisibleTabIndex == m_TabPages.Count - 1)
								m_pnlScrollRight.Enabled = false;
							else
								m_pnlScrollRight.Enabled = true;
							break;
						}
						else
						{
							m_LastVisibleTabIndex = i-1;
							m_pnlScrollRight.Enabled = true;
							break;
						}
					}
					else
					{

						// Each tab that fits turns the right arrow off, so it stays off when all
						// remaining tabs fit.
						m_pnlScrollRight.Enabled = false;

					}
					m_LastVisibleTabIndex = i;

					DrawTab ( g, Page, XPos, SelectedTabInterior, DeselectedTabInterior, SelectedTabOutline );
					XPos += Page.TabWidth;
				}
			}

			DeselectedTabInterior.Dispose();
			SelectedTabInterior.Dispose();
			SelectedTabOutline.Dispose();

			base.OnPaint ( e );
		}
		#endregion

		#region DrawTab
		/// <summary>
		/// The selected header starts at y 1 at full height, and a line in the Info colour over the
		/// separator joins it to the page; deselected headers start at y 2 and are two pixels
		/// shorter. Text is inset by 6 pixels and trimmed with a path ellipsis.
		/// </summary>
		private void DrawTab ( Graphics g, TabPage Page, int XPos, SolidBrush SelectedTabInterior, SolidBrush DeselectedTabInterior, Pen SelectedTabOutline )
		{
			StringFormat StringFormat = new StringFormat();
			StringFormat.Trimming = StringTrimming.EllipsisPath;
			StringFormat.FormatFlags = StringFormatFlags.LineLimit;
			
			// Draw the tab the depending on whether the tab is selected
			if ( Page.Selected )
			{
				Rectangle rect = new Rectangle(new Point(XPos, 1),new Size( Page.TabWidth ,Page.TabHeight ));
				g.FillRectangle(SelectedTabInterior,rect);
				g.DrawRectangle(Pens.Black , rect);
				g.DrawLine( SelectedTabOutline, new Point(XPos, Page.TabHeight), new Point(XPos + Page.TabWidth, Page.TabHeight));
				// Draw the tab text
				g.DrawString(Page.Text, Font, Brushes.Black, new RectangleF(new Point(XPos + HORIZONTAL_TEXT_OFFSET, VERTICAL_TEXT_OFFSET), new Size(Page.TabWidth - 6, Page.TabHeight)), StringFormat);
				// Finally store the position of the selected tabs boundary for hit detection purposes
				Page.TabBoundary = rect;
				// This only enables the close arrow; it is disabled in
				// ManageCloseButtonVisualStatus when a non-closable page is swapped in.
				if (Page.CanClose)
					m_pnlClose.Enabled = true;
			}
			else
			{

				Rectangle rect = new Rectangle(new Point(XPos, 2), new Size( Page.TabWidth ,Page.TabHeight-DESELECTED_TAB_HEIGHT_REDUCTION));
				g.FillRectangle(DeselectedTabInterior,rect);
				g.DrawRectangle(Pens.Black , rect);
				// Draw the tab text
				g.DrawString(Page.Text, Font, Brushes.Black, new RectangleF(new Point(XPos + HORIZONTAL_TEXT_OFFSET, VERTICAL_TEXT_OFFSET), new Size(Page.TabWidth - 6, Page.TabHeight)), StringFormat);
				// Finally store the position of the tabs boundary for hit detection purposes
				Page.TabBoundary = rect;
			}
		}
		#endregion DrawTab

		#region MouseDown
		/// <summary>
		/// Only the left button counts, and clicking the already selected header does nothing;
		/// every page is deselected before SwapTabPage selects the clicked one.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if ( m_TabPages.Count > 0 )
				{
					// Test for mouse click on a tab
					for ( int i = m_FirstVisibleTabIndex ; i <= m_LastVisibleTabIndex ; i ++ )
					{
						TabPage Page = m_TabPages[i];
						if (Page.TabBoundary.Contains(new Point(e.X, e.Y)) && !Page.Selected)
						{
							m_LastSelectedIndex = m_SelectedIndex;
							foreach(TabPage p in m_TabPages)
								p.Selected=false;
							m_ButtonClicked = true;
							SwapTabPage(Page);
							this.Invalidate();
						}
					}
				}
			}
			base.OnMouseDown(e);
		}
		#endregion MouseDown

		#region Remove the selected tab
		/// <summary>
		/// The selected closable page is first replaced by its previous neighbour, or else its next
		/// one, so a neighbour is hosted before the removal; the index is then looked up again
		/// because RemoveAt shifts later items. Example: with pages 0 to 2 and page 0 selected,
		/// page 1 is swapped in and its index becomes 0 after the removal.
		/// </summary>
		public void RemoveSelectedTab()
		{
			for ( int i = 0 ; i < m_TabPages.Count ; i ++ )
			{
				TabPage Page = m_TabPages[i];
				if (Page.Selected == true && Page.CanClose == true)
				{
					if ( i > 0 )
					{
						SwapTabPage(m_TabPages[i - 1]);
					}
					else if ( i < m_TabPages.Count - 1 )
					{
						SwapTabPage(m_TabPages[i + 1]);
					}
					else
					{
						// Removing the last page leaves no page to swap in, so its control is
						// taken off directly and the selection cleared.
						this.Controls.Remove(Page);
						m_SelectedTab = null;
					}
					m_TabPages.RemoveAt(i);
					if ( m_SelectedTab != null )
						m_SelectedIndex = m_TabPages.IndexOf(m_SelectedTab);
					
					if (m_TabPages.Count == 0)
						m_pnlClose.Enabled = false;

					// The start tab is recomputed only when scrolled, since a start of 0 still
					// holds after a removal.
					if ( m_FirstVisibleTabIndex > 0 )
						CalcVisibleStartTab();

					this.Invalidate();
				}
			}
		}
		#endregion Remove the selected tab

		#region Close Button Clicked
		/// <summary>
		/// EventArgs is passed as null; closing is left to the handler, which can call
		/// RemoveSelectedTab.
		/// </summary>
		private void m_pnlClose_Click(object sender, System.EventArgs e)
		{
			m_LastSelectedIndex = -1;
			if( TabCloseRequest != null)
				TabCloseRequest(this,null);

		}
		#endregion Close Button Clicked

		#region Instance a tab page
		/// <summary>
		/// With the three arrow panels at 0 to 2, a count of 4 means a page is hosted at index 3
		/// and is removed first. Example: a 277 by 150 control with TabHeight 23 and border 0 gives
		/// a page at y 24 sized 277 by 126. Selected is not cleared on other pages here; callers do
		/// that.
		/// </summary>
		private void SwapTabPage(TabPage Page)
		{
			// Remove any existing page
			if ( this.Controls.Count == 4 )
				this.Controls.RemoveAt(3);

			// Place the new tab at the front
			Page.Selected = true;
			Page.Left = 0;
			Page.Top = Page.TabHeight + 1;
			Page.Width  = this.Width - m_BorderWidth;
			Page.Height = this.Height - m_BorderWidth - (Page.TabHeight + 1);
			Page.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.Controls.Add(Page);
			m_SelectedTab = Page;
			m_SelectedIndex = m_TabPages.IndexOf(Page);

			ManageCloseButtonVisualStatus ( Page );

			if(SelectedIndexChanged != null)
				SelectedIndexChanged(this,null);
		}
		#endregion Instance a tab page

		#region Set the background of the close button
		public void SetCloseBackground()
		{
		}
		#endregion Set the background of the close button

		#region Manage the visual status of the close button
		private void ManageCloseButtonVisualStatus ( TabPage Page )
		{
			if ( Page.CanClose == true )
				m_pnlClose.Enabled = true;

			else
				m_pnlClose.Enabled = false;
		}
		#endregion Manage the visual status of the close button

		#region Handle the pages added event
		/// <summary>
		/// The page just added is the last item, because TabPages.Add raises the event after
		/// appending. Assigning SelectedIndex runs SwapTabPage, which removes the page added here
		/// at index 3 and adds it back with its position and size set.
		/// </summary>
		private void m_TabPages_TabPageAdded(object sender, EventArgs e)
		{
			// Remove any existing page
			if ( this.Controls.Count == 4 )
				this.Controls.RemoveAt(3);

			// Add the new page at the front
			TabPage NewPage =  m_TabPages[m_TabPages.Count - 1];
			NewPage.TabTextChanged +=new TabTextChangedEventHandler(this.Page_TabTextChanged);
			ManageCloseButtonVisualStatus ( NewPage );
			this.Controls.Add ( NewPage );
			m_SelectedTab = NewPage;
			SelectedIndex = m_TabPages.IndexOf(NewPage);
			this.Invalidate();
		}
		#endregion Handle the pages added event

		#region Handle the text changed event of any contained tabpage controls
		/// <summary>
		/// New text changes the measured header width, so the start tab is recomputed before
		/// repainting.
		/// </summary>
		private void Page_TabTextChanged(object sender, System.EventArgs e)
		{
			CalcVisibleStartTab();
			this.Invalidate();
		}
		#endregion Handle the text changed event of any contained tabpage controls

		#region Calculate starting visible tab index
		/// <summary>
		/// Walks back from the selected tab adding widths until one does not fit; the start is the
		/// tab after it, or the selected tab itself if that alone is too wide, and 0 when nothing
		/// is selected. Example: area 217, widths 80, 90, 70, third tab selected: 70, then 160,
		/// then 240 &gt; 217 at index 0, so the start is 1. It uses m_TabAreaWidth from the last
		/// paint.
		/// </summary>
		private void CalcVisibleStartTab()
		{
			int	XPos = 0;
			m_FirstVisibleTabIndex = 0;
			// If there is not enough space to display the tabs then start to display the tabs
			// from the selected tab
			for ( int i = 0 ; i < m_TabPages.Count ; i ++ )
			{
				TabPage Page = m_TabPages[i];
				if (Page.Selected == true)
				{
					// Count backwards from the selected tab until we reach the end
					for ( int j = i; j >= 0  ; j -- )
					{
						TabPage p = m_TabPages[j];
						if ( p.TabWidth + XPos > m_TabAreaWidth )
						{
							if ( j == i )
							{
								m_FirstVisibleTabIndex = j;
								break;
							}
							else
							{
								m_FirstVisibleTabIndex = j + 1;
								break;
							}
						}
						XPos += p.TabWidth;
					}
					break;
				}
			}
		}
		#endregion Calculate starting visible tab index

		#region Left scroll button clicked
		/// <summary>
		/// Refresh paints at once, and the flag makes that paint keep the new index; the arrow's
		/// enabled state is set during paint.
		/// </summary>
		private void m_pnlScrollLeft_Click(object sender, System.EventArgs e)
		{
			m_ButtonClicked = true;
			m_FirstVisibleTabIndex--;

			Refresh();
		}
		#endregion Left scroll button clicked

		#region Right scroll button clicked
		private void m_pnlScrollRight_Click(object sender, System.EventArgs e)
		{
			m_ButtonClicked = true;
			m_FirstVisibleTabIndex++;

			Refresh();
		}
		#endregion Right scroll button clicked
	}
	#endregion TabControl class

	#region TabPage class
	/// <summary>
	/// A Panel whose Text setter measures its header size for the strip.
	/// </summary>
	public class	TabPage : Panel
	{	
		#region Attributes
		private bool					m_Selected;
		/// <summary>
		/// Pages can be closed unless a constructor or the property says otherwise.
		/// </summary>
		private bool					m_CanClose= true;
		private Rectangle	 			m_TabBoundary;
		private int						m_TabWidth;
		private int						m_TabHeight;
		#endregion Attributes

		public event TabTextChangedEventHandler TabTextChanged;

		public TabPage()
		{
		}

		public TabPage ( string Text, object Tag)
		{
			this.Text = Text;
			this.Tag = Tag;
		}

		public TabPage ( string Text, object Tag, bool CanClose)
		{
			this.Text =  Text ;
			this.Tag = Tag;
			this.CanClose = CanClose;
		}

		#region Properties
		public bool Selected
		{
			get { return m_Selected; } set { m_Selected = value; }
		}

		public bool CanClose
		{
			get { return m_CanClose; } 
			set { m_CanClose = value; }
		}
		/// <summary>
		/// Declared without override, so the measuring runs only when Text is set through a TabPage
		/// reference, as the constructors do. Height is the measured height of "X" plus 10 and
		/// width is the text width plus 10, both cast to int; a text measuring 52.7 wide gives 62.
		/// </summary>
		public string Text
		{
			get  { return base.Text; }
			set 
			{ 
				base.Text = value;
				// Create a dummy Graphics object for calculating tab dimensions
				SizeF SizeF;
				Graphics G = this.CreateGraphics();

				// Calculate the height of the tab
				SizeF = G.MeasureString("X",Font);
				m_TabHeight = (int)SizeF.Height + 10;

				// Calculate the width of the tab
				SizeF = G.MeasureString(base.Text, Font);
				m_TabWidth = (int)SizeF.Width + 10;

				if (TabTextChanged != null)
					TabTextChanged(this, null);
			}
		}
		/// <summary>
		/// OnPaint overwrites this for a moment to stretch a tab and then restores it.
		/// </summary>
		public int TabWidth
		{
			get  { return m_TabWidth; }
			set { m_TabWidth = value;}
		}
		public int TabHeight
		{
			get { return m_TabHeight; }
			set { m_TabHeight	= value; }
		}
		/// <summary>
		/// Written by DrawTab on each paint and read by OnMouseDown for hit tests.
		/// </summary>
		public Rectangle TabBoundary
		{
			get { return m_TabBoundary; }
			set { m_TabBoundary = value; }
		}
		#endregion Properties
	}

	public delegate void TabTextChangedEventHandler ( Object Sender, EventArgs e );
	#endregion TabPage class

	#region TabPages class
	public delegate void TabPageAddedEventHandler ( Object Sender, EventArgs e );
	/// <summary>
	/// Add is declared without override, so its type check and event run only when called through a
	/// TabPages reference.
	/// </summary>
	public class TabPages : System.Collections.ArrayList
	{
		public event TabPageAddedEventHandler TabPageAdded;
		public TabPages()
		{
		}

		#region Property accessors
		/// <summary>
		/// The cast throws InvalidCastException if a stored item is not a TabPage.
		/// </summary>
		public TabPage this[int Index] 
		{ 
			get { return (TabPage)base[Index]; } 
			set { base[Index] = value; } 
		}
		#endregion
		#region Add
		/// <summary>
		/// Add one item to the ArrayList which must be of the correct type
		/// </summary>
		/// <param name="Item">Object to add.  Must be type of TeldaLix.UserControls.TabPage</param>
		/// <returns>The number of items in the array</returns>
		public int  Add ( object Item)
		{
			// An exact full-name match, so subclasses of TabPage are rejected; a null item throws
			// when GetType is called.
			if ( Item.GetType().FullName != "TeldaLix.UserControls.TabPage" )
				throw new System.Exception ( "Only TabPages can be added to the TabControl" );
			
			// Set the new tab as selected and all the others as unselected
			TabPage NewPage = (TabPage)Item;
			// The new page is not in the list yet, so the loop deselects only existing pages.
			NewPage.Selected = true;
			foreach ( TabPage t in this )
				t.Selected = false;

			base.Add(NewPage);

			if ( TabPageAdded != null )
				TabPageAdded(this,null);

			// Returns the new count, one more than the new page's index.
			return this.Count;
		}
		#endregion
	}
	#endregion TabPages class
}
