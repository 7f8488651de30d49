using System;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;
using TeldaLix.Enumerations;
using TeldaLix.UserControls;

namespace TeldaLix.FormControls
{
	/// <summary>
	/// This control displays a list of available selections.
	/// </summary>
	public class CodeCompletionListView : ListView
	{
		/// <summary>
		/// The six images are added in a fixed order. AddEntry uses the first field of an entry as
		/// an index into this list.
		/// </summary>
		private ImageList FormImageList = new ImageList();
		private ColumnHeader m_CInfoListViewColumnHeader = new System.Windows.Forms.ColumnHeader();
		/// <summary>
		/// Many members use this without a null check, so it must be set through Overload before
		/// items are selected or cleared.
		/// </summary>
		private CodeCompletionLabel m_COverloadLabel;
		/// <summary>
		/// Must be set through EditBox before a key press or double-click inserts a completion.
		/// </summary>
		private EditBox m_CEditBox;
		private ScreenQuadrant m_ScreenQuadrant;
		
		private string m_LastEntry = "";
		private Point m_TempOverloadPos = new Point(0,0);

		public CodeCompletionListView() : base()
		{
			// setup the list view
			this.m_CInfoListViewColumnHeader.Width = 155;	
			this.FullRowSelect = true;
			this.Visible = true;
			this.BorderStyle = BorderStyle.FixedSingle;
			this.View = View.Details;
			// Ascending sort means item indexes follow alphabetical order, not the order in which
			// items were added. SelectEntry picks the first prefix match in that sorted order.
			this.Sorting = SortOrder.Ascending;
			this.HideSelection = false;		// Always display selected entry
			this.MultiSelect = false;
			this.HeaderStyle = ColumnHeaderStyle.None;

			// set the initial attributes
			this.Height = 100;
			this.Width = 172;
			// Puts the list far below the visible area until the caller positions it.
			this.Top = 3000;

			// add the relevent items to the list view
			this.SmallImageList = this.FormImageList;	
			this.Columns.Add(this.m_CInfoListViewColumnHeader);

			// load the images for the image list
			ResourceManager Manager = new ResourceManager("TeldaLix-Dialogs-CodeCompletionDialog", Assembly.GetExecutingAssembly());
			// Each lookup is by resource name. A missing name yields null from GetObject before it
			// is added to the list.
			this.FormImageList.Images.Add((Image)Manager.GetObject("$FormImageList.Image1"));
			this.FormImageList.Images.Add((Image)Manager.GetObject("$FormImageList.Image2"));
			this.FormImageList.Images.Add((Image)Manager.GetObject("$FormImageList.Image3"));
			this.FormImageList.Images.Add((Image)Manager.GetObject("$FormImageList.Image4"));
			this.FormImageList.Images.Add((Image)Manager.GetObject("$FormImageList.Image5"));
			this.FormImageList.Images.Add((Image)Manager.GetObject("$FormImageList.Image6"));
		}

		/// <summary>
		/// Shows/Hides this control
		/// </summary>
		public new bool Visible
		{
			// standard property accessors
			get
			{
				return base.Visible;
			}
			set
			{
				// call the base class
				base.Visible = value;

				// if a valid instance of overload label exists
				if(this.m_COverloadLabel != null)
				{
					// then show/hide this too
					this.m_COverloadLabel.Visible = value;
				}
			}
		}

		/// <summary>
		/// Returns the selected entry
		/// </summary>
		public ListViewItem SelectedEntry
		{
			// standard property accessors
			get
			{
				// if a selection exists
				if(this.SelectedItems.Count > 0)
				{
					// then return it
					return this.SelectedItems[0];
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Determines on what screen quadrant this list view will sit in
		/// </summary>
		public ScreenQuadrant ScreenQuadrant
		{
			// standard property accessors
			get
			{
				return m_ScreenQuadrant;
			}
			set
			{
				m_ScreenQuadrant = value;
			}
		}

		/// <summary>
		/// Sets the overload label instance
		/// </summary>
		public CodeCompletionLabel Overload
		{
			// standard property accessors
			get
			{
				return this.m_COverloadLabel;
			}
			set
			{
				this.m_COverloadLabel = value;
			}
		}

		/// <summary>
		/// sets the edit box instance
		/// </summary>
		public EditBox EditBox
		{
			set
			{
				this.m_CEditBox = value;
			}
		}

		/// <summary>
		/// Gets the item count
		/// </summary>
		public int ItemCount
		{
			// standard property accessor
			get
			{
				return this.Items.Count;
			}
		}

		/// <summary>
		/// Handles the input key event
		/// </summary>
		/// <param name="e"></param>
		protected override Boolean IsInputKey(Keys e) 
		{ 
			// Returning true for every key keeps arrows, Enter and Escape in this list instead of
			// letting the form handle them as dialog keys.
			base.IsInputKey (e);

			// this means that the controls dialog key processes
			// will not pass key events to the parent form
            return true;
		}

		/// <summary>
		/// Handles the key pressed event
		/// </summary>
		/// <param name="e"></param>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// if the selection is valid
			if(this.SelectedItems.Count > 0)
			{
				// then insert the code completion into the edit box
				this.m_CEditBox.InsertCodeCompletion(this.SelectedItems[0].Text);
			}

			// call the base class
			base.OnKeyPress (e);
		}

		/// <summary>
		/// Handles the double click event
		/// </summary>
		/// <param name="e"></param>
		protected override void OnDoubleClick(EventArgs e)
		{
			// if the selection is valid
			if(this.SelectedItems.Count > 0)
			{
				// then insert the code completion into the edit box
				this.m_CEditBox.InsertCodeCompletion(this.SelectedItems[0].Text);
			}

			// call the base class
			base.OnDoubleClick (e);
		}

		/// <summary>
		/// Handles the selected index changed event
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			// hide the overload label
			this.m_COverloadLabel.Visible = false;

			// if an entry exists
			if(this.SelectedItems.Count > 0)
			{
				// clear the label
				this.m_COverloadLabel.ClearEntries();
				
				// for all sub items 
				for(int ii=1; ii<this.SelectedItems[0].SubItems.Count; ii++)
				{
					// then add them to the overload list
					this.m_COverloadLabel.AddEntry(this.SelectedItems[0].SubItems[ii].Text);
				}

				// determine its height
				this.m_COverloadLabel.CalcHeight();
			
				// show this label
				switch(m_ScreenQuadrant)
				{
					// Near the bottom of the screen, the overload label goes above the list,
					// right-aligned to it. Its top is set again after CalcHeight, because
					// CalcHeight can change its height.
					case ScreenQuadrant.BottomRight:
						m_COverloadLabel.Top = Top - m_COverloadLabel.Height;
						m_COverloadLabel.Left = Left + Width - m_COverloadLabel.Width;
						m_COverloadLabel.CalcHeight(Left + Width, this.m_ScreenQuadrant);
						if((m_COverloadLabel.Top + m_COverloadLabel.Height) > Top)
						{
							m_COverloadLabel.Top = Top - m_COverloadLabel.Height;
						}
						break;
					case ScreenQuadrant.BottomLeft:
						m_COverloadLabel.Top = Top - m_COverloadLabel.Height;
						m_COverloadLabel.Left = this.Left ;
						m_COverloadLabel.CalcHeight(m_COverloadLabel.Left, m_ScreenQuadrant);
						if((m_COverloadLabel.Top + m_COverloadLabel.Height) > Top)
						{
							m_COverloadLabel.Top = Top - m_COverloadLabel.Height;
						}
						break;
					// Near the top of the screen, the label goes directly below the list, so a
					// change in height cannot overlap the list.
					case ScreenQuadrant.TopRight:
						m_COverloadLabel.Top = Top + Height;
						m_COverloadLabel.Left = Left + Width - m_COverloadLabel.Width;
						m_COverloadLabel.CalcHeight(Left + Width, this.m_ScreenQuadrant);
						break;
					case ScreenQuadrant.TopLeft:
						m_COverloadLabel.Top = Top + Height;
						m_COverloadLabel.Left = this.Left;
						m_COverloadLabel.CalcHeight(m_COverloadLabel.Left, m_ScreenQuadrant);
						break;
				}
			}

			// The label is shown again even when nothing is selected.
			this.m_COverloadLabel.Visible = true;
			
			// call the base class
			base.OnSelectedIndexChanged (e);
		}

		/// <summary>
		/// Determines the index of an entry within the list
		/// </summary>
		/// <param name="Obj"></param>
		/// <returns></returns>
		public int Duplication(object Obj)
		{
			// Compares by reference, so only the same Tag object counts as a match. Returns the
			// item's index, or -1 if none matches.
			for(int ii=0; ii<this.Items.Count; ii++)
			{
				// if duplication
				if(this.Items[ii].Tag == Obj)
				{
					return ii;
				}
			}

			// no duplication
			return -1;
		}

		/// <summary>
		/// Selects the closest partial match to the entry
		/// </summary>
		/// <param name="Entry">Partial entry to search for</param>
		public void SelectEntry(string Entry)
		{
			// strip trailing spaces and tabs from entry
			Entry = Entry.TrimEnd(' ', '\t');
			
			// store the last entry
			this.m_LastEntry = Entry;

			// An empty or whitespace-only entry leaves the current selection unchanged. The
			// trimmed value is still stored as the last entry.
			if(Entry != "")
			{
				// for all entries
				for(int ii=0; ii<this.Items.Count; ii++)
				{
					// if closest match
					if(this.Items[ii].Text.StartsWith(Entry) == true)
					{
						// if already selected
						if(Items[ii].Selected == true)
						{
							// If the first prefix match is already selected, nothing changes and
							// the list is not scrolled.
							break;
						}

						// select this entry
						Items[ii].Selected = true;
				
						// make sure the item is visible
						EnsureVisible(ii);
					
						// no more required
						return;
					}
				}				
			}
		}

		/// <summary>
		/// Clears all entries
		/// </summary>
		public void ClearEntries()
		{
			// Clears the overload label as well, so both must be refilled together.
			this.Items.Clear();
			this.m_COverloadLabel.ClearEntries();
		}

		/// <summary>
		/// Adds an entry to the list view
		/// </summary>
		/// <param name="Entry"></param>
		public void AddEntry(string Entry)
		{
			// split the entry
			string[] PartialEntries = Entry.Split(':');

			// create a new item
			ListViewItem NewItem = new ListViewItem(PartialEntries[2], Convert.ToInt32(PartialEntries[0]));

			// Entry format is "imageIndex:field1:text:overload1:overload2...". Field 1 is ignored.
			// For example, "2:x:Foo:int a:string b" gives item Foo with image 2 and two overload
			// sub-items. Fewer than three fields, or a first field that is not a number, throws.
			for(int ii=3; ii<PartialEntries.Length; ii++)
			{
				NewItem.SubItems.Add(PartialEntries[ii]);
			}

			// add this 
			this.Items.Add(NewItem);
		}

		/// <summary>
		/// Adds an entry to the list view
		/// </summary>
		/// <param name="Entry"></param>
		public void AddEntry(ListViewItem Entry)
		{
			// add this 
			this.Items.Add(Entry);
		}
		
		/// <summary>
		/// Automatically sizes this control
		/// </summary>
		public void AutoSizeControl()
		{
			// if total items less than 6
			if(this.Items.Count < 6)
			{
				// Below six items, the height fits each row exactly. For example, 3 items with
				// 16-pixel images give 16 × 3 + 7 = 55.
				this.Height = (this.FormImageList.ImageSize.Height * this.Items.Count) + 7;
			}
			else
			{
				// From six items upward the height is capped and the list scrolls.
				this.Height = 108;
			}
		}

		/// <summary>
		/// Adds constructors to the overload control
		/// </summary>
		/// <param name="Entry"></param>
		/// <returns></returns>
		public bool AddConstructors(string Entry)
		{
			// split the entry
			string[] PartialEntries = Entry.Split(':');

			// if any entries in the array
			if(PartialEntries.Length > 0)
			{
				// clear old entries
				m_COverloadLabel.ClearEntries();

				// for all entries
				foreach(string Item in PartialEntries)
				{
					// Split always returns at least one element, so the check above is always
					// true. Every part, including an empty string, becomes an overload line.
					this.m_COverloadLabel.AddEntry(Item);
				}

				// calculate height
				this.m_COverloadLabel.CalcHeight(0);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Adds an overload to the label
		/// </summary>
		/// <param name="Entry"></param>
		public void AddOverload(string Entry)
		{
			// add to label
			this.m_COverloadLabel.AddEntry(Entry);

			// calculated height
			this.m_COverloadLabel.CalcHeight(0);
		}

		/// <summary>
		/// Displays the overload
		/// </summary>
		/// <param name="ScreenXPos"></param>
		public void DisplayOverload(int ScreenXPos)
		{
			// calculate whether the overload label is clipping the screen
			this.m_COverloadLabel.CalcHeight(ScreenXPos);

			// make visible
			this.m_COverloadLabel.Visible = true;
		}

		/// <summary>
		/// Hides all controls
		/// </summary>
		public void HideAll()
		{
			// Clearing entries also empties the overload label before both are hidden.
			ClearEntries();
			Visible = false;
			m_COverloadLabel.Visible = false;
		}


	}
}
