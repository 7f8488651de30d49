/*
 * Shows a scrollable table of project files, one row per path that exists on disk, with name,
 * date-modified and directory columns. Controls holds the three header labels at indexes 0 to 2,
 * then three cells for each row in the same order. ResizeList depends on that layout, stepping by
 * 3 to find each column. RefreshList rebuilds everything in a fixed order: clear, re-add headers,
 * sort by last write time, add rows, then resize. Setting Items alone does not redraw the table.
 * Clicking a name stores that row's full path in ProjectSelected and raises SelectedProject.
 */
namespace TeldaLix.FormControls
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.IO;

	/// <summary>
	/// A list grid control that can be used as a friendly-name replacement of projects on the most-recently-used (MRU) window.
	/// </summary>
	internal class ListGrid : Panel
	{
		#region Variable Declarations
		private const int LEFT_PADDING = 0;
		private const int TOP_PADDING = 0;
		private const int RIGHT_PADDING = 1;
		/// <summary>
		/// Extra width added to a column after measuring its widest text, so the text does not
		/// touch the cell border.
		/// </summary>
		private const int COLUMN_TEXT_TRAILING_EDGE_PADDING = 10;
		private Label m_NameHeaderLbl = new Label();
		private Label m_DateHeaderLbl = new Label();
		private Label m_DirectoryHeaderLbl = new Label();
		/// <summary>
		/// Full project file paths. Starts empty, and ClearItems resets it to empty.
		/// </summary>
		private string[] m_Items = new string[0];
		/// <summary>
		/// Set only by a name click that has at least one SelectedProject subscriber, or through
		/// the property setter.
		/// </summary>
		private string m_ProjectSelected = "";

		private event SelectedProjectEventHandler SelectedProjectEvent;
		#endregion

		/// <summary>
		/// Items is empty at this point, so construction adds only the three headers. Rows appear
		/// after Items is set and RefreshList is called.
		/// </summary>
		public ListGrid() 
		{
			this.AutoScroll = true;
			this.InitControl();
			this.UpdateList();
			this.ResizeList();
		}

		#region Properties
		public string ProjectSelected
		{ 
			get { return m_ProjectSelected; } 
			set{ m_ProjectSelected = value; }
		}
		
		public string[] Items
		{ 
			get { return m_Items; } 
			// Stores the array reference only. Callers must call RefreshList for the change to
			// show.
			set{ m_Items = value; }
		} 
		#endregion

		#region Events
		/// <summary>
		/// Forwards subscriptions to the private event, which NameLbl_Clicked raises with this
		/// control as sender and null as the event data.
		/// </summary>
		public event SelectedProjectEventHandler SelectedProject
		{
			add
			{
				this.SelectedProjectEvent += value;
			}
			remove
			{
				this.SelectedProjectEvent -= value;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Places the three headers side by side at the top. With a panel width of 300, the
		/// directory header starts at 135 and is 300 - (60 + 75 + 1) = 164 wide. It is anchored
		/// right so it grows with the panel.
		/// </summary>
		private void InitControl()
		{
			m_NameHeaderLbl.Text = "Name";
			m_NameHeaderLbl.BackColor = Color.Silver;
			m_NameHeaderLbl.Location = new Point(LEFT_PADDING, TOP_PADDING);
			m_NameHeaderLbl.BorderStyle = BorderStyle.FixedSingle;
			m_NameHeaderLbl.Width = 60;
			m_DateHeaderLbl.Text = "Date Modified";
			m_DateHeaderLbl.BackColor = Color.Silver;
			m_DateHeaderLbl.Location = new Point(m_NameHeaderLbl.Left + m_NameHeaderLbl.Width, TOP_PADDING);
			m_DateHeaderLbl.BorderStyle = BorderStyle.FixedSingle;
			m_DateHeaderLbl.Width = 75;
			m_DirectoryHeaderLbl.Text = "Directory";
			m_DirectoryHeaderLbl.BackColor = Color.Silver;
			m_DirectoryHeaderLbl.Location = new Point(m_DateHeaderLbl.Left + m_DateHeaderLbl.Width, TOP_PADDING);
			m_DirectoryHeaderLbl.BorderStyle = BorderStyle.FixedSingle;
			m_DirectoryHeaderLbl.Width = this.Width - (m_DateHeaderLbl.Left + m_DateHeaderLbl.Width + RIGHT_PADDING);
			m_DirectoryHeaderLbl.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			// Adds the headers before any row, keeping them at indexes 0 to 2 as ResizeList's
			// stepping requires.
			this.Controls.AddRange( new Control[]{m_NameHeaderLbl, m_DateHeaderLbl, m_DirectoryHeaderLbl} );
		}

		/// <summary>
		/// Widens the name and date columns to their widest measured text plus 10, then moves the
		/// cells along each row so the columns line up. For example, if the name header is 60 and
		/// the longest name measures 85, every name cell, the header included, becomes 95 wide. If
		/// no date text measures over 75, the date header and cells become 85 wide and start at 95.
		/// With a panel width of 300, the directory cells then become 300 - (95 + 85 + 1) = 119
		/// wide.
		/// </summary>
		private void ResizeList()
		{
			int ProjectWidth, DateWidth, ProjectColWidth, DateColWidth;
			Graphics g;
			LinkLabel ProjectName;
			Label DateMod;

			//get the maximum column widths
			ProjectColWidth = m_NameHeaderLbl.Width;
			DateColWidth = m_DateHeaderLbl.Width;

			// Starts at 3 to skip the headers and visit only the name link of each row. The
			// headers' current widths set the minimum.
			for(int i = 3; i < this.Controls.Count; i += 3)
			{
				//project column
				g = this.CreateGraphics();
				ProjectName = (LinkLabel)this.Controls[i];
				ProjectWidth = (int)g.MeasureString(ProjectName.Text, ProjectName.Font).Width;
				if(ProjectWidth > ProjectColWidth)
					ProjectColWidth = ProjectWidth;
				g.Dispose();
			}

			//resized the projects column
			for(int i = 0; i < this.Controls.Count; i += 3)
			{
				this.Controls[i].Width = ProjectColWidth + COLUMN_TEXT_TRAILING_EDGE_PADDING;
			}

			// Starts at 4 to visit only each row's date label.
			for(int i = 4; i < this.Controls.Count; i += 3)
			{
				//date column
				g = this.CreateGraphics();
				DateMod = (Label)this.Controls[i];
				DateWidth = (int)g.MeasureString(DateMod.Text, DateMod.Font).Width;
				if(DateWidth > DateColWidth)
					DateColWidth = DateWidth;
				g.Dispose();
			}

			//update the position and resize the other columns
			for(int i = 1; i < this.Controls.Count; i += 3)
			{
				this.Controls[i].Left = this.Controls[i-1].Left + this.Controls[i-1].Width;
				this.Controls[i].Width = DateColWidth + COLUMN_TEXT_TRAILING_EDGE_PADDING;
			}

			// Every directory cell, the header included, gets a width based on the date header's
			// new right edge, since all rows share the same column positions.
			for(int i = 2; i < this.Controls.Count; i += 3)
			{
				this.Controls[i].Left = this.Controls[i-1].Left + this.Controls[i-1].Width;
				this.Controls[i].Width = this.Width - (m_DateHeaderLbl.Left + m_DateHeaderLbl.Width + RIGHT_PADDING);
			}
		}

		/// <summary>
		/// Empties the list and rebuilds it the same way RefreshList does, leaving only the
		/// headers.
		/// </summary>
		private void ClearItems()
		{
			m_Items = new string[0];
			this.Controls.Clear();
			this.InitControl();
			this.SortProjectDateOrder();
			this.UpdateList();
			this.ResizeList();
		}

		private void NameLbl_Clicked(object sender, EventArgs e)
		{
			// With no subscribers the click does nothing, and ProjectSelected keeps its earlier
			// value.
			if(this.SelectedProjectEvent != null)
			{
				Control Invoker = (Control)sender;  
				// The Tag holds the full path set in UpdateList, not the displayed name.
				m_ProjectSelected = (string)Invoker.Tag;
				this.SelectedProjectEvent(this, null);
			}
		}

		/// <summary>
		/// Bubble-sorts Items in place so that newer files come first. A pair is compared only when
		/// both files exist. For example, if A is older than B, then at j = 1 B is newer, so the
		/// order becomes B, A. Any exception from the file calls is caught and ignored, leaving the
		/// array partly sorted.
		/// </summary>
		private void SortProjectDateOrder()
		{
			//sort the project list and dates in descending format
			try
			{
				for(int i = 0; i < m_Items.Length; i++)
				{
					for(int j = 1; j < m_Items.Length; j++)
					{
						if(File.Exists(m_Items[j]) && File.Exists(m_Items[j-1]))
						{
							DateTime _Date1 = File.GetLastWriteTime(m_Items[j]);
							DateTime _Date2 = File.GetLastWriteTime(m_Items[j-1]);
							//sorting in descending order
							if(_Date1.CompareTo(_Date2) > 0)
							{
								string _TempItem = m_Items[j-1];
								m_Items[j-1] = m_Items[j];
								m_Items[j] = _TempItem;
							}
						}
					}
				}
			}
			catch
			{
			}
		}
		#endregion

		#region Public Methods
		public void RefreshList()
		{
			// Clearing removes the headers too, so InitControl must run next to put them back at
			// indexes 0 to 2 before any rows are added.
			this.Controls.Clear();
			this.InitControl();
			this.SortProjectDateOrder();
			this.UpdateList();
			this.ResizeList();
		}

		/// <summary>
		/// Adds three cells per existing file, each row placed below the last. It assumes the
		/// headers are already in Controls and that ResizeList will run afterwards to fix the
		/// widths.
		/// </summary>
		public void UpdateList()
		{
			int _PosY = m_NameHeaderLbl.Top + m_NameHeaderLbl.Height;
			for(int i = 0; i < m_Items.Length; i++)
			{
				string _ProjectPath = m_Items[i];
				// Paths that no longer exist get no row, so row count can be smaller than
				// Items.Length.
				if(File.Exists(_ProjectPath))
				{
                    
					LinkLabel lblProjectName = new LinkLabel();
					lblProjectName.Text = Path.GetFileNameWithoutExtension(_ProjectPath);
                    
					lblProjectName.BackColor = SystemColors.Info;
					lblProjectName.Location = new Point(m_NameHeaderLbl.Left, _PosY);
					lblProjectName.BorderStyle = BorderStyle.FixedSingle;
					lblProjectName.Tag = _ProjectPath;
					lblProjectName.TextAlign = ContentAlignment.MiddleLeft;
					lblProjectName.ActiveLinkColor = lblProjectName.LinkColor;
					lblProjectName.Click += new EventHandler(NameLbl_Clicked);
					
					Label lblDateMod = new Label();

					// If the last write time cannot be read, the exception is swallowed and the
					// date cell stays empty.
					try
					{
						DateTime _DateMod = File.GetLastWriteTime(_ProjectPath);
						// Uses the current culture's short date format.
						lblDateMod.Text = _DateMod.ToShortDateString();
					}
					catch
					{
					}

					lblDateMod.BackColor = SystemColors.Info;
					lblDateMod.Location = new Point(lblProjectName.Left + lblProjectName.Width, _PosY);
					lblDateMod.BorderStyle = BorderStyle.FixedSingle;
					lblDateMod.TextAlign = ContentAlignment.MiddleLeft;


					Label lblDirectory = new Label();
					lblDirectory.Text = Path.GetDirectoryName(_ProjectPath);
					lblDirectory.BackColor = SystemColors.Info;
					lblDirectory.Location = new Point(lblDateMod.Left+lblDateMod.Width, _PosY);
					lblDirectory.BorderStyle = BorderStyle.FixedSingle;
					lblDirectory.TextAlign = ContentAlignment.MiddleLeft;

					lblDirectory.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
					// A provisional width with no right padding. ResizeList replaces it with the
					// width based on the date header.
					lblDirectory.Width = this.Width - (lblDateMod.Left + lblDateMod.Width);

					this.Controls.AddRange( new Control[]{lblProjectName, lblDateMod, lblDirectory} );
					_PosY += lblProjectName.Height;
				}
			}
		}

		/// <summary>
		/// With Confirm set, the list is cleared only when the user answers Yes. Without it, the
		/// list is cleared at once.
		/// </summary>
		public void ClearList(bool Confirm)
		{
			if(Confirm)
			{
				DialogResult result = MessageBox.Show("Are you sure to delete project list?", "Query", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if(result == DialogResult.Yes)
				{
					this.ClearItems();
				}
			}
			else
			{
				this.ClearItems();
			}
		}
		#endregion
	}
}
