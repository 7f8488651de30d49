namespace TeldaLix.FormControls
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// A FindReplaceComboBox control of the .Net Compact Framework.
	/// </summary>
	public class FindReplaceComboBox : ComboBox
	{
		#region Designer components
		private MenuItem m_MCRemoveItem;
		private MenuItem m_MCRemoveAll;
		#endregion

		#region Variable Declarations
		private ContextMenu m_MContextMenu = new ContextMenu();
		#endregion

		public FindReplaceComboBox() : base()
		{
			// Sorted means the list order is alphabetical, not the order in which entries were
			// added.
			this.Sorted = true;
 			this.AddContextMenu();
		}

		#region Methods
		private void AddContextMenu()
		{
			// Add the items for the popup menu
			m_MContextMenu.MenuItems.Add(m_MCRemoveItem = new MenuItem("Remove Item", new EventHandler(m_MContextMenu_RemoveItemSelected)));
			m_MContextMenu.MenuItems.Add(new MenuItem("-"));
			m_MContextMenu.MenuItems.Add(m_MCRemoveAll = new MenuItem("Remove All", new EventHandler(m_MContextMenu_RemoveAllSelected)));
			m_MContextMenu.Popup += new EventHandler(m_MContextMenu_Popup);
			this.ContextMenu = m_MContextMenu;
		}

		/// <summary>
		/// Both menu entries depend on the selection alone, so Remove All is greyed out whenever no
		/// item is selected, even if the list has items.
		/// </summary>
		private void m_MContextMenu_Popup(object sender, EventArgs e)
		{
			if(this.SelectedItem != null)
			{
				m_MCRemoveItem.Enabled = true;
				m_MCRemoveAll.Enabled = true;
			}
			else
			{
				m_MCRemoveItem.Enabled = false;
				m_MCRemoveAll.Enabled = false;
			}

		}

		private void m_MContextMenu_RemoveItemSelected(object sender, EventArgs e)
		{
			this.Items.Remove(this.SelectedItem);
			// Clears the text as well; otherwise the removed entry would be added again the next
			// time focus is lost.
			this.Text = "";
		}

		private void m_MContextMenu_RemoveAllSelected(object sender, EventArgs e)
		{
			DialogResult result = MessageBox.Show("Confirm removal of all items?", "Query", MessageBoxButtons.YesNo,MessageBoxIcon.Question);
			if(result == DialogResult.Yes)
			{
				this.Items.Clear();
				this.Text = "";
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Every edit is saved when the box loses focus, and the base method is then called so
		/// LostFocus subscribers run.
		/// </summary>
		protected override void OnLostFocus(EventArgs e)
		{
			this.AddItem(this.Text);
			base.OnLostFocus(e);
		}

		/// <summary>
		/// Only leading tabs are removed; trailing tabs and spaces are kept. The duplicate check is
		/// run on the trimmed text.
		/// </summary>
		public void AddItem(string Text)
		{
			//remove tabs that the user may have accidentally inserted
			Text = Text.TrimStart('\t');

			//check for duplicates
			if(this.Items.Contains(Text))
				return;

			//otherwise, add one
			if(Text != "")
			{
				this.Items.Add(Text);
				this.Text = Text;
			}
		}

		public void AddItems(string[] Items)
		{
			//add each of the string items to the combo box
			foreach(string item in Items)
			{					
				this.AddItem(item);
			}
		}

		/// <summary>
		/// Selects each item one at a time to read it, so SelectedIndex changes and selection
		/// events fire; after the call the last item is left selected.
		/// </summary>
		public string[] GetItems()
		{
			string[] _Items = new string[this.Items.Count];
			//retieve the items one by one by selecting them
			for(int i = 0; i < _Items.Length; i++)
			{
				this.SelectedIndex = i;
				_Items[i] = this.SelectedItem.ToString();
			}
			//return the items array
			return _Items;
		}

		public void ClearItems()
		{
			this.Items.Clear();
			this.Text = "";
		}
		#endregion
	}
}
