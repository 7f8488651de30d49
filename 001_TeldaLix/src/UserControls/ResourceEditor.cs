/*
 * Edits the entries of a .resources file in a list view whose three columns hold the key, the type
 * name and a displayed value. LoadResourceFile reads entries through a ResourceReader into list
 * items and keeps each non-string value in the item's Tag. SaveResourceFile writes the list back
 * with a ResourceWriter, taking strings from the value column and every other entry from its Tag.
 * The context menu and the modify panel add, rename, replace and delete entries; each change sets
 * the Modified flag, which a successful save clears. Keys are compared without regard to case, and
 * the value column is resized to fit the longest value.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace TeldaLix.UserControls
{
	/// <summary>
	/// The type column text also marks the entry's kind: "System.String" items hold their value
	/// only in the third column, while other items need the actual object in Tag for saving.
	/// </summary>
	class ResourceEditor : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuItem m_MCAddString;
		private System.Windows.Forms.MenuItem m_MCAddImage;
		private System.Windows.Forms.MenuItem m_MCEditString;
		private System.Windows.Forms.MenuItem m_MCChangeImage;
		private System.Windows.Forms.MenuItem m_MCDelete;
		private System.Windows.Forms.ContextMenu m_MContextMenu = new System.Windows.Forms.ContextMenu();
		private System.Windows.Forms.ImageList m_ImageList = new System.Windows.Forms.ImageList();
		/// <summary>
		/// Width given to the value column, recomputed on each CalcMaxValueWidth call and not read
		/// anywhere else.
		/// </summary>
		private int m_MaxStringWidth;
		/// <summary>
		/// Set by adding, editing, deleting, changing an image and merging a file; cleared by a
		/// successful SaveResourceFile or through the property.
		/// </summary>
		private bool m_Modified;
		private string m_ResourceFileName = "";
		/// <summary>
		/// Item chosen by Edit String; the Submit branch of the modify button writes the key and
		/// value text back into it.
		/// </summary>
		private ListViewItem m_EditItem;
		private System.Windows.Forms.Panel m_pnlValue = new System.Windows.Forms.Panel();
		private System.Windows.Forms.PictureBox m_pbValue = new System.Windows.Forms.PictureBox();
		private System.Windows.Forms.Panel m_pnlModify = new System.Windows.Forms.Panel();
		private System.Windows.Forms.Button m_btnModify = new System.Windows.Forms.Button();
		private System.Windows.Forms.TextBox m_tbModifyValue = new System.Windows.Forms.TextBox();
		private System.Windows.Forms.Label m_lblModifyValue = new System.Windows.Forms.Label();
		private System.Windows.Forms.TextBox m_tbModifyKey = new System.Windows.Forms.TextBox();
		private System.Windows.Forms.Label m_lblModifyKey = new System.Windows.Forms.Label();
		private System.Windows.Forms.ListView m_lvBrowse = new System.Windows.Forms.ListView();
		private System.Windows.Forms.ColumnHeader m_chKey = new System.Windows.Forms.ColumnHeader();
		private System.Windows.Forms.ColumnHeader m_chType = new System.Windows.Forms.ColumnHeader();
		private System.Windows.Forms.ColumnHeader m_chValue = new System.Windows.Forms.ColumnHeader();
		/// <summary>
		/// Builds the layout, then the context menu and the row icons; the list stays empty until
		/// LoadResourceFile or the menu adds entries.
		/// </summary>
		public ResourceEditor() : base()
		{
			InitializeComponent();
			AddMenus();
			InitImageList();
		}
		
		#region Public Properties
		/// <summary>
		/// Path that SaveResourceFile writes to; LoadResourceFile sets it to the file it reads,
		/// even when merging.
		/// </summary>
		public string ResourceFileName
		{
			get {return m_ResourceFileName;}
			set {m_ResourceFileName = value;}
		} // End of ResourceFileName Getter/Setter
		
		public bool Modified
		{
			get {return m_Modified;}
			set {m_Modified = value;}
		} // End of Modified Getter/Setter

		#endregion
		#region Initialization Functions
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
				} // End of if statement
				
			} // End of if statement

			base.Dispose( disposing );
		} // End of Dispose function
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// m_pnlValue
			// 
			this.m_pnlValue.BackColor = System.Drawing.SystemColors.Info;
			this.m_pnlValue.Controls.Add(this.m_pbValue);
			this.m_pnlValue.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_pnlValue.Location = new System.Drawing.Point(0, 216);
			this.m_pnlValue.Name = "m_pnlValue";
			this.m_pnlValue.Size = new System.Drawing.Size(626, 128);
			this.m_pnlValue.TabIndex = 2;
			// 
			// m_pbValue
			// 
			this.m_pbValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_pbValue.Location = new System.Drawing.Point(258, 6);
			this.m_pbValue.Name = "m_pbValue";
			this.m_pbValue.Size = new System.Drawing.Size(100, 112);
			this.m_pbValue.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.m_pbValue.TabIndex = 3;
			this.m_pbValue.TabStop = false;
			// 
			// m_pnlModify
			// 
			this.m_pnlModify.Controls.Add(this.m_btnModify);
			this.m_pnlModify.Controls.Add(this.m_tbModifyValue);
			this.m_pnlModify.Controls.Add(this.m_lblModifyValue);
			this.m_pnlModify.Controls.Add(this.m_tbModifyKey);
			this.m_pnlModify.Controls.Add(this.m_lblModifyKey);
			this.m_pnlModify.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_pnlModify.Location = new System.Drawing.Point(0, 168);
			this.m_pnlModify.Name = "m_pnlModify";
			this.m_pnlModify.Size = new System.Drawing.Size(626, 48);
			this.m_pnlModify.Enabled = false;
			this.m_pnlModify.TabIndex = 3;
			// 
			// m_btnModify
			// 
			this.m_btnModify.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnModify.Location = new System.Drawing.Point(539, 13);
			this.m_btnModify.Name = "m_btnModify";
			this.m_btnModify.Size = new System.Drawing.Size(75, 23);
			this.m_btnModify.TabIndex = 4;
			this.m_btnModify.Text = "Add";
			this.m_btnModify.Click += new System.EventHandler(m_btnModify_Clicked);
			// 
			// m_tbModifyValue
			// 
			this.m_tbModifyValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_tbModifyValue.Location = new System.Drawing.Point(315, 15);
			this.m_tbModifyValue.Name = "m_tbModifyValue";
			this.m_tbModifyValue.Size = new System.Drawing.Size(199, 20);
			this.m_tbModifyValue.TabIndex = 3;
			// 
			// m_lblModifyValue
			// 
			this.m_lblModifyValue.AutoSize = true;
			this.m_lblModifyValue.Location = new System.Drawing.Point(272, 18);
			this.m_lblModifyValue.Name = "m_lblModifyValue";
			this.m_lblModifyValue.Size = new System.Drawing.Size(37, 13);
			this.m_lblModifyValue.TabIndex = 2;
			this.m_lblModifyValue.Text = "Value:";
			// 
			// m_tbModifyKey
			// 
			this.m_tbModifyKey.Location = new System.Drawing.Point(46, 15);
			this.m_tbModifyKey.Name = "m_tbModifyKey";
			this.m_tbModifyKey.Size = new System.Drawing.Size(199, 20);
			this.m_tbModifyKey.TabIndex = 1;
			// 
			// m_lblModifyKey
			// 
			this.m_lblModifyKey.AutoSize = true;
			this.m_lblModifyKey.Location = new System.Drawing.Point(9, 18);
			this.m_lblModifyKey.Name = "m_lblModifyKey";
			this.m_lblModifyKey.Size = new System.Drawing.Size(28, 13);
			this.m_lblModifyKey.TabIndex = 0;
			this.m_lblModifyKey.Text = "Key:";
			// 
			// m_lvBrowse
			// 
			this.m_lvBrowse.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						 this.m_chKey,
																						 this.m_chType,
																						 this.m_chValue});
			this.m_lvBrowse.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_lvBrowse.GridLines = true;
			this.m_lvBrowse.Location = new System.Drawing.Point(0, 0);
			this.m_lvBrowse.Name = "m_lvBrowse";
			this.m_lvBrowse.Size = new System.Drawing.Size(626, 168);
			this.m_lvBrowse.TabIndex = 4;
			this.m_lvBrowse.View = System.Windows.Forms.View.Details;
			this.m_lvBrowse.FullRowSelect = true;
			this.m_lvBrowse.MultiSelect = false;
			this.m_lvBrowse.HideSelection = false;
			this.m_lvBrowse.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.m_lvBrowse.SelectedIndexChanged += new System.EventHandler(m_lvBrowse_SelectedIndexChanged);
			// 
			// m_chKey
			// 
			this.m_chKey.Text = "Key";
			this.m_chKey.Width = 130;
			// 
			// m_chType
			// 
			this.m_chType.Text = "Type";
			this.m_chType.Width = 130;
			// 
			// m_chValue
			// 
			this.m_chValue.Text = "Value";
			this.m_chValue.Width = 200;
			// 
			// ResourceEditor
			// 
			this.Controls.Add(this.m_lvBrowse);
			this.Controls.Add(this.m_pnlModify);
			this.Controls.Add(this.m_pnlValue);
			this.MinimumSize = new System.Drawing.Size(500, 300);
			this.Name = "ResourceEditor";
			this.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Size = new System.Drawing.Size(626, 344);
			this.Load += new System.EventHandler(ResourceEditor_Load);
			this.Resize += new System.EventHandler(ResourceEditor_Resize);
			this.ResumeLayout(false);

		}
		#endregion
		#region Helper Functions
		/// <summary>
		/// The popup handler switches only Edit String, Change Image and Delete on and off, so Add
		/// String and Add Image stay enabled.
		/// </summary>
		private void AddMenus()
		{	
			// create menu items and add them to list of menu items
			m_MContextMenu.MenuItems.Add(m_MCEditString = new MenuItem("Edit String", new EventHandler(m_MCEditString_Clicked)));
			m_MContextMenu.MenuItems.Add(m_MCAddString = new MenuItem("Add String", new EventHandler(m_MCAddString_Clicked)));
			m_MContextMenu.MenuItems.Add(new MenuItem("-"));
			m_MContextMenu.MenuItems.Add(m_MCChangeImage = new MenuItem("Change Image", new EventHandler(m_MCChangeImage_Clicked)));
			m_MContextMenu.MenuItems.Add(m_MCAddImage = new MenuItem("Add Image", new EventHandler(m_MCAddImage_Clicked)));
			m_MContextMenu.MenuItems.Add(new MenuItem("-"));
			m_MContextMenu.MenuItems.Add(m_MCDelete = new MenuItem("Delete", new EventHandler(m_MCDelete_Clicked)));
			// Popup fires before each display, so the item states always follow the current
			// selection.
			m_MContextMenu.Popup += new EventHandler(m_MCContextMenu_PopUp);

			this.m_lvBrowse.ContextMenu = this.m_MContextMenu;
		} // End of AddMenus

		/// <summary>
		/// The order of these images sets the ImageIndex values used elsewhere: 0 for strings, 1
		/// for images and 2 for any other type.
		/// </summary>
		private void InitImageList()
		{
			ResourceManager rm = new ResourceManager("C#Studio3Resources", System.Reflection.Assembly.GetExecutingAssembly());
			m_ImageList.Images.Add((Image) rm.GetObject("listviewstring"));
			m_ImageList.Images.Add((Image) rm.GetObject("listviewimage"));
			m_ImageList.Images.Add((Image) rm.GetObject("listviewother"));
			
			//Add transparency
			m_ImageList.TransparentColor = Color.Transparent;
			
			m_lvBrowse.SmallImageList = m_ImageList;
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Shows the selected entry's image from its Tag when its type column reads
		/// System.Drawing.Bitmap and clears the preview for other types; a cleared selection leaves
		/// the preview as it was.
		/// </summary>
		private void m_lvBrowse_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_lvBrowse.SelectedItems.Count > 0)
			{
				if (m_lvBrowse.SelectedItems[0].SubItems[1].Text == "System.Drawing.Bitmap")
					m_pbValue.Image = (Image)m_lvBrowse.SelectedItems[0].Tag;
				else
					m_pbValue.Image = null;
			}
		} // End of m_lvBrowse_SelectedIndexChanged

		private void m_MCContextMenu_PopUp(object sender, EventArgs e)
		{

			// Edit String is offered only for string entries, Change Image for Bitmap or Image
			// entries and Delete for any selected entry; with nothing selected all three are
			// disabled, so handlers that read SelectedItems[0] are not offered.
			if( m_lvBrowse.SelectedItems.Count > 0 )
            {
				if (m_lvBrowse.SelectedItems[0].SubItems[1].Text == "System.String")

				{
					m_MCEditString.Enabled = true;
					m_MCChangeImage.Enabled = false;
				}
				else if (m_lvBrowse.SelectedItems[0].SubItems[1].Text == "System.Drawing.Bitmap" || 
					m_lvBrowse.SelectedItems[0].SubItems[1].Text == "System.Drawing.Image")
				{
					m_MCEditString.Enabled = false;
					m_MCChangeImage.Enabled = true;
				}
				else
				{
					m_MCEditString.Enabled = false;
					m_MCChangeImage.Enabled = false;
				}
				
				m_MCDelete.Enabled = true;
			} // End of if statement
			else
			{
				m_MCEditString.Enabled = false;
				m_MCChangeImage.Enabled = false;
				m_MCDelete.Enabled = false;
			} // End of else statement

			
		} // End of m_MCContextMenu_PopUp function

		/// <summary>
		/// The button caption selects the mode: "Add" appends a new string entry, and any other
		/// caption ("Submit", set by Edit String) writes back into m_EditItem. Both modes reject an
		/// empty key and disable the panel after success.
		/// </summary>
		private void m_btnModify_Clicked(object sender, EventArgs e)
		{
			if (m_btnModify.Text == "Add")
			{
				if (m_tbModifyKey.Text == "")
				{
					MessageBox.Show("You must enter a key name", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				} // End of if statement
				
				// KeyDuplication ignores case, so adding "Title" is rejected when "title" already
				// exists.
				if (this.KeyDuplication(m_tbModifyKey.Text))
				{
					MessageBox.Show("There is another key with the value of " + m_tbModifyKey.Text + ". Please enter a different key name.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				} // End of if statement

				// New entries here are always strings, with type System.String, icon 0 and no Tag;
				// SaveResourceFile writes them from the value column text.
				ListViewItem lvItem = new ListViewItem(new string[] {m_tbModifyKey.Text, "System.String", m_tbModifyValue.Text});
				lvItem.Selected = true;
				lvItem.ImageIndex = 0;
				m_lvBrowse.Items.Add(lvItem);
				m_tbModifyKey.Clear();
				m_tbModifyValue.Clear();
				m_pnlModify.Enabled = false;
				this.CalcMaxValueWidth();
				m_Modified = true;
			}
			else
			{
				if (m_tbModifyKey.Text == "")
				{
					MessageBox.Show("You must enter a key name", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				} // End of if statement
				
				// Keeping the item's current key is allowed; only a key that differs from it is
				// checked against the other entries.
				if (m_EditItem.Text != m_tbModifyKey.Text && this.KeyDuplication(m_tbModifyKey.Text))
				{
					MessageBox.Show("There is another key with the value of " + m_tbModifyKey.Text + ". Please enter a different key name.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				} // End of if statement

				// Only the key and value columns change, so the type stays System.String.
				m_EditItem.Text = m_tbModifyKey.Text;
				m_EditItem.SubItems[2].Text = m_tbModifyValue.Text;
				m_tbModifyKey.Clear();
				m_tbModifyValue.Clear();
				m_pnlModify.Enabled = false;
				m_Modified = true;
				this.CalcMaxValueWidth();
			} // End of if statement
		} // End of m_btnModify_Clicked function

		private void m_MCDelete_Clicked(object sender, EventArgs e)
		{
			// Removes the one selected item, since multi-select is off, and clears the preview
			// because it may be showing the removed image.
			m_lvBrowse.Items.Remove(m_lvBrowse.SelectedItems[0]);
			m_pbValue.Image = null;
			m_Modified = true;
		} // End of m_MCDelete_Clicked

		/// <summary>
		/// The new entry's key is the file name without extension, so picking logo.png adds the key
		/// "logo"; a key already present in any case rejects the file before it is read.
		/// </summary>
		private void m_MCAddImage_Clicked(object sender, EventArgs e)
		{
			OpenFileDialog ofdAddImage = new OpenFileDialog();
			ofdAddImage.Filter = "Image Files(*.bmp;*.jpg;*.gif;*.png;*.emf;*.wmf)|*.bmp;*.jpg;*.gif;*.png;*.emf;*.wmf;";

			if (ofdAddImage.ShowDialog() == DialogResult.OK)
			{
				if (!this.KeyDuplication(System.IO.Path.GetFileNameWithoutExtension(ofdAddImage.FileName)))
				{
					try
					{
						// A file that cannot be loaded throws here and is reported, so no item is
						// added; otherwise the value column shows the size text and Tag keeps the
						// Image for preview and saving.
						Image newImage = System.Drawing.Bitmap.FromFile(ofdAddImage.FileName);
						ListViewItem lvItem = new ListViewItem(new string[] {System.IO.Path.GetFileNameWithoutExtension(ofdAddImage.FileName), "System.Drawing.Bitmap", newImage.Size.ToString()});
						lvItem.Selected = true;
						lvItem.ImageIndex = 1;
						lvItem.Tag = newImage;
						m_lvBrowse.Items.Add(lvItem);
						m_Modified = true;
					} // End of try statement
					catch
					{
						MessageBox.Show("An error has occurred when processing image", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					} // End of try-catch block
				}
				else
				{
					MessageBox.Show("There is another key with the value of " + System.IO.Path.GetFileNameWithoutExtension(ofdAddImage.FileName) + ". Please enter a different key name.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				} // End of if statement
			} // End of if statement
		} // End of m_MCAddImage_Clicked

		/// <summary>
		/// Replaces the selected entry in place: its key becomes the new file name without
		/// extension, the size text and Tag are replaced and the preview shows the new image. The
		/// new name is checked against all keys, the selected one included.
		/// </summary>
		private void m_MCChangeImage_Clicked(object sender, EventArgs e)
		{
			OpenFileDialog ofdChangeImage = new OpenFileDialog();
			ofdChangeImage.Filter = "Image Files(*.bmp;*.jpg;*.gif;*.png;*.emf;*.wmf)|*.bmp;*.jpg;*.gif;*.png;*.emf;*.wmf;";
			
			if (ofdChangeImage.ShowDialog() == DialogResult.OK)
			{
				if (!this.KeyDuplication(System.IO.Path.GetFileNameWithoutExtension(ofdChangeImage.FileName)))
				{
					try
					{
						Image newImage = System.Drawing.Bitmap.FromFile(ofdChangeImage.FileName);
						m_lvBrowse.SelectedItems[0].Text = System.IO.Path.GetFileNameWithoutExtension(ofdChangeImage.FileName);
						m_lvBrowse.SelectedItems[0].SubItems[2].Text = newImage.Size.ToString();
						m_lvBrowse.SelectedItems[0].Tag = newImage;
						m_pbValue.Image = newImage;
						m_Modified = true;
					}
					catch
					{
						MessageBox.Show("An error has occurred when processing image", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					} // End of try-catch block
				}
				else
				{
					MessageBox.Show("There is another key with the value of " + System.IO.Path.GetFileNameWithoutExtension(ofdChangeImage.FileName) + ". Please enter a different key name.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				} // End of if statement
			} // End of if statement			
		} // End of m_MCChangeImage_Clicked

		/// <summary>
		/// Copies the selected string entry into the modify panel and switches the button to Submit
		/// mode.
		/// </summary>
		private void m_MCEditString_Clicked(object sender, EventArgs e)
		{
			m_pnlModify.Enabled = true;
			m_EditItem = m_lvBrowse.SelectedItems[0];
			m_tbModifyKey.Text = m_EditItem.Text;
			m_tbModifyValue.Text = m_EditItem.SubItems[2].Text;
			m_btnModify.Text = "Submit";
		} // End of m_MCEditString_Clicked

		/// <summary>
		/// Enables the panel in Add mode; the text boxes are not cleared here.
		/// </summary>
		private void m_MCAddString_Clicked(object sender, EventArgs e)
		{
			m_pnlModify.Enabled = true;
			m_btnModify.Text = "Add";
		} // End of m_MCAddString_Clicked
		#endregion

		#region Forwarding Functions
		/// <summary>
		/// Loads the given resource file.
		/// </summary>
		public void LoadResourceFile(string Path, bool ClearList)
		{
			m_ResourceFileName = Path;
			ResourceReader resourceReader = null;
			try
				{
				// With ClearList false the file is merged into the current list, which counts as a
				// change; with true the list is replaced and Modified keeps its value.
				if (ClearList)
					m_lvBrowse.Items.Clear();
				else
					m_Modified = true;

				resourceReader = new ResourceReader(Path);
				IDictionaryEnumerator enumerator = resourceReader.GetEnumerator();
			        
				while (enumerator.MoveNext())
				{
					if (!this.KeyDuplication(enumerator.Key.ToString()))
					{
						// Bitmaps are matched by the text of the value's ToString; they keep the
						// Bitmap in Tag and show its size as their value.
						if (enumerator.Value.ToString() == "System.Drawing.Bitmap")
						{
							Bitmap aBitmap = (Bitmap) enumerator.Value;
							ListViewItem lvItem = new ListViewItem(new string[] {enumerator.Key.ToString(), enumerator.Value.ToString(), aBitmap.Size.ToString()});
							lvItem.Tag = aBitmap;
							lvItem.ImageIndex = 1;
							m_lvBrowse.Items.Add(lvItem);
							m_lvBrowse.EnsureVisible(m_lvBrowse.Items.Count - 1);
						}
						else if (enumerator.Value.GetType().FullName == "System.String")
						{
							ListViewItem lvItem = new ListViewItem(new string[] {enumerator.Key.ToString(), enumerator.Value.GetType().FullName,enumerator.Value.ToString()});
							lvItem.ImageIndex = 0;
							m_lvBrowse.Items.Add(lvItem);
							m_lvBrowse.EnsureVisible(m_lvBrowse.Items.Count - 1);
						}
						else
						{
							// Any other type shows its ToString text in both the type and value
							// columns and keeps the object in Tag, so the same object is written
							// back on save.
							ListViewItem lvItem = new ListViewItem(new string[] {enumerator.Key.ToString(), enumerator.Value.ToString(),enumerator.Value.ToString()});
							lvItem.Tag = enumerator.Value;
							lvItem.ImageIndex = 2;
							m_lvBrowse.Items.Add(lvItem);
							m_lvBrowse.EnsureVisible(m_lvBrowse.Items.Count - 1);
						}
						
					}
					else
					{
						// An existing key, compared without case, has its value overwritten in
						// place; the type column, icon and Tag follow the new value.
						ListViewItem lvItem = this.RetrieveDuplicatedListItem(enumerator.Key.ToString());
						if (enumerator.Value.GetType().FullName == "System.String")
						{
							lvItem.SubItems[1].Text = "System.String";
							lvItem.SubItems[2].Text = enumerator.Value.ToString();
							lvItem.Tag = null;
							lvItem.ImageIndex = 0;
						}
						else
						{
							bool isBitmap = enumerator.Value.ToString() == "System.Drawing.Bitmap";
							lvItem.SubItems[1].Text = enumerator.Value.ToString();
							lvItem.SubItems[2].Text = isBitmap ? ((Bitmap) enumerator.Value).Size.ToString() : enumerator.Value.ToString();
							lvItem.Tag = enumerator.Value;
							lvItem.ImageIndex = isBitmap ? 1 : 2;
						}
					} // End of if else statement

				} // End of while statement
				// The width and the preview are reset only after the whole file has been read; a
				// failure partway through skips both.
				this.CalcMaxValueWidth();
				m_pbValue.Image = null;
			} // End of try statement
			
			catch (System.Exception exc)
			{
				MessageBox.Show(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			} // End of try - catch block
			finally
			{
				// The reader is closed even when reading fails. Load errors are reported, and a
				// partial list may remain.
				if (resourceReader != null)
					resourceReader.Close();
			} // End of finally
		} // End of LoadResourceFile function

		/// <summary>
		/// Saves the current file and returns the number of entries written, 0 when saving fails.
		/// </summary>
		public int SaveResourceFile()
		{
			// Stays 0 unless every item was written and the writer closed; after a successful save
			// of five entries it becomes 5.
			int iSaved = 0;
			try
			{
				// The writer targets m_ResourceFileName, so a file must have been loaded or the
				// property set first.
				ResourceWriter resourceWriter = new ResourceWriter(m_ResourceFileName);
				foreach (ListViewItem lvItem in m_lvBrowse.Items)
				{
					// Strings are written from the value column text and all other entries from
					// Tag, which holds the image or loaded object.
					if (lvItem.SubItems[1].Text == "System.String")
						resourceWriter.AddResource(lvItem.Text, lvItem.SubItems[2].Text);
					else
						resourceWriter.AddResource(lvItem.Text, lvItem.Tag);
				} // End of foreach
				resourceWriter.Close();
				m_Modified = false;
				iSaved = m_lvBrowse.Items.Count;
			}
			catch (System.Exception exc)
			{
				MessageBox.Show(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			} // End of try-catch block
			return iSaved;
		} // End of SaveResourceFile function 
		#endregion

		#region Additional Helper Functions
		/// <summary>
		/// Linear scan of the key column that ignores case: with "Logo" listed, both "logo" and
		/// "LOGO" count as duplicates.
		/// </summary>
		private bool KeyDuplication(string Key)
		{
			foreach (ListViewItem lvItem in m_lvBrowse.Items)
				if (lvItem.Text.ToLower() == Key.ToLower())
					return true;
			
			return false;
		} // End of KeyDuplication

		/// <summary>
		/// Uses the same comparison as KeyDuplication and returns the first matching item or null;
		/// LoadResourceFile calls it only after KeyDuplication has found a match.
		/// </summary>
		private ListViewItem RetrieveDuplicatedListItem(string Key)
		{
			foreach (ListViewItem lvItem in m_lvBrowse.Items)
				if (lvItem.Text.ToLower() == Key.ToLower())
					return lvItem;
			return null;
		}

        private void ResourceEditor_Resize(object sender, EventArgs e)
		{
			this.CalcMaxValueWidth();
			// Centers the preview box: with a Width of 626 and the 100-pixel box, Left becomes
			// 263.
			m_pbValue.Left = (this.Width - m_pbValue.Width) / 2;
		} // End of ResourceEditor_Resize function

		/// <summary>
		/// Runs the same sizing as Resize so that the first layout matches later ones.
		/// </summary>
		private void ResourceEditor_Load(object sender, EventArgs e)
		{
			this.CalcMaxValueWidth();
			m_pbValue.Left = (this.Width - m_pbValue.Width) / 2;
		} // End of ResourceEditor_Load function

		/// <summary>
		/// Picks the longest value by character count and then measures that one string in the
		/// list's font; the column gets the larger of that width and the space left after the key
		/// and type columns.
		/// </summary>
		private void CalcMaxValueWidth()
		{
			// first, calculate the max input item
			int tmpMaxLength = 0;
			string tmpMaxString = "";

			foreach (ListViewItem lvItem in m_lvBrowse.Items)
				if (lvItem.SubItems[2].Text.Length > tmpMaxLength)
				{
					tmpMaxLength = lvItem.SubItems[2].Text.Length;
					tmpMaxString = lvItem.SubItems[2].Text;
				} // End of if statement

			// calc the max string width
			m_MaxStringWidth = this.Width - (m_lvBrowse.Columns[0].Width + m_lvBrowse.Columns[1].Width);

			// Example: a Width of 626 minus 130 and 130 leaves 366; a longest value measuring 420
			// pixels widens the column to 420, while one measuring 200 keeps 366. With no values,
			// or only empty ones, measuring is skipped.
			if (tmpMaxString != "")
			{
				Graphics g = m_lvBrowse.CreateGraphics();
				int tmpLenWidth = (int)g.MeasureString(tmpMaxString, m_lvBrowse.Font).Width;
	
				if (tmpLenWidth > m_MaxStringWidth)
					m_MaxStringWidth = tmpLenWidth;
			}
			m_chValue.Width = m_MaxStringWidth;
		} // End of CalcMaxValueWidth function
		#endregion
	}
} // End of TeldaLix.UserControls namespace
