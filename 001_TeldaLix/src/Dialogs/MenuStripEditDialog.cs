/*
 * Edits a menu strip as a tree: a fixed untagged root node, top-level items under it, and
 * drop-down items and separators below those, with each item's settings held in its node's Tag and
 * edited in a property grid. A click selects a node, records its depth and picks what the grid
 * shows, and the context menu's Popup uses that depth to enable or disable actions. Callers can
 * fill the tree through ResetMenu, AddTopLevelMenuItem, AddDropDownMenuItem and
 * InsertMenuSeparator. The OK button turns the tree back into ToolStripMenuItem objects on the
 * assigned MenuStrip. Name edits are checked against the designer form's other tools and every
 * other menu node.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using TeldaLix;
using TeldaLix.FormControls;
using TeldaLix.UserControls;
using TeldaLix.Dialogs;
using TeldaLix.Enumerations;

namespace TeldaLix.Dialogs
{
	/// <summary>
	/// Summary description for MenuStripEditDialog.
	/// </summary>
	public class MenuStripEditDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ContextMenu m_MenuBrowserContextMenu = new System.Windows.Forms.ContextMenu();
		private System.Windows.Forms.MenuItem m_AddMenuItem;
		private System.Windows.Forms.MenuItem m_RemoveMenuItem;
		private System.Windows.Forms.MenuItem m_RemoveMenuImage;
		private System.Windows.Forms.MenuItem m_AddMenuSeparator;
		private System.Windows.Forms.MenuItem m_RemoveMenuSeparator;

		private System.Windows.Forms.Panel m_pnlPropertyContainer;
		private System.Windows.Forms.PropertyGrid m_pgMenuEdit;
		private System.Windows.Forms.Button m_btnOK;
		private System.Windows.Forms.Button m_btnCreateEvents;
		private BaseTreeView m_tvMenuBrowser;
		private System.Drawing.Image m_NoMenuImage;

		/// <summary>
		/// The first image added, NoMenuImage, sits at index 0, which nodes without an image of
		/// their own use; later images are appended and none are removed here.
		/// </summary>
		private System.Windows.Forms.ImageList m_ilMenuBrowser = new ImageList();

		private System.Windows.Forms.MenuStrip m_MenuStrip;

		/// <summary>
		/// Depth of the last node clicked: 0 for the root, 1 for a top-level item, 2 for its
		/// drop-down items, 3 below that.
		/// </summary>
		private int m_NodeLevel;
		/// <summary>
		/// Set to true only by the create-events button after a Yes answer; cleared on every load
		/// and by ResetMenu, and read by the caller through RequestedCreateEvents.
		/// </summary>
		private bool m_RequestedCreateEvents;
		/// <summary>
		/// Name of the item before the current grid edit, used to undo a blank or duplicate name.
		/// </summary>
		private string m_OldName = "";
		/// <summary>
		/// Used by CheckForNameDuplication, so it must be assigned through DesignerControl before
		/// names are added or edited.
		/// </summary>
		private UserControls.FormDesignerControl m_CDesignerControl;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MenuStripEditDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Create a Context Menu
			//

			ConstructContextMenu();

		}

		public bool RequestedCreateEvents
		{
			get
			{
				return m_RequestedCreateEvents;
			}
		}

		public FormDesignerControl DesignerControl
		{
			set
			{
				m_CDesignerControl = value;
			}
		}

		public BaseTreeView MenuStripInfo
		{
			get
			{
				return m_tvMenuBrowser;
			}
		}

		/// <summary>
		/// Target that BuildMenuStrip clears and refills; it has to be set before OK is pressed.
		/// </summary>
		public MenuStrip MenuStrip
		{
			get
			{
				return m_MenuStrip;
			}
			set
			{
				m_MenuStrip = value;
			}
		}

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


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager("C#Studio3Resources", System.Reflection.Assembly.GetExecutingAssembly());

			this.m_NoMenuImage = ((System.Drawing.Image)(resources.GetObject("NoMenuImage")));

			m_ilMenuBrowser.Images.Add(m_NoMenuImage);

			this.m_pnlPropertyContainer = new System.Windows.Forms.Panel();
			this.m_pgMenuEdit = new System.Windows.Forms.PropertyGrid();
			this.m_btnOK = new System.Windows.Forms.Button();
			this.m_tvMenuBrowser = new FormControls.BaseTreeView();
			this.m_btnCreateEvents = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_pnlPropertyContainer
			// 
			this.m_pnlPropertyContainer.Size = new System.Drawing.Size(224, 248);
			this.m_pnlPropertyContainer.Name = "m_pnlPropertyContainer";
			this.m_pnlPropertyContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_pnlPropertyContainer.TabIndex = 6;
			this.m_pnlPropertyContainer.Location = new System.Drawing.Point(272, 24);
			this.m_pnlPropertyContainer.Controls.AddRange(new System.Windows.Forms.Control[] {this.m_pgMenuEdit});
			// 
			// m_pgMenuEdit
			// 
			this.m_pgMenuEdit.Size = new System.Drawing.Size(222, 246);
			this.m_pgMenuEdit.Name = "m_pgMenuEdit";
			this.m_pgMenuEdit.TabIndex = 1;
			this.m_pgMenuEdit.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// m_btnOK
			// 
			this.m_btnOK.Text = "OK";
			this.m_btnOK.Size = new System.Drawing.Size(80, 24);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.TabIndex = 4;
			this.m_btnOK.Location = new System.Drawing.Point(416, 296);
			// 
			// m_tvMenuBrowser
			// 
			this.m_tvMenuBrowser.Size = new System.Drawing.Size(224, 248);
			this.m_tvMenuBrowser.Name = "m_tvMenuBrowser";
			this.m_tvMenuBrowser.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_tvMenuBrowser.TabIndex = 5;
			this.m_tvMenuBrowser.LineColor = System.Drawing.Color.Black;
			this.m_tvMenuBrowser.Location = new System.Drawing.Point(16, 24);
			// 
			// m_btnCreateEvents
			// 
			this.m_btnCreateEvents.Text = "Create click events";
			this.m_btnCreateEvents.Location = new System.Drawing.Point(272, 296);
			this.m_btnCreateEvents.Width = 115;
			this.m_btnCreateEvents.Click += new System.EventHandler(m_btnCreateEvents_Clicked);
			// 
			// MenuStripEditDialog
			// 
			this.Name = "MenuStipEditDialog";
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Size = new System.Drawing.Size(524, 354);
			this.Text = "Menustrip Edit";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.m_pnlPropertyContainer,
									  this.m_btnOK,
									  this.m_tvMenuBrowser,
									  this.m_btnCreateEvents});

			this.m_tvMenuBrowser.Nodes.Add("FormMainMenuStrip");

			this.m_tvMenuBrowser.ResetNodeCollation();
			this.m_tvMenuBrowser.MouseDown += new MouseEventHandler(m_tvMenuBrowser_MouseDown);
			this.m_tvMenuBrowser.ImageList = m_ilMenuBrowser;
			this.m_tvMenuBrowser.ContextMenu = m_MenuBrowserContextMenu;

			this.m_pgMenuEdit.PropertyValueChanged += new PropertyValueChangedEventHandler(m_pgMenuEdit_PropertyValueChanged);
			this.m_pgMenuEdit.SelectedGridItemChanged += new SelectedGridItemChangedEventHandler(m_pgMenuEdit_SelectedGridItemChanged);
			this.m_btnOK.Click += new EventHandler(m_btnOK_Clicked);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Turns a MenuShortcut value into Keys by letter offset: values below ShiftCtrlA map to
		/// Ctrl plus the letter 65 + value - 1, so a value of 3 gives 'C' and Ctrl+C; the rest map
		/// to Ctrl+Shift with 65 + value - 27, so 27 gives Ctrl+Shift+A. MenuShortcut.None returns
		/// Keys.A with no modifier, which BuildMenuStrip avoids by checking for None first.
		/// </summary>
		private Keys CreateShortcut(MenuShortcut Shortcut)
		{
			Keys shortCut=System.Windows.Forms.Keys.A;

			if (Shortcut != MenuShortcut.None)
			{
				if (Shortcut < MenuShortcut.ShiftCtrlA)
				{
					string strConvKey = Convert.ToString((char)(65+(int)Shortcut-1));

					// The one-letter string is parsed by the Keys type converter and then combined
					// with the modifier flags.
					shortCut = System.Windows.Forms.Keys.Control |
						(Keys)System.ComponentModel.TypeDescriptor.GetConverter(typeof(Keys)).ConvertFrom(strConvKey);
				}
				else
				{
					string strConvKey = Convert.ToString((char)(65+(int)Shortcut-27));

					shortCut = System.Windows.Forms.Keys.Shift | Keys.Control |
						(Keys)System.ComponentModel.TypeDescriptor.GetConverter(typeof(Keys)).ConvertFrom(strConvKey);


				}
			}
			return shortCut;
		}

		/// <summary>
		/// Handlers are wired here once; which entries are enabled is decided each time the menu
		/// opens, in m_MenuBrowserContextMenu_Popup.
		/// </summary>
		private void ConstructContextMenu()
		{
			m_MenuBrowserContextMenu.MenuItems.Add(m_AddMenuItem = 
				new MenuItem ("Add Menu Item", new EventHandler(m_AddMenuItem_Selected)));
			m_MenuBrowserContextMenu.MenuItems.Add(m_RemoveMenuItem = 
				new MenuItem ("Remove Menu Item", new EventHandler(m_RemoveMenuItem_Selected)));
			m_MenuBrowserContextMenu.MenuItems.Add("-");
			m_MenuBrowserContextMenu.MenuItems.Add(m_AddMenuSeparator = 
				new MenuItem ("Add Menu Separator", new EventHandler(m_AddMenuSeparator_Selected)));
			m_MenuBrowserContextMenu.MenuItems.Add(m_RemoveMenuSeparator = 
				new MenuItem ("Remove Menu Separator", new EventHandler(m_RemoveMenuSeparator_Selected)));
			m_MenuBrowserContextMenu.MenuItems.Add("-");
			m_MenuBrowserContextMenu.MenuItems.Add(m_RemoveMenuImage = 
				new MenuItem ("Remove Menu Image", new EventHandler(m_RemoveMenuImage_Selected)));
			m_MenuBrowserContextMenu.Popup += new EventHandler(m_MenuBrowserContextMenu_Popup);
		}

		/// <summary>
		/// Rebuilds m_MenuStrip by walking the nodes GetNextNode yields after ResetNodeCollation.
		/// tsChildMenu is the item that receives the next drop-down entry: a top-level node
		/// replaces it, a node with children becomes it after being added, and a leaf adds an item
		/// or separator to it without changing it.
		/// </summary>
		public void BuildMenuStrip()
		{

			// Clearing first means pressing OK again does not duplicate items.
			m_MenuStrip.Items.Clear();

			m_tvMenuBrowser.ResetNodeCollation();

			// Skip the root node

			m_tvMenuBrowser.GetNextNode();

			// The GetNextNode call above consumes the root, so the loop starts at the root's first
			// child.
			TreeNode tnMainMenu = m_tvMenuBrowser.GetNextNode();

            ToolStripMenuItem tsChildMenu  = null;
            ToolStripMenuItem tsMenu = null;

			while (tnMainMenu != null)
			{

				// A node directly under the untagged root is a top-level item, and its Tag is a
				// TopLevelMenuItemDesigner.
				if (tnMainMenu.Parent.Text == "FormMainMenuStrip" && 
                    tnMainMenu.Parent.Tag == null)
				{
				    TopLevelMenuItemDesigner mid = (TopLevelMenuItemDesigner) tnMainMenu.Tag;

                    tsMenu       = new ToolStripMenuItem();
                    tsMenu.Name  = mid.Name;
                    tsMenu.Text  = mid.Text;

                    m_MenuStrip.Items.Add(tsMenu);

                    tsChildMenu = tsMenu;
				}
				else if (tnMainMenu.Nodes.Count == 0)
				{
					// Separators are recognised by their fixed label; they carry no Tag, so the
					// cast below is only reached for items.
					if (tnMainMenu.Text == "-------------")
					{
                        tsChildMenu.DropDownItems.Add(new ToolStripSeparator());
					}
					else
					{
					    DropDownMenuItemDesigner dddMenuDesigner = (DropDownMenuItemDesigner) tnMainMenu.Tag;

						tsMenu = new ToolStripMenuItem();
						tsMenu.Name = dddMenuDesigner.Name;
						tsMenu.Text = dddMenuDesigner.Text;
						tsMenu.Image = dddMenuDesigner.Image;
			            tsMenu.ImageTransparentColor = dddMenuDesigner.ImageTransparentColor;

						// None is skipped so CreateShortcut's fallback Keys.A is never assigned.
						if (dddMenuDesigner.Shortcut != MenuShortcut.None)
						{
							tsMenu.ShortcutKeys = CreateShortcut(dddMenuDesigner.Shortcut);
						}

                        tsChildMenu.DropDownItems.Add(tsMenu);

					}

				}
				else // sub-menu
				{
					if (tnMainMenu.Text == "-------------" && tnMainMenu.Tag == null)
					{
                        tsChildMenu.DropDownItems.Add(new ToolStripSeparator());	
					}
					else
					{
					    DropDownMenuItemDesigner dddMenuDesigner = (DropDownMenuItemDesigner) tnMainMenu.Tag;

						tsMenu = new ToolStripMenuItem();
						tsMenu.Name = dddMenuDesigner.Name;
						tsMenu.Text = dddMenuDesigner.Text;
						tsMenu.Image = dddMenuDesigner.Image;

						if (dddMenuDesigner.Shortcut != MenuShortcut.None)
						{
							tsMenu.ShortcutKeys = CreateShortcut(dddMenuDesigner.Shortcut);
						}
                        tsChildMenu.DropDownItems.Add(tsMenu);
					}

                    // Leaves that come after this node are added under this item, making it a
                    // nested drop-down.
                    tsChildMenu = tsMenu;
				}

				tnMainMenu = m_tvMenuBrowser.GetNextNode();

			}		
		}

		/// <summary>
		/// Clears the create-events request each time the form loads, so an earlier Yes answer does
		/// not carry over.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			m_RequestedCreateEvents = false;
			base.OnLoad (e);
		}

		/// <summary>
		/// Only records the request; the caller reads RequestedCreateEvents after the dialog
		/// closes.
		/// </summary>
		private void m_btnCreateEvents_Clicked(Object sender, EventArgs e)
		{
			DialogResult iResult = System.Windows.Forms.MessageBox.Show(
				"This will create click events for your menu items. Please note that existing" + 
				" events will be overwritten. Use this feature when you are happy with your menu design"  +
				" and names. Continue?",
				"Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

			if (iResult == DialogResult.Yes)
			{
				m_RequestedCreateEvents = true;
			}
		}

		private void m_btnOK_Clicked(Object sender, EventArgs e)
		{
			// Within this dialog the strip is rebuilt only here, so closing it another way leaves
			// m_MenuStrip as it was.
			BuildMenuStrip();
			Close();
		}

		/// <summary>
		/// Adds a child under the selected node: under the root it becomes a top-level item,
		/// elsewhere a drop-down item. The first candidate name is "MenuItem" plus
		/// GetNodeCount(true); if that returns 4, "MenuItem4" is tried, and if it is taken the loop
		/// tries MenuItem5, MenuItem6 and so on.
		/// </summary>
		private void m_AddMenuItem_Selected(Object sender, EventArgs e)
		{

			// Adding a Child to a top-level parent?

			if (m_tvMenuBrowser.SelectedNode.Parent == null)
			{
				TopLevelMenuItemDesigner mid = new TopLevelMenuItemDesigner();
				mid.Name = "MenuItem" + m_tvMenuBrowser.GetNodeCount(true);

				// The node label is taken from this first candidate and is not updated by the
				// renaming loop below.
				mid.Text = mid.Name;

				TreeNode t = new TreeNode(mid.Text);
				t.Tag = mid;
				t.ImageIndex = 0;
				t.SelectedImageIndex = 0;

				int incVal = m_tvMenuBrowser.GetNodeCount(true) + 1;

				// Check for Name Duplication
		
				while (CheckForNameDuplication(mid.Name, t, false) == true)
				{
					mid.Name = "MenuItem" + incVal;
					incVal++;
				}
			
				// Update the dialog
				m_tvMenuBrowser.SelectedNode.Nodes.Add(t);
			}
			else // all the rest
			{

				DropDownMenuItemDesigner ddmd = new DropDownMenuItemDesigner();
				ddmd.Name = "MenuItem" + m_tvMenuBrowser.GetNodeCount(true);
				ddmd.Text = ddmd.Name;

				TreeNode t = new TreeNode(ddmd.Text);
				t.Tag = ddmd;
				t.ImageIndex = 0;
				t.SelectedImageIndex = 0;

				int incVal = m_tvMenuBrowser.GetNodeCount(true) + 1;

				// Check for Name Duplication
		
				while (CheckForNameDuplication(ddmd.Name, t, false) == true)
				{
					ddmd.Name = "MenuItem" + incVal;
					incVal++;
				}
			
				// Update the dialog
				m_tvMenuBrowser.SelectedNode.Nodes.Add(t);
			}
			
			// Expand the tree
			m_tvMenuBrowser.ExpandAll();
		}

		private void m_RemoveMenuItem_Selected(Object sender, EventArgs e)
		{
			// Removal goes through the parent's collection; Popup keeps this entry disabled for
			// the root, whose Parent is null.
			TreeNode t = m_tvMenuBrowser.SelectedNode.Parent;
			t.Nodes.Remove(m_tvMenuBrowser.SelectedNode);
			
			// Update the dialog

			if (m_tvMenuBrowser.SelectedNode.Text == "FormMainMenuStrip" &&
				m_tvMenuBrowser.SelectedNode.Tag == null)
			{
				m_pgMenuEdit.SelectedObject = null;
			}
			else
			{
				m_pgMenuEdit.SelectedObject = m_tvMenuBrowser.SelectedNode.Tag;
			}
			

		}

		/// <summary>
		/// Separator nodes have the fixed dash label and no Tag, which is how BuildMenuStrip, the
		/// click handler and Popup tell them apart from items.
		/// </summary>
		private void m_AddMenuSeparator_Selected(Object sender, EventArgs e)
		{
			TreeNode t = new TreeNode("-------------");
			m_tvMenuBrowser.SelectedNode.Nodes.Add(t);
			m_tvMenuBrowser.ExpandAll();
		}

		private void m_RemoveMenuSeparator_Selected(Object sender, EventArgs e)
		{
			TreeNode t = m_tvMenuBrowser.SelectedNode.Parent;
			t.Nodes.Remove(m_tvMenuBrowser.SelectedNode);

			if (m_tvMenuBrowser.SelectedNode.Text == "FormMainMenuStrip" ||
				m_tvMenuBrowser.SelectedNode.Text == "-------------")
			{
				if (m_tvMenuBrowser.SelectedNode.Tag == null)
				{
					m_pgMenuEdit.SelectedObject = null;
					return;
				}
			}

			m_pgMenuEdit.SelectedObject = m_tvMenuBrowser.SelectedNode.Tag;
	
		}

		/// <summary>
		/// Popup enables this only for a drop-down item that has an image, so the cast holds.
		/// Setting Image to null also empties its ImageName; the node falls back to index 0 and the
		/// grid is refreshed to show the cleared value.
		/// </summary>
		private void m_RemoveMenuImage_Selected(Object sender, EventArgs e)
		{
			DropDownMenuItemDesigner ddmd =
				(DropDownMenuItemDesigner) m_tvMenuBrowser.SelectedNode.Tag;
		
			ddmd.Image = null;
			m_tvMenuBrowser.SelectedNode.ImageIndex = 0;
			m_tvMenuBrowser.SelectedNode.SelectedImageIndex = 0;
			m_pgMenuEdit.Refresh();
		}

		private void m_tvMenuBrowser_MouseDown(Object sender, MouseEventArgs e)
		{
			// Clicking also selects, so a right-click sets the node that the context menu then
			// acts on.
			m_tvMenuBrowser.SelectedNode = m_tvMenuBrowser.GetNodeAt(e.X, e.Y);

			if (m_tvMenuBrowser.SelectedNode != null)
			{
				// The root and separators have nothing to edit, so the grid is cleared.
				if (m_tvMenuBrowser.SelectedNode.Text == "FormMainMenuStrip" ||
					(m_tvMenuBrowser.SelectedNode.Text == "-------------" &&
					m_tvMenuBrowser.SelectedNode.Tag == null))
				{
					m_pgMenuEdit.SelectedObject = null;
				}
				else if (m_tvMenuBrowser.SelectedNode.Parent.Text ==
					"FormMainMenuStrip" &&
					m_tvMenuBrowser.SelectedNode.Parent.Tag == null)
				{
					// A child of the root holds a TopLevelMenuItemDesigner; deeper nodes hold a
					// DropDownMenuItemDesigner.
					m_pgMenuEdit.SelectedObject =
						 (TopLevelMenuItemDesigner) m_tvMenuBrowser.SelectedNode.Tag;
				}
				else
				{
					m_pgMenuEdit.SelectedObject =
						 (DropDownMenuItemDesigner) m_tvMenuBrowser.SelectedNode.Tag;
				}

				// What level of the menu is the selected node?

				m_NodeLevel = 0;
				// Counts the steps up to the root; e.g. an item inside a top-level menu goes to
				// its top-level parent and then the root, giving 2.
				TreeNode t = m_tvMenuBrowser.SelectedNode;

				while (t.Parent != null)
				{
					t = t.Parent;
					m_NodeLevel++;
				}
			}
			else
			{
				m_pgMenuEdit.SelectedObject = null;
				m_NodeLevel = 0;
			}
		}

		/// <summary>
		/// Enables entries from m_NodeLevel and the selected node, both set by the preceding
		/// MouseDown. Nodes deeper than level 2 get no actions, the root can only gain items, and
		/// only level-1 nodes allow adding both items and separators.
		/// </summary>
		private void m_MenuBrowserContextMenu_Popup(Object sender, EventArgs e)
		{

			m_AddMenuSeparator.Enabled = false;

			if (m_NodeLevel > 2)
			{				
				m_RemoveMenuItem.Enabled = false;
				m_AddMenuItem.Enabled = false;
				m_RemoveMenuImage.Enabled = false;
				m_AddMenuSeparator.Enabled = false;
				m_RemoveMenuSeparator.Enabled = false;
				return;
			}
						
			if (m_tvMenuBrowser.SelectedNode != null)
			{
                // Top level menu item
                
                if (m_tvMenuBrowser.SelectedNode.Text == "FormMainMenuStrip" &&
					m_tvMenuBrowser.SelectedNode.Tag == null)
				{
					m_AddMenuItem.Enabled = true;
					m_RemoveMenuItem.Enabled = false;
					m_RemoveMenuImage.Enabled = false;
					m_RemoveMenuSeparator.Enabled = false;
				}
				else if (m_tvMenuBrowser.SelectedNode.Text != "-------------" &&
					m_tvMenuBrowser.SelectedNode.Tag != null)
				{
                    // Any other menu item
                    
					if (m_NodeLevel > 0 && m_NodeLevel < 2)
					{
						m_AddMenuSeparator.Enabled = true;
						m_AddMenuItem.Enabled = true;
					}
					else
					{
						m_AddMenuSeparator.Enabled = false;
						m_AddMenuItem.Enabled = false;
					}

					m_RemoveMenuItem.Enabled = true;
					m_RemoveMenuSeparator.Enabled = false;
				
					// A top-level item's Tag is a TopLevelMenuItemDesigner, so this cast throws
					// and the catch leaves the image entry disabled.
					try
					{
						DropDownMenuItemDesigner ddmd =
							(DropDownMenuItemDesigner) m_tvMenuBrowser.SelectedNode.Tag;

						if (ddmd.Image != null)
						{
							m_RemoveMenuImage.Enabled = true;
						}
						else
						{
							m_RemoveMenuImage.Enabled = false;
						}
					}
					catch
					{
						m_RemoveMenuImage.Enabled = false;
					}
				}
				else									// separator
				{
					m_RemoveMenuItem.Enabled = false;
					m_RemoveMenuSeparator.Enabled = true;
					m_RemoveMenuImage.Enabled = false;
					m_AddMenuItem.Enabled = false;

					if (m_NodeLevel > 0 && m_NodeLevel < 2)
					{
						m_AddMenuSeparator.Enabled = true;
					}
					else
					{
						m_AddMenuSeparator.Enabled = false;
					}

				}
			}
			else
			{
				m_RemoveMenuItem.Enabled = false;
				m_AddMenuItem.Enabled = false;
				m_RemoveMenuImage.Enabled = false;
				m_AddMenuSeparator.Enabled = false;
				m_RemoveMenuSeparator.Enabled = false;
			}
		}

		/// <summary>
		/// The grid raises this after it has written the new value into the selected designer
		/// object, so rejected values are undone by writing the old one back.
		/// </summary>
		private void m_pgMenuEdit_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			// A property has changed on the Menu Edit property grid.
			// We need to store the new value internal to the Menu Item
			// and change the Browser display appropriately.

			if (e.ChangedItem.PropertyDescriptor.Name == "Text")
			{
				m_tvMenuBrowser.SelectedNode.Text = e.ChangedItem.Value.ToString();
			}
			else if (e.ChangedItem.PropertyDescriptor.Name == "Image")
			{
				if (e.ChangedItem.Value == null)
				{
					m_tvMenuBrowser.SelectedNode.ImageIndex = 0;
					m_tvMenuBrowser.SelectedNode.SelectedImageIndex = 0;
					return;
				}
				// Each new image is appended, so with only NoMenuImage present the first one lands
				// at index 1.
				m_ilMenuBrowser.Images.Add((Image) e.ChangedItem.Value);
				m_tvMenuBrowser.SelectedNode.ImageIndex = m_ilMenuBrowser.Images.Count-1;
				m_tvMenuBrowser.SelectedNode.SelectedImageIndex = m_ilMenuBrowser.Images.Count-1;

			}
			else if (e.ChangedItem.PropertyDescriptor.Name == "Shortcut")
			{
				// Verify that this property can 'legally' be changed
				// on the selected Menu Item. If scut is set for top
				// level menu item, or it has child nodes, show a message
				// box and leave.
		
				if (m_tvMenuBrowser.SelectedNode.Parent.Text == "FormMainMenuStrip" ||
					m_tvMenuBrowser.SelectedNode.Nodes.Count > 0)
				{
					System.Windows.Forms.MessageBox.Show("Only drop down menu items can have a shortcut.",
						"Information", MessageBoxButtons.OK, MessageBoxIcon.Information);

					// Restore since it is illegal

					DropDownMenuItemDesigner ddmd = (DropDownMenuItemDesigner) m_pgMenuEdit.SelectedObject;
					// TopLevelMenuItemDesigner has no Shortcut property, so the object edited here
					// is a drop-down item.
					ddmd.Shortcut = MenuShortcut.None;

					return;
				}
			}
			else if (e.ChangedItem.PropertyDescriptor.Name == "Name")
			{
				if (e.ChangedItem.Value.ToString() == "")
				{
					System.Windows.Forms.MessageBox.Show("Blank name entries are not allowed.",
						"Information", MessageBoxButtons.OK, MessageBoxIcon.Information);

					// Change it back to the previous name

					if (m_tvMenuBrowser.SelectedNode.Parent.Parent == null)
					{
						// A node whose grandparent is null sits directly under the root and so
						// holds a TopLevelMenuItemDesigner.
						TopLevelMenuItemDesigner mid = (TopLevelMenuItemDesigner)
							
							m_tvMenuBrowser.SelectedNode.Tag;
							mid.Name = m_OldName;
					}
					else
					{
						DropDownMenuItemDesigner ddmd = (DropDownMenuItemDesigner)
							
							m_tvMenuBrowser.SelectedNode.Tag;
							ddmd.Name = m_OldName;
					}

					// Refresh makes the grid show the restored name instead of the rejected one.
					m_pgMenuEdit.Refresh();
					return;
				}

				// Passing true lets a name that matches only the selected node itself pass without
				// counting as a duplicate.
				if (CheckForNameDuplication(e.ChangedItem.Value.ToString(), 
					m_tvMenuBrowser.SelectedNode, true) == true)
				{
					System.Windows.Forms.MessageBox.Show("Cannot change the Name property to '" + 
						(String) e.ChangedItem.Value + "' because it is already in use. ",
						"Information", MessageBoxButtons.OK, MessageBoxIcon.Information);

					// Change it back to the previous name

					if (m_tvMenuBrowser.SelectedNode.Parent.Parent == null)
					{
						TopLevelMenuItemDesigner mid = (TopLevelMenuItemDesigner)
							
							m_tvMenuBrowser.SelectedNode.Tag;
						mid.Name = m_OldName;
					}
					else
					{
						DropDownMenuItemDesigner ddmd = (DropDownMenuItemDesigner)
							
							m_tvMenuBrowser.SelectedNode.Tag;
						ddmd.Name = m_OldName;
					}

					m_pgMenuEdit.Refresh();
					return;
				}
				// Becomes the fallback for the next rejected rename while this row stays selected.
				m_OldName = e.ChangedItem.Value.ToString();
			}
		}

		/// <summary>
		/// For a row whose value is not a string, the as cast stores null in m_OldName.
		/// </summary>
		private void m_pgMenuEdit_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
		{
			// The selected row's value is kept as the name before a change, since Mono's
			// PropertyGrid gives the new value as e.OldValue.
			m_OldName = e.NewSelection.Value as string;
		}

		/// <summary>
		/// Returns the tree to just the untagged root, which the loading methods below rely on
		/// being Nodes[0].
		/// </summary>
		public void ResetMenu()
		{
			m_tvMenuBrowser.Nodes.Clear();
			m_tvMenuBrowser.Nodes.Add("FormMainMenuStrip");
			m_tvMenuBrowser.ResetNodeCollation();
			m_RequestedCreateEvents = false;
			m_pgMenuEdit.SelectedObject = null;
		}

		/// <summary>
		/// Appends under the root; the loading methods below add to the last top-level node, so
		/// this must be called before that node's separators and drop-down items.
		/// </summary>
		public void AddTopLevelMenuItem(string Name, string Text)
		{
				
			TopLevelMenuItemDesigner mid = new TopLevelMenuItemDesigner();
			mid.Name = Name;
			mid.Text = Text;

			TreeNode t = new TreeNode(mid.Text, 0, 0);
			t.Tag = mid;

			// Update the dialog
			m_tvMenuBrowser.Nodes[0].Nodes.Add(t);
		}

		/// <summary>
		/// Inserts into the last top-level node at Index, which must lie between 0 and that node's
		/// child count; with no top-level node yet, Nodes[Count-1] is out of range and throws.
		/// </summary>
		public void InsertMenuSeparator(int Index)
		{
			TreeNode t = new TreeNode("-------------", 0, 0);
			m_tvMenuBrowser.Nodes[0].Nodes[m_tvMenuBrowser.Nodes[0].Nodes.Count-1].Nodes.Insert(Index, t);
		}

		/// <summary>
		/// The int is cast straight to MenuShortcut. Name is set before Image, so ImageName is
		/// built from the final name; an image is appended to the list and its new last index is
		/// used for both node states, while no image means index 0.
		/// </summary>
		public void AddDropDownMenuItem(string Name, string Text, Image MenuImage, int MenuShortcut)
		{

			DropDownMenuItemDesigner ddmd = new DropDownMenuItemDesigner();
			ddmd.Name = Name;
			ddmd.Text = Text;
			ddmd.Image = MenuImage;
			ddmd.Shortcut = (MenuShortcut) MenuShortcut;

			TreeNode t;
			if (ddmd.Image != null)
			{
				m_ilMenuBrowser.Images.Add(ddmd.Image);

				t = new TreeNode(ddmd.Text, m_ilMenuBrowser.Images.Count-1, 
					m_ilMenuBrowser.Images.Count-1);
			}
			else
			{
				t = new TreeNode(ddmd.Text, 0, 0);
			}
			
			t.Tag = ddmd;
			
			// Update the dialog
			m_tvMenuBrowser.Nodes[0].Nodes[m_tvMenuBrowser.Nodes[0].Nodes.Count-1].Nodes.Add(t);
	
		}

		public void ResolveImageTransparentColor(string Name, string TransColor)
		{
			// Convert to color

			System.ComponentModel.TypeConverter tcColor = 
				System.ComponentModel.TypeDescriptor.GetConverter(typeof(Color));

			// Trailing semicolons are trimmed before the Color type converter parses the string,
			// e.g. "Red;" becomes "Red".
			Color clr = (Color) tcColor.ConvertFrom(TransColor.TrimEnd(';'));
			m_tvMenuBrowser.ResetNodeCollation();

			TreeNode t;
			DropDownMenuItemDesigner ddmd;
			// This first call consumes the root, and the do-loop fetches the next node at the top
			// of each pass, so the loop ends on the null that follows the last node.
			t = m_tvMenuBrowser.GetNextNode();
			do
			{
				t = m_tvMenuBrowser.GetNextNode();
			
				if (t != null)
				{
					if (t.Tag != null)								// Ignore nodes with no tag
					{
						// Matching by type name skips TopLevelMenuItemDesigner tags.
						if (t.Tag.GetType().Name == "DropDownMenuItemDesigner") // only those with image
						{
							ddmd = (DropDownMenuItemDesigner) t.Tag;

							if (ddmd.Name == Name)
							{
								// Set the Image Transparent Color
								ddmd.ImageTransparentColor = clr;
								// Only the first item with a matching name is updated.
								return;
							}
						}
					}
				}
			
			} while (t != null);
		}

		/// <summary>
		/// Reports whether any menu item already uses Name, without consulting the form's other
		/// tools and without excluding any node.
		/// </summary>
		public bool CheckForToolMenuDuplication(string Name)
		{
				

			m_tvMenuBrowser.ResetNodeCollation();

			// Skip the root node

			m_tvMenuBrowser.GetNextNode();

			TreeNode t = m_tvMenuBrowser.GetNextNode();

			while (t != null)
			{
				
				if (t.Tag != null)
				{
					// A null grandparent means a child of the root, whose Tag is a
					// TopLevelMenuItemDesigner; separators are skipped by the null-Tag check
					// above.
					if (t.Parent.Parent == null)
					{
						TopLevelMenuItemDesigner mid = (TopLevelMenuItemDesigner) t.Tag;

						if (mid.Name == Name)
						{
							return true;			// Duplication detected!
						}
					}
					else
					{
						DropDownMenuItemDesigner ddmd = (DropDownMenuItemDesigner) t.Tag;

						if (ddmd.Name == Name)
						{
							return true;			// Duplication detected!
						}
					}
				}
			
				t = m_tvMenuBrowser.GetNextNode();

			}		
			return false;
		}

		/// <summary>
		/// Checks the form's other tools first, and then every tagged menu node. If
		/// ExcludeSelectedNode is true, a match on SelectedNode itself is ignored.
		/// m_CDesignerControl must be set through DesignerControl before this is called.
		/// </summary>
		public bool CheckForNameDuplication(string Name, TreeNode SelectedNode,
			bool ExcludeSelectedNode)
		{
			// Check other tools first
			if (m_CDesignerControl.FDesignerForm.CheckForToolNameDuplication(Name, null) == true)
			{
			    return true;
			}

			// Each walk starts with ResetNodeCollation, so it begins at the root wherever an
			// earlier walk stopped.
			m_tvMenuBrowser.ResetNodeCollation();

			// Skip the root node

			m_tvMenuBrowser.GetNextNode();

			TreeNode t = m_tvMenuBrowser.GetNextNode();

			while (t != null)
			{
				
				if (t.Tag != null)
				{
					// The same depth test as in CheckForToolMenuDuplication picks the designer
					// type for the cast.
					if (t.Parent.Parent == null)
					{
						TopLevelMenuItemDesigner mid = (TopLevelMenuItemDesigner) t.Tag;

						if (ExcludeSelectedNode)
						{
							// The selected node is skipped by reference, so a node keeping its own
							// name is not reported.
							if (mid.Name == Name && t != SelectedNode)
								{
									return true;			// Duplication detected!
								}
						}
						else
						{
							if (mid.Name == Name)
							{
								return true;			// Duplication detected!
							}
						}

					}
					else
					{
						DropDownMenuItemDesigner ddmd = (DropDownMenuItemDesigner) t.Tag;

						if (ExcludeSelectedNode)
						{
							if (ddmd.Name == Name && t != SelectedNode)
								{
									return true;			// Duplication detected!
								}
						}
						else
						{
							if (ddmd.Name == Name)
							{
								return true;			// Duplication detected!
							}
						}

					}
				}
			
				t = m_tvMenuBrowser.GetNextNode();

			}		
			return false;
		}
	}
}
