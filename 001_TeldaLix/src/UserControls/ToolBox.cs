/*
 * Draws a scrollable, owner-painted column of form-designer tools, each a 20-pixel row with an
 * icon and a name, and hands the one the user clicks to the designer control as its selected tool.
 * The built-in tools are created in a fixed order that matches the icon list, and custom controls
 * loaded from DLL files are appended after them and recorded as a "path¬type¬" string that can be
 * saved and read back. Mouse moves work out a highlighted row from the scroll offset, a left click
 * turns it into the selection, and painting redraws the rows from the same scroll state. A click
 * on MenuStrip or ImageList does not hand a tool to the designer; it adds one instance of that
 * component to the component list and the designer form. The MenuStripEditDialog,
 * ComponentListView and FormDesignerControl setters have to be called before tools are clicked,
 * because click handling uses them without null checks.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using TeldaLix.FormControls;
using TeldaLix.Collections;
using TeldaLix.Dialogs;
using System.Resources;

namespace TeldaLix.UserControls
{
	/// <summary>
	/// Owner-drawn tool list. Its float index fields are shared between painting and hit-testing:
	/// DisplayTools sets the visible range, and OnMouseMove clamps the highlighted row to it.
	/// </summary>
	public class ToolBox : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Client size less the scroll bar width and one more pixel, refreshed by
		/// UpdateMeasurements; its width sizes each row and its height sets how many rows are
		/// drawn.
		/// </summary>
		private Size m_ControlClientSize = new Size(0, 0);
		/// <summary>
		/// Only the height is used: the height of all rows, tool count times TOOL_HEIGHT, which
		/// becomes the scroll bar maximum.
		/// </summary>
		private Size m_VirtualClientSize = new Size(0, 0);
		/// <summary>
		/// Height in pixels of one tool row, used for drawing, hit-testing and the scroll range.
		/// </summary>
		private const int TOOL_HEIGHT = 20;
		/// <summary>
		/// Left offset of each tool name, leaving room for the 16-pixel icon drawn at x = 3.
		/// </summary>
		private const int IMAGE_PADDING = 24;
		private FormDesignerControl m_CFormDesignerControl;
		private VScrollBar m_CVScrollBar = new VScrollBar();
		private ListView m_CComponentListView;
		private int m_ScrollWidth;
		/// <summary>
		/// Fractional index of the top visible row, the scroll value divided by TOOL_HEIGHT; a
		/// scroll value of 30 gives 1.5.
		/// </summary>
		private float m_VisibleStartTool;
		/// <summary>
		/// Last row index that is painted: the start plus the number of whole rows that fit the
		/// client height.
		/// </summary>
		private float m_VisibleEndTool;
		/// <summary>
		/// Row under the mouse. It is -1 after the mouse leaves and -2 after it enters but before
		/// it moves, so no row is highlighted and a click then clears the selection.
		/// </summary>
		private float m_HighlightedToolIndex = -1;
		/// <summary>
		/// Index into m_Tools of the chosen row, or -1 for none; that row is drawn in Azure and
		/// decides whether the context menu can remove a tool.
		/// </summary>
		private float m_SelectedToolIndex = -1;
		/// <summary>
		/// Ordered tool entries: indices 0 to 30 are the built-in tools from CreateTools, and
		/// custom tools follow from index 31.
		/// </summary>
		private ArrayList m_Tools = new ArrayList();
		/// <summary>
		/// Prototype objects that GetToolTypeFromBase searches first; they are never shown as rows.
		/// </summary>
		private ArrayList m_ToolSubComponentsCollection = new ArrayList();
		/// <summary>
		/// Set once a custom tool loads; RemoveCustomTool does not clear it.
		/// </summary>
		private bool m_CustomToolAdded = false;
		private MenuItem m_MRemoveCustomTool;
		private bool m_Enabled = true;
		/// <summary>
		/// Icons in the same order as the built-in tools, so a row's index is also its icon index;
		/// it is also the component list's small image list.
		/// </summary>
		private ImageList m_ImageList = new ImageList();
		/// <summary>
		/// One "path¬type¬" string per loaded custom tool; joined together they form the
		/// UserControlReferences value.
		/// </summary>
		private StringCollection m_UserControlReferences = new StringCollection();
		// Dialog
		private MenuStripEditDialog m_FMenuStripEditDialog;
		/// <summary>
		/// Each message dialog is shown only while its Display flag is true; the matching public
		/// boolean properties read and set those flags.
		/// </summary>
		private OptionMessageDialog m_FAddToolMessageDialog = new OptionMessageDialog("A tool has been added to your ToolBox. To remove this, right mouse click " +
																					 "on the tool within the ToolBox to display option for removal.");
		private OptionMessageDialog m_FUseImageListMessageDialog = new OptionMessageDialog("An ImageList has been added to your form (one ImageList per form). " +
			"All compatible tools can utilize this ImageList. To delete this ImageList, " +
			"right mouse click on it within the Component List and select DELETE.");
		private OptionMessageDialog m_FUseMenuStripMessageDialog = new OptionMessageDialog("To edit the menu strip click on its entry within the component " +
			"list view. To delete the menu strip, right mouse click on its entry " +
			"and select delete.");
		private OptionMessageDialog m_FUseSplitterMessageDialog = new OptionMessageDialog("The Splitter tool appears black for designer purposes only.");
		// context
		private ContextMenu m_MToolBoxContextMenu = new ContextMenu();
		/// <summary>
		/// Fills the control in place of the rows while m_Enabled is false.
		/// </summary>
		private Label m_CLabel = new System.Windows.Forms.Label();


		/// <summary>
		/// Sets up styles and sub-component prototypes, icons, the scroll bar, the built-in tools
		/// and the context menu; none of these steps needs the designer, list view or dialog
		/// references, which are supplied later through properties.
		/// </summary>
		public ToolBox()
		{
			InitThisControl();
			InitImageList();
			AddControls();
			CreateTools();
			AddMenus();
		}

		public MenuStripEditDialog MenuStripEditDialog
		{
			set
			{
				m_FMenuStripEditDialog = value;
			}
		}

		public bool Enabled
		{
			get
			{
				return m_Enabled;
			}
			set
			{
				m_Enabled = value;
				// Paints at once on a temporary Graphics, which is disposed afterwards, instead of
				// invalidating, so the switch between the rows and the label shows immediately.
				Graphics g = this.CreateGraphics();
				this.OnPaint(new PaintEventArgs(g, this.ClientRectangle));
				g.Dispose();
			}
		}

		// returns the collection of tools
		public ArrayList Tools
		{
			get
			{
				return m_Tools;
			}
			// A replacement list should keep the built-in tools at indices 0 to 30, since icons
			// and the remove-menu check go by index.
			set
			{
				m_Tools = value;
			}
		}

		public bool CustomToolAdded
		{
			get
			{
				return m_CustomToolAdded;
			}
		}

		public ListView ComponentListView
		{
			set
			{
				m_CComponentListView = value;
				// Gives the list view this control's icon list, so the ImageIndex values 14 (Menu)
				// and 9 (ImageList) set in OnMouseDown show the matching icons.
				m_CComponentListView.SmallImageList = m_ImageList;
			}
		}

		public FormDesignerControl FormDesignerControl
		{
			set
			{
				m_CFormDesignerControl = value;
			}
		}

		public bool UseMenuStripMessageDisplay
		{
			set
			{
				m_FUseMenuStripMessageDialog.Display = value;
			}
			get
			{
				return m_FUseMenuStripMessageDialog.Display;
			}
		}

		public bool AddToolMessageDisplay
		{
			set
			{
				m_FAddToolMessageDialog.Display = value;
			}
			get
			{
				return m_FAddToolMessageDialog.Display;
			}
		}

		public bool UseSplitterMessage
		{
			set
			{
				m_FUseSplitterMessageDialog.Display = value;
			}
			get
			{
				return m_FUseSplitterMessageDialog.Display;
			}
		}

		public bool UseImageListMessage
		{
			set
			{
				m_FUseImageListMessageDialog.Display = value;
			}
			get
			{
				return m_FUseImageListMessageDialog.Display;
			}
		}

		public string UserControlReferences
		{
			get
			{
				// Entries are joined with nothing between them because each already ends in '¬';
				// two tools give "p.dll¬N.A¬q.dll¬N.B¬".
				string references = "";

				foreach (string s in m_UserControlReferences)
				{
					references += s;
				}

				return references;
			}
			set
			{
				// Adds to the existing tools rather than replacing them; an empty string does
				// nothing.
				if (value != "")
				{
					// The trailing '¬' leaves an empty last part, so the loop stops before Length
					// - 1 and steps through path/type pairs: "p.dll¬N.A¬" splits into three parts
					// and only i = 0 runs.
					string[] referenceParts = value.Split('¬');

					for(int i = 0; i < (referenceParts.Length - 1); i += 2)
					{
						// A pair that fails to load, create or wrap reports its path, and the loop
						// goes on with the next pair.
						try
						{
							Assembly a = Assembly.LoadFile(referenceParts[i]);
							DesignerUserControl userControl = new DesignerUserControl();
							userControl.WrappedTool = (Control)a.CreateInstance(referenceParts[i+1]);
							userControl.AssemblyPath = referenceParts[i];
							ToolBoxEntry entry = new ToolBoxEntry();
							entry.ToolName = userControl.WrappedTool.GetType().Name;
							entry.Tool = userControl;

							m_Tools.Add(entry);
							m_CustomToolAdded = true;
							// The reference is stored in the same form that the getter joins back
							// together.
							m_UserControlReferences.Add(userControl.AssemblyPath + "¬" + referenceParts[i+1] + "¬");
							
							this.Invalidate();
						}
						catch
						{
							MessageBox.Show("Cannot initialize custom tool for toolbox. File: " + referenceParts[i] + " missing or corrupt", "Information", 
												MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
					}
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			//If the current mode is designer display the tools, otherwise inform the user that the tools are only available in designer mode
			if(m_Enabled)
			{
				// Measured only here: showing the scroll bar while the else branch hides it would
				// repaint at once on every paint under Mono.
				this.UpdateMeasurements();
				// Enabled: the disabled-mode label is removed and the context menu reattached
				// before the rows are drawn.
				this.Controls.Remove(m_CLabel);
				this.ContextMenu = m_MToolBoxContextMenu;
				DisplayTools(e.Graphics);
			}
			else 
			{
				// Disabled: the scroll bar is hidden and the label is docked over the whole
				// control; no rows are drawn.
				m_CVScrollBar.Visible = false;
				m_CLabel.Text = "Tools will be available in Form Designer mode";
				m_CLabel.Dock = DockStyle.Fill;
				m_CLabel.TextAlign = ContentAlignment.MiddleCenter;
				this.Controls.Add(m_CLabel);
			}

			base.OnPaint(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// if the highlighted tool matches the selected tool, deselect it; otherwise, select the highlighted tool
			if(e.Button == MouseButtons.Left)
			{
				// The highlight must also be 0 or more, so a click while the highlight is -1 or -2
				// falls to the else branch and clears the selection.
				if(!(m_SelectedToolIndex == m_HighlightedToolIndex) && m_HighlightedToolIndex >= 0)
				{
					m_SelectedToolIndex = m_HighlightedToolIndex;
					ToolBoxEntry entry = (ToolBoxEntry)m_Tools[(int)m_SelectedToolIndex];

					if(entry.ToolName == "MenuStrip")
					{
						// Only one menu strip per form: a row whose second column holds
						// "MenuStrip" means one has already been added.
						bool menuAdded = false;

						foreach(ListViewItem item in m_CComponentListView.Items)
						{
							if(item.SubItems[1].Text == entry.ToolName)
							{
								menuAdded = true;
								break;
							}
						}

						if(!menuAdded)
						{
							ListViewItem item = new ListViewItem();
							// A new DesignerMenuStrip is made for the form instead of using the
							// toolbox prototype; ImageIndex 14 is the Menu icon in m_ImageList.
							DesignerMenuStrip formMenuStrip = new DesignerMenuStrip();
							formMenuStrip.Name = "FormMenuStrip";
							item.ImageIndex = 14;
							item.Tag = formMenuStrip;
							
							// add subitems
							item.SubItems.Add(entry.ToolName);

							//add the row to componment list
							m_CComponentListView.Items.Add(item);
							
							// The edit dialog has to be set through MenuStripEditDialog before
							// this point.
							m_FMenuStripEditDialog.ResetMenu();
							
							// display information dilaog
							if (m_FUseMenuStripMessageDialog.Display == true)
							{
								m_FUseMenuStripMessageDialog.ShowDialog();
							}

							// Placing the strip last in the form's Controls collection puts it at
							// the back of the z-order.
							m_CFormDesignerControl.FDesignerForm.Controls.Add((Control)item.Tag);
							m_CFormDesignerControl.FDesignerForm.Controls.SetChildIndex((Control)item.Tag, (m_CFormDesignerControl.FDesignerForm.Controls.Count - 1));
						}

						// set the selected tool pointer to null
						m_CFormDesignerControl.SelectedTool = null;
					}
					else if(entry.ToolName == "ImageList")
					{
						// As with the menu strip, only one ImageList per form; the list view's
						// second column is checked first.
						bool toolAdded = false;

						foreach(ListViewItem item in m_CComponentListView.Items)
						{
							if(item.SubItems[1].Text == entry.ToolName)
							{
								toolAdded = true;
								break;
							}
						}

						if(!toolAdded)
						{
							// display information dilaog
							if (m_FUseImageListMessageDialog.Display == true)
							{
								m_FUseImageListMessageDialog.ShowDialog();
							}

							ListViewItem item = new ListViewItem();
							// ImageIndex 9 is the ImageList icon. The tag is a fresh instance of
							// the prototype's type and also becomes the designer form's image
							// list.
							item.ImageIndex = 9;
							item.Tag = Activator.CreateInstance(entry.Tool.GetType());
							// add subitems
							item.SubItems.Add(entry.ToolName);

							//add the row to componment list
							m_CComponentListView.Items.Add(item);
							
							m_CFormDesignerControl.FDesignerForm.DesignerImageList = ((DesignerImageList)item.Tag);
						}
						// set the selected tool pointer to null
						m_CFormDesignerControl.SelectedTool = null;
					}
					else
					{
						if(entry.ToolName == "Splitter")
						{
							// display information dilaog
							if(m_FUseSplitterMessageDialog.Display)
							{
								m_FUseSplitterMessageDialog.ShowDialog();
							}
						}

						// Every other tool, Splitter included, is handed to the designer as the
						// prototype object held in the entry.
						m_CFormDesignerControl.SelectedTool = entry.Tool;
					}
				}
				else
				{
					m_SelectedToolIndex = -1;
					m_CFormDesignerControl.SelectedTool = null;
				}

				// Repaint so the Azure selection row follows the new index.
				this.Invalidate();
			}

            base.OnMouseDown(e);
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			// No row index matches -2, and OnMouseDown treats it the same as no highlight.
			m_HighlightedToolIndex = -2;

			this.Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// Clears the highlight so no Aqua row stays drawn once the mouse is outside.
			m_HighlightedToolIndex = -1;

			this.Invalidate();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			int previousHighlightedToolIndex = (int)m_HighlightedToolIndex;
			// Adds the part of the top row that is scrolled out of view before dividing, then
			// offsets by the first visible row. With a scroll value of 30, m_VisibleStartTool is
			// 1.5, so row 1 starts 10 pixels above the control; at e.Y = 15, (15 + 10) / 20 = 1
			// and 1 + 1 gives row 2, which is painted from y 10 to 30.
			m_HighlightedToolIndex = ((e.Y + ((m_CVScrollBar.Value) % TOOL_HEIGHT))/ TOOL_HEIGHT) + (int)m_VisibleStartTool;

			// Clamps to the last tool and then to the painted range, so a point below the last row
			// highlights that row.
			if(m_HighlightedToolIndex >= m_Tools.Count)
			{
				m_HighlightedToolIndex = m_Tools.Count - 1;
			}

			if(m_HighlightedToolIndex > m_VisibleEndTool)
			{
				m_HighlightedToolIndex = m_VisibleEndTool;
			}
			else if(m_HighlightedToolIndex < m_VisibleStartTool)
			{
				m_HighlightedToolIndex = m_VisibleStartTool;
			}

			// Repaints only when the row changed, not on every mouse move.
			if(previousHighlightedToolIndex != 99 && (int)m_HighlightedToolIndex != previousHighlightedToolIndex)
			{
				this.Invalidate();
			}

			base.OnMouseMove(e);
		}

		private void AddMenus()
		{
			//Add custom tool
			m_MToolBoxContextMenu.MenuItems.Add( new MenuItem("Add Custom Tool", new System.EventHandler(AddCustomTool)));

			//Remove custom programmer tool
			m_MToolBoxContextMenu.MenuItems.Add( (m_MRemoveCustomTool = new MenuItem("Remove Custom Tool", new System.EventHandler(RemoveCustomTool))));

			// Attach popup event handler
			m_MToolBoxContextMenu.Popup += new System.EventHandler(m_MToolBoxContextMenu_Popup);

			this.ContextMenu = m_MToolBoxContextMenu;
		}

		private void m_MToolBoxContextMenu_Popup(object sender, EventArgs e)
		{
			// Built-in tools fill indices 0 to 30, so Remove is enabled only for a selected custom
			// tool at 31 or above; no selection (-1) also disables it.
			if((int)m_SelectedToolIndex < 31)
			{
				m_MRemoveCustomTool.Enabled = false;
			}
			else
			{
				if(m_SelectedToolIndex >= 0)
				{
					m_MRemoveCustomTool.Enabled = true;	
				}
			}
		}

		private void AddCustomTool(object sender, System.EventArgs e)
		{
			bool loadFailed = false;

			OpenFileDialog fileDialog = new OpenFileDialog();
			fileDialog.Filter = "Control (*.dll)|*.dll";
			fileDialog.ShowDialog();

			// A cancelled file dialog leaves FileName empty, and nothing else happens.
			if (fileDialog.FileName != "")
			{
				Assembly userControlAssembly = null;

				// load assembly
				try
				{
					userControlAssembly = Assembly.LoadFile(fileDialog.FileName);
				}
				catch(Exception ea)
				{
					MessageBox.Show(ea.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					// The type selection step is skipped.
					loadFailed = true;
				}

				if (!loadFailed)
				{
					Type[] ts;

					// GetTypes throws ReflectionTypeLoadException when some types cannot load; the
					// whole add is then given up.
					try
					{
						ts = userControlAssembly.GetTypes();
					}
					catch(ReflectionTypeLoadException ex)
					{
						MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}

					// add tool names to collection
					AddToolDialog addToolDialog = new AddToolDialog(userControlAssembly, ts);

					// Each checked item's ToString() is used as the type name passed to
					// CreateInstance.
					if (addToolDialog.ShowDialog() == DialogResult.OK)
					{
						foreach (object tn in addToolDialog.CheckedItems)
						{
							// Each checked type is added on its own, so one that fails to create
							// or wrap shows its message and the rest still load.
							try
							{
								DesignerUserControl userControl = new DesignerUserControl();
								userControl.WrappedTool = (Control)userControlAssembly.CreateInstance(tn.ToString());
								userControl.AssemblyPath = fileDialog.FileName;
								ToolBoxEntry entry = new ToolBoxEntry();
								entry.ToolName = userControl.WrappedTool.GetType().Name;
								entry.Tool = userControl;

								m_Tools.Add(entry);
								m_CustomToolAdded = true;
								// Stored in the same "path¬type¬" form that the
								// UserControlReferences setter reads back.
								m_UserControlReferences.Add(userControl.AssemblyPath + "¬" + tn.ToString() + "¬");
								
								this.Invalidate();
							}
							catch(Exception ee)
							{
								MessageBox.Show(ee.Message);
							}
						}
					}
				}
			}
		}

		private void RemoveCustomTool(object sender, System.EventArgs e)
		{
			// gets the selected tool
			ToolBoxEntry toolToRemove = ((ToolBoxEntry)m_Tools[(int)m_SelectedToolIndex]);

			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(toolToRemove.Tool);
			// The path is read through TypeDescriptor; with the tool's type it makes the tool's own
			// reference in the persisted list.
			PropertyDescriptor p = properties.Find("AssemblyPath", false); 
			object val = p.GetValue(toolToRemove.Tool);

			m_UserControlReferences.Remove((string)val + "¬" + toolToRemove.Tool + "¬");

			// removed the tool
			m_Tools.Remove(toolToRemove);
			// ToolBoxEntry is a struct, so Remove matched the entry by its field values. Indices
			// after it shift, so the selection is cleared rather than left pointing at the next
			// tool.
			m_SelectedToolIndex = -1;

			this.Invalidate();
		}

		private void InitThisControl()
		{
			this.Dock = DockStyle.Fill;
			// User painting with double buffering lets OnPaint draw every row without flicker, and
			// ResizeRedraw repaints on resize so UpdateMeasurements sees the new height.
			this.SetStyle(ControlStyles.UserPaint | 
						  ControlStyles.ResizeRedraw | 
						  ControlStyles.AllPaintingInWmPaint | 
						  ControlStyles.DoubleBuffer, true);
			this.InitToolSubComponents();
		}

		private void AddControls()
		{
			m_CVScrollBar.Dock = DockStyle.Right;
			m_CVScrollBar.Cursor = Cursors.Arrow;
			m_CVScrollBar.Minimum = 0;
			// The range starts empty; UpdateMeasurements sets the real maximum on each enabled
			// paint.
			m_CVScrollBar.Maximum = 0;
			// Scrolling only repaints, because row positions are read from the scroll value at
			// paint time.
			m_CVScrollBar.ValueChanged += new EventHandler(m_CVScrollBar_ValueChanged);
			this.Controls.AddRange(new Control[] {m_CVScrollBar});
		}

		private void InitToolSubComponents()
		{
			//These can be added to a form, but not within treenode
			m_ToolSubComponentsCollection.Add(new DesignerStatusBarPanel());
			m_ToolSubComponentsCollection.Add(new DesignerToolBarButton());
			m_ToolSubComponentsCollection.Add(new DesignerColumnHeader());
			m_ToolSubComponentsCollection.Add(new DesignerListViewItem());
			m_ToolSubComponentsCollection.Add(new DesignerDataGridTableStyle());
			m_ToolSubComponentsCollection.Add(new DesignerTabPage());
		}

		private void InitImageList()
		{
			// Images are read by name from the executing assembly's resources; the order of the
			// Adds sets each icon's index and must match CreateTools.
			ResourceManager rm = new ResourceManager("C#Studio3Resources", Assembly.GetExecutingAssembly());
            m_ImageList.Images.Add((Image)rm.GetObject("Button"));
			m_ImageList.Images.Add((Image)rm.GetObject("CheckBox"));
			m_ImageList.Images.Add((Image)rm.GetObject("CheckedListBox"));
			m_ImageList.Images.Add((Image)rm.GetObject("ComboBox"));
			m_ImageList.Images.Add((Image)rm.GetObject("DataGrid"));
			m_ImageList.Images.Add((Image)rm.GetObject("DateTimePicker"));
			m_ImageList.Images.Add((Image)rm.GetObject("DomainUpDown"));
			m_ImageList.Images.Add((Image)rm.GetObject("GroupBox"));
			m_ImageList.Images.Add((Image)rm.GetObject("HScrollBar"));
			m_ImageList.Images.Add((Image)rm.GetObject("ImageList"));
			m_ImageList.Images.Add((Image)rm.GetObject("Label"));
			m_ImageList.Images.Add((Image)rm.GetObject("LinkLabel"));
			m_ImageList.Images.Add((Image)rm.GetObject("ListBox"));
			m_ImageList.Images.Add((Image)rm.GetObject("ListView"));
			m_ImageList.Images.Add((Image)rm.GetObject("Menu"));
			m_ImageList.Images.Add((Image)rm.GetObject("MonthCalendar"));
			m_ImageList.Images.Add((Image)rm.GetObject("NumericUpDown"));
			m_ImageList.Images.Add((Image)rm.GetObject("Panel"));
			m_ImageList.Images.Add((Image)rm.GetObject("PictureBox"));
			m_ImageList.Images.Add((Image)rm.GetObject("ProgressBar"));
			m_ImageList.Images.Add((Image)rm.GetObject("PropertyGrid"));
			m_ImageList.Images.Add((Image)rm.GetObject("RadioButton"));
			m_ImageList.Images.Add((Image)rm.GetObject("RichTextBox"));
			m_ImageList.Images.Add((Image)rm.GetObject("Splitter"));
			m_ImageList.Images.Add((Image)rm.GetObject("StatusBar"));
			m_ImageList.Images.Add((Image)rm.GetObject("TabControl"));
			m_ImageList.Images.Add((Image)rm.GetObject("TextBox"));
			m_ImageList.Images.Add((Image)rm.GetObject("ToolBar"));
			m_ImageList.Images.Add((Image)rm.GetObject("TrackBar"));
			m_ImageList.Images.Add((Image)rm.GetObject("TreeView"));
			m_ImageList.Images.Add((Image)rm.GetObject("VScrollBar"));
			// Index 31 is the icon that DisplayTools uses for every custom tool.
			m_ImageList.Images.Add((Image)rm.GetObject("UserTool")); // 31
			m_ImageList.Images.Add((Image)rm.GetObject("ToolBar"));  // 32
			m_ImageList.Images.Add((Image)rm.GetObject("TabControl")); // 33
			m_ImageList.Images.Add((Image)rm.GetObject("UserTool"));   // 34

            m_ImageList.TransparentColor = Color.White;
		}

		private void CreateTools()
		{
			// The order here fixes each tool's row and icon index: entry n sits at index n - 1, so
			// MenuStrip (entry15) is at 14 and ImageList (entry10) at 9, matching the ImageIndex
			// values in OnMouseDown.
			ToolBoxEntry entry = new ToolBoxEntry();
            
			entry.ToolName="Button";
            entry.Tool=new DesignerButton();
			m_Tools.Add(entry);

			ToolBoxEntry entry2 = new ToolBoxEntry();
			entry2.ToolName="CheckBox";
			entry2.Tool=new DesignerCheckBox();
			m_Tools.Add(entry2);

			ToolBoxEntry entry3 = new ToolBoxEntry();
			entry3.ToolName="CheckedListBox";
			entry3.Tool=new DesignerCheckedListBox();
			m_Tools.Add(entry3);

			ToolBoxEntry entry4 = new ToolBoxEntry();
			entry4.ToolName="ComboBox";
			entry4.Tool=new DesignerComboBox();
			m_Tools.Add(entry4);

			ToolBoxEntry entry5 = new ToolBoxEntry();
			entry5.ToolName="DataGrid";
			entry5.Tool=new DesignerDataGrid();
			m_Tools.Add(entry5);

			ToolBoxEntry entry6 = new ToolBoxEntry();
			entry6.ToolName="DateTimePicker";
			entry6.Tool=new DesignerDateTimePicker();
			m_Tools.Add(entry6);

			ToolBoxEntry entry7 = new ToolBoxEntry();
			entry7.ToolName="DomainUpDown";
			entry7.Tool=new DesignerDomainUpDown();
			m_Tools.Add(entry7);

			ToolBoxEntry entry8 = new ToolBoxEntry();
			entry8.ToolName="GroupBox";
			entry8.Tool=new DesignerGroupBox();
			m_Tools.Add(entry8);

			ToolBoxEntry entry9 = new ToolBoxEntry();
			entry9.ToolName="HScrollBar";
			entry9.Tool=new DesignerHScrollBar();
			m_Tools.Add(entry9);

			ToolBoxEntry entry10 = new ToolBoxEntry();
			entry10.ToolName="ImageList";
			entry10.Tool=new DesignerImageList();
			m_Tools.Add(entry10);

			ToolBoxEntry entry11 = new ToolBoxEntry();
			entry11.ToolName="Label";
			entry11.Tool=new DesignerLabel();
			m_Tools.Add(entry11);

			ToolBoxEntry entry12 = new ToolBoxEntry();
			entry12.ToolName="LinkLabel";
			entry12.Tool=new DesignerLinkLabel();
			m_Tools.Add(entry12);

			ToolBoxEntry entry13 = new ToolBoxEntry();
			entry13.ToolName="ListBox";
			entry13.Tool=new DesignerListBox();
			m_Tools.Add(entry13);

			ToolBoxEntry entry14 = new ToolBoxEntry();
			entry14.ToolName="ListView";
			entry14.Tool=new DesignerListView();
			m_Tools.Add(entry14);

			ToolBoxEntry entry15 = new ToolBoxEntry();
			entry15.ToolName="MenuStrip";
			entry15.Tool=new DesignerMenuStrip();
			m_Tools.Add(entry15);

			ToolBoxEntry entry16 = new ToolBoxEntry();
			entry16.ToolName="MonthCalendar";
			entry16.Tool=new DesignerMonthCalendar();
			m_Tools.Add(entry16);

			ToolBoxEntry entry17 = new ToolBoxEntry();
			entry17.ToolName="NumericUpDown";
			entry17.Tool=new DesignerNumericUpDown();
			m_Tools.Add(entry17);

			ToolBoxEntry entry18 = new ToolBoxEntry();
			entry18.ToolName="Panel";
			entry18.Tool=new DesignerPanel();
			m_Tools.Add(entry18);

			ToolBoxEntry entry19 = new ToolBoxEntry();
			entry19.ToolName="PictureBox";
			entry19.Tool=new DesignerPictureBox();
			m_Tools.Add(entry19);

			ToolBoxEntry entry20 = new ToolBoxEntry();
			entry20.ToolName="ProgressBar";
			entry20.Tool=new DesignerProgressBar();
			m_Tools.Add(entry20);

			ToolBoxEntry entry21 = new ToolBoxEntry();
			entry21.ToolName="PropertyGrid";
			entry21.Tool=new DesignerPropertyGrid();
			m_Tools.Add(entry21);

			ToolBoxEntry entry22 = new ToolBoxEntry();
			entry22.ToolName="RadioButton";
			entry22.Tool=new DesignerRadioButton();
			m_Tools.Add(entry22);

			ToolBoxEntry entry23 = new ToolBoxEntry();
			entry23.ToolName="RichTextBox";
			entry23.Tool=new DesignerRichTextBox();
			m_Tools.Add(entry23);

			ToolBoxEntry entry24 = new ToolBoxEntry();
			entry24.ToolName="Splitter";
			entry24.Tool=new DesignerSplitter();
			m_Tools.Add(entry24);

			ToolBoxEntry entry25 = new ToolBoxEntry();
			entry25.ToolName="StatusBar";
			entry25.Tool=new DesignerStatusBar();
			m_Tools.Add(entry25);

			ToolBoxEntry entry26 = new ToolBoxEntry();
			entry26.ToolName="TabControl";
			entry26.Tool=new DesignerTabControl();
			m_Tools.Add(entry26);

			ToolBoxEntry entry27 = new ToolBoxEntry();
			entry27.ToolName="TextBox";
			entry27.Tool=new DesignerTextBox();
			m_Tools.Add(entry27);

			ToolBoxEntry entry28 = new ToolBoxEntry();
			entry28.ToolName="ToolBar";
			entry28.Tool=new DesignerToolBar();
			m_Tools.Add(entry28);
			
            ToolBoxEntry entry29 = new ToolBoxEntry();
			entry29.ToolName="TrackBar";
			entry29.Tool=new DesignerTrackBar();
			m_Tools.Add(entry29);

			ToolBoxEntry entry30 = new ToolBoxEntry();
			entry30.ToolName="TreeView";
			entry30.Tool=new DesignerTreeView();
			m_Tools.Add(entry30);

			ToolBoxEntry entry31 = new ToolBoxEntry();
			entry31.ToolName="VScrolBar";
			entry31.Tool=new DesignerVScrollBar();
			m_Tools.Add(entry31);
		}

		private void m_CVScrollBar_ValueChanged(object sender, EventArgs e)
		{
			this.Invalidate();
		}

		private void UpdateMeasurements()
		{
			m_VirtualClientSize.Height = m_Tools.Count * TOOL_HEIGHT;
			m_ControlClientSize = this.ClientSize;
			m_CVScrollBar.Minimum = 0;
			// With 31 tools the maximum is 620; with a 400-pixel client height LargeChange is 400,
			// so WinForms lets Value reach 620 - 400 + 1 = 221.
			m_CVScrollBar.Maximum = m_VirtualClientSize.Height;
			m_CVScrollBar.LargeChange = m_ControlClientSize.Height;
			m_CVScrollBar.SmallChange = m_ControlClientSize.Height;
			// When all rows fit, the bar is hidden and scrolled back to 0 so no row stays scrolled
			// off the top.
			if (m_ControlClientSize.Height >= m_CVScrollBar.Maximum)
			{
				m_CVScrollBar.Visible = false;
				m_CVScrollBar.Value = 0;
				m_ScrollWidth = 0;

			} else
			{
				m_CVScrollBar.Visible = true;
				m_ScrollWidth = m_CVScrollBar.Width;
			}

			// DrawRectangle's outline reaches one pixel past the given width, so the extra pixel
			// keeps the row border off the scroll bar.
			m_ControlClientSize.Width -= m_ScrollWidth + 1;
		}

		private void DisplayTools(Graphics g)
		{
			// Moving the origin up by the scroll value lets rows be drawn at their positions in
			// the full list.
			g.TranslateTransform(0, (0 - (m_CVScrollBar.Value)));
			StringFormat drawFormat = new StringFormat();
			drawFormat.Trimming = StringTrimming.EllipsisCharacter;
			drawFormat.FormatFlags = StringFormatFlags.LineLimit;
			drawFormat.Alignment = StringAlignment.Center;

			m_VisibleStartTool = m_CVScrollBar.Value/(float)TOOL_HEIGHT;
			m_VisibleEndTool = m_VisibleStartTool + (m_ControlClientSize.Height/TOOL_HEIGHT);	
			// y is the top of the first partly visible row in full-list coordinates: a scroll
			// value of 30 gives a start of 1.5 and y = 30 - 10 = 20, the top of row 1, which lands
			// at -10 on screen. With a 400-pixel height the end is 1.5 + 20, so rows 1 to 21 are
			// drawn.
			float y = (m_VisibleStartTool * TOOL_HEIGHT) - (m_CVScrollBar.Value % TOOL_HEIGHT);
			float startIndex = m_VisibleStartTool;

			// The float start is the loop counter and is cast to int for indexing, so 1.5, 2.5 and
			// so on read rows 1, 2 and so on; startIndex restores it afterwards for OnMouseMove.
			for (; m_VisibleStartTool <= m_VisibleEndTool && m_VisibleStartTool < m_Tools.Count; m_VisibleStartTool ++)
			{
				ToolBoxEntry entry = (ToolBoxEntry)m_Tools[(int)m_VisibleStartTool];

				// Selection wins over highlight when both fall on the same row.
				if((int)m_VisibleStartTool == (int)m_SelectedToolIndex)
				{
					g.FillRectangle(Brushes.Azure, new Rectangle(new Point(0, (int)y), new Size(m_ControlClientSize.Width, TOOL_HEIGHT)));
					g.DrawRectangle(Pens.Black, new Rectangle(new Point(0, (int)y), new Size(m_ControlClientSize.Width, TOOL_HEIGHT)));
				}
				else if((int)m_VisibleStartTool == (int)m_HighlightedToolIndex)
				{
					g.FillRectangle(Brushes.Aqua, new Rectangle(new Point(0, (int)y), new Size(m_ControlClientSize.Width, TOOL_HEIGHT)));
					g.DrawRectangle(Pens.Black, new Rectangle(new Point(0, (int)y), new Size(m_ControlClientSize.Width, TOOL_HEIGHT)));
				}

				g.DrawString(entry.ToolName, Font, Brushes.Black, new RectangleF(new PointF(IMAGE_PADDING, (y + 4)), new SizeF(m_ControlClientSize.Width - IMAGE_PADDING, TOOL_HEIGHT)), drawFormat);

				// Indices above 31 use icon 31, the custom-tool icon, because the icon list has no
				// entry of its own for them.
				if((int)m_VisibleStartTool > 31)
				{
					g.DrawImage(m_ImageList.Images[31], new RectangleF(new PointF(3, (y + 2)), new SizeF(16, 16)));
				}
				else
				{
					g.DrawImage(m_ImageList.Images[(int)m_VisibleStartTool], new RectangleF(new PointF(3, (y + 2)), new SizeF(16, 16)));
				}

				y += TOOL_HEIGHT;
			}

			m_VisibleStartTool = startIndex;
		}

		public object GetToolTypeFromBase(string Name)
		{
			// Returns the prototype object itself, matching Name against each object's ToString();
			// sub-components are searched before the tool entries, and null is returned when
			// nothing matches.
			foreach (object o in m_ToolSubComponentsCollection)
			{
				if(o.ToString() == Name)
				{
					return o;
				}
			}

			foreach (ToolBoxEntry te in m_Tools)
			{
				if(te.Tool.ToString() == Name)
				{
					return te.Tool;
				}
			}

			return null;
		}

		public void DeselectTool()
		{
			// Clears both this control's selection and the designer's chosen tool;
			// FormDesignerControl must be set first.
			m_SelectedToolIndex = -1;
			m_CFormDesignerControl.SelectedTool = null;

			this.Invalidate();
		}
	}

	/// <summary>
	/// Pairs a row's display name with its tool prototype. As a struct it is boxed in m_Tools, so a
	/// cast gives a copy whose changes do not reach the list, and ArrayList.Remove matches entries
	/// by their field values.
	/// </summary>
	internal struct ToolBoxEntry
	{
		private string m_ToolName;
		private object m_Tool;

		public string ToolName
		{
			get
			{
				return m_ToolName;
			}
			set
			{
				m_ToolName = value;
			}
		}

		public object Tool
		{
			get
			{
				return m_Tool;
			}
			set
			{
				m_Tool = value;
			}
		}
	}
}
