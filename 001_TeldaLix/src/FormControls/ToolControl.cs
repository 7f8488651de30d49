using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Reflection;
using System.IO;

using TeldaLix.Forms;
using TeldaLix.Collections;
using TeldaLix.UserControls;

namespace TeldaLix.FormControls
{
	/// <summary>
	/// Summary description for ToolControl.
	/// </summary>
	public class ToolControl : SizingPanel
	{
		#region Private Member Vars
		//The Tool that is selected from the CToolbox
		private object m_ToolSelected;

		//The control that will be passed into the StSizingPanels tool property
		private Control m_Tool;

		//The property grid that will display the Tool's properties
		private PropertyGrid m_CToolPropertyGrid;

		//The form designer used so that we can manipulate it properties, such as 
		//the step size
		private static FormDesignerForm m_FDesignerForm;

		//The context menu that will be linked to each Control that is added to the
		//form designer
		private ContextMenu m_MContextMenu = new ContextMenu();

		//Menu items in the context menu
		private MenuItem m_MCDelete, m_MCRemoveImage;

		//Holds the index of the Control that is having it's SizingPanel removed
		//in it's collection
		private int m_ToolCollectionIndex = 0;

		//The parent control of the selected Tool
		private Control m_Parent = m_FDesignerForm;

		//If a Tool is taken from a point, the Tool's parent must be reset in
		//case the tool isn't placed anywhere
		private Control m_ToolRemovedFromParent = m_FDesignerForm;

		//The directory in which the project is stored
		private string m_ProjectOutputDir = "";

		//The DesignerControl used so that controls can be highlighted by the
		//form designer control
		private FormDesignerControl m_FormDesignerControl;
		#endregion
		#region External Legacy Methods
		/// <summary>
		/// Locks the window update so the main form's DockChanged event for custom tools that require 
		/// re-instantiation. This DLL is required so that when switching from double click docking to
		/// a single click dock, the designed controls don't move or act in the form designer.
		/// </summary>
		[ DllImport( "user32.dll" ) ]
		private static extern bool LockWindowUpdate( IntPtr hWND );
		#endregion
		#region Public Accessors
		/// <summary>
		/// Creates an instance of the ToolControl
		/// </summary>
		public ToolControl()
		{
			AddMenu();
		}
		/// <summary>
		/// Gets or Sets the Step value
		/// </summary>
		public int Step
		{
			get
			{
				return STEP;
			}
			set
			{
				STEP = value;
			}
		}
		/// <summary>
		/// Gets or Sets the FormDesignerControl associated with this ToolControl
		/// </summary>
		public FormDesignerControl FormDesignerControl
		{
			get
			{
				return m_FormDesignerControl;
			}
			set
			{
				m_FormDesignerControl = value;
			}
		}
		/// <summary>
		/// Gets or Sets the project output directory (for copying the assembly if present)
		/// </summary>
		public string ProjectOutputDir
		{
			get
			{
				return m_ProjectOutputDir;
			}
			set
			{
				m_ProjectOutputDir = value;
			}
		}
		/// <summary>
		/// Sets the body of the Tool that is selected from the CToolbox
		/// </summary>
		public object ToolSelected
		{
			set
			{
				m_ToolSelected = value;

				//Release the Control that was previously selected
				ReleaseSelectedTool();
			}
		}
		/// <summary>
		/// Gets or Sets the CToolPropertyGrid
		/// </summary>
		public PropertyGrid ToolPropertyGrid
		{
			get
			{
				return m_CToolPropertyGrid;
			}
			set
			{
				m_CToolPropertyGrid = value;
			}
		}
		/// <summary>
		/// Gets or Sets the Tool to be represented in the stsizing panel
		/// </summary>
		public Control Tool
		{
			get
			{
				return m_Tool;
			}
			set
			{
				//Places the Tool inside the sizing borders
				value.Location = new Point( SIZINGTHICKNESS, SIZINGTHICKNESS );
				m_Tool = value;

				if(value.GetType().Name == "FormDesignerForm")
				{
					value.MouseDown += new MouseEventHandler(this.ControlMouseDown);
				}

				this.Width = value.Width + SIZINGTHICKNESS * 2;
				this.Height = value.Height + SIZINGTHICKNESS * 2;

				this.Controls.Add(value);
				this.Controls.SetChildIndex(value, 0);

				SizingPanel.m_UserSizingInProgress = false;
			}
		}
		/// <summary>
		/// Sets the DesignerForm
		/// </summary>
		public FormDesignerForm DesignerForm
		{
			set
			{
				m_FDesignerForm = value;
			}
		}
		/// <summary>
		/// Sets the SizingThickness
		/// </summary>
		public int SizingThickness
		{
			set
			{
				SIZINGTHICKNESS = value;
			}
		}
		#endregion
		/// <summary>
		/// The tool follows the frame's size only during a user resize or when the tool is the
		/// designer form; this stops the two resize handlers from driving each other in a loop.
		/// </summary>
		protected override void OnResize(System.EventArgs e)
		{
			//If there's a Tool, and the user is sizing it (or it is the designer form),
			//the tool will resize when the sizing panel is resized.
			if ( null != m_Tool && (SizingPanel.m_UserSizingInProgress == true || m_Tool.GetType().Name == "FormDesignerForm"))
			{
				//The width and height are subtracted by two times because they
				//are bordered with a panel, so the tool must be repositioned
				//so that it isn't in the borders
				m_Tool.Width = this.Width - SIZINGTHICKNESS *2;
				m_Tool.Height = this.Height - SIZINGTHICKNESS * 2;
			}

			base.OnResize (e);
		}
		#region Menu Methods
		/// <summary>
		/// Adds a menu to the StSizingPanel so that you can alter each tools properties
		/// </summary>
		private void AddMenu()
		{
			//Add menu items to the context menu
			m_MContextMenu.MenuItems.Add(m_MCDelete = new MenuItem("Delete", new EventHandler(this.m_MCDelete_DeleteSelected)));
			m_MContextMenu.MenuItems.Add(new MenuItem("-"));
			m_MContextMenu.MenuItems.Add(m_MCRemoveImage = new MenuItem("Remove Image", new EventHandler(this.m_MCRemoveImage_RemoveSelected)));

			//Subscribe to the popup event
			m_MContextMenu.Popup += new EventHandler(this.m_MContextMenu_Popup);

			//Create new menu
			this.ContextMenu = m_MContextMenu;
		}

		/// <summary>
		/// Syncronizes context menu items
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_MContextMenu_Popup(object sender, System.EventArgs e)
		{
			//Gets the index of the selected Control
			int nControlIndex = CollectionGenericMethods.ContainsControlType(m_Parent.Controls, new ToolControl());
			
			//The Control will be set later on in the method.
			Control CChild = null;

			//If the control is found the collection, the MenuItem "Delete" should
			//be enabled, but not if the Control is the form designer
			if (nControlIndex != -1)
			{
				//Gets the Control (which is the first child of the STSizingControl
				CChild = m_Parent.Controls[nControlIndex].Controls[0];
				m_MCDelete.Enabled = true;
			}
			else
			{
				//One reason for this is because if it is the FormDesignerControl,
				//it's not encapsulated within a SizingControl.
				CChild = m_FDesignerForm;
				m_MCDelete.Enabled = false;
			}

			//Uses the .Net Reflection Class to extract the Image Property
			PropertyDescriptor MImageProperty = TypeDescriptor.GetProperties(CChild).Find("Image", false);

			//If the property descriptor is not null, i.e. the image was found
			//the menu items should probably be filled, but not if the Image is null
			m_MCRemoveImage.Enabled = false;
			// Image, then BackgroundImage, then ImageIndex are checked in turn, and Remove Image
			// is enabled once any of them holds an image.
			if ( null != MImageProperty )
			{
				if (null != MImageProperty.GetValue(CChild) )
				{
					this.m_MCRemoveImage.Enabled = true;
				}
				else
				{
					this.m_MCRemoveImage.Enabled = false;
				}
			}
			else
			{
				this.m_MCRemoveImage.Enabled = false;
			}

			//If there is no Image on this control, check the BackgroundImage
			if ( m_MCRemoveImage.Enabled == false)
			{
				MImageProperty = TypeDescriptor.GetProperties(CChild).Find("BackgroundImage", false);
				if (null != MImageProperty)
				{
					if (null != MImageProperty.GetValue(CChild) )
					{
						this.m_MCRemoveImage.Enabled = true;
					}
					else
					{
						this.m_MCRemoveImage.Enabled = false;
					}
				}
				else
				{
					this.m_MCRemoveImage.Enabled = false;
				}
			}

			//If there is no BackgroundImage on this control, check the ImageIndex
			if(m_MCRemoveImage.Enabled == false)
			{
				MImageProperty = TypeDescriptor.GetProperties(CChild).Find("ImageIndex", false);
				if (null != MImageProperty)
				{
					if(null != MImageProperty.GetValue(CChild))
					{
						// An ImageIndex of -1 means no image; returning here leaves the menu item
						// disabled.
						if ( (int) MImageProperty.GetValue(CChild) != -1)
						{
							m_MCRemoveImage.Enabled = true;
						}
						else
						{
							//There is no Image, BackgroundImage, or ImageIndex
							//return back to normal
							return;
						}
					}
					else
					{
						m_MCRemoveImage.Enabled = false;
					}
				}
				else
				{
					m_MCRemoveImage.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Removes the Image, BackgroundImage, or ImageIndex from the selected Control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_MCRemoveImage_RemoveSelected(object sender, System.EventArgs e)
		{
			//Gets the index of the selected Control
			int nControlIndex = CollectionGenericMethods.ContainsControlType(m_Parent.Controls, new ToolControl());
			
			//The Control will be set later on in the method.
			Control CChild = null;

			//If the control is found in the collection, take its tool,
			//otherwise use the form designer
			if (nControlIndex != -1)
			{
				//Gets the Control (which is the first child of the STSizingControl
				CChild = m_Parent.Controls[nControlIndex].Controls[0];
			}
			else
			{
				//One reason for this is because if it is the FormDesignerControl,
				//it's not encapsulated within a SizingControl.
				CChild = m_FDesignerForm;
			}

			//Uses the .Net Reflection Class to extract the Image Property
			PropertyDescriptor MImageProperty = TypeDescriptor.GetProperties(CChild).Find("Image", false);

			//If the property descriptor is not null, i.e. the image was found,
			//set the Image property to null
			if ( null != MImageProperty )
			{
				// All three image properties are cleared, whichever one was set, so no image is
				// left behind.
				MImageProperty.SetValue(CChild, null);
			}

			//Clears the BackgroundImage
			MImageProperty = TypeDescriptor.GetProperties(CChild).Find("BackgroundImage", false);
			if (null != MImageProperty)
			{
				MImageProperty.SetValue(CChild, null);
			}

			//Clears the ImageIndex
			MImageProperty = TypeDescriptor.GetProperties(CChild).Find("ImageIndex", false);
			if (null != MImageProperty)
			{
				// -1 is the ImageIndex value for no image, not null.
				MImageProperty.SetValue(CChild, -1);
			}
		}

		/// <summary>
		/// Deletes the selected Control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_MCDelete_DeleteSelected(object sender, System.EventArgs e)
		{
			//Gets the index of the selected Control
			int nControlIndex = CollectionGenericMethods.ContainsControlType(m_Parent.Controls, new ToolControl());

			//The Control will be set later on in the method.
			Control CChild = null;

			//If the control is found in the collection it is deleted,
			//but not if the Control is the form designer
			if (nControlIndex != -1)
			{
				//Gets the ToolControl that holds the selected tool
				CChild = m_Parent.Controls[nControlIndex];

				//Deletes the selected Control
				CChild.Dispose();
			}
			else
			{
				//One reason for this is because if it is the FormDesignerControl,
				//it's not encapsulated within a SizingControl.
				CChild = m_FDesignerForm;
			}

			//Sets the PropertyGrids SelectedObject to null
			m_CToolPropertyGrid.SelectedObject = null;
		}
		#endregion
		#region Tool EventHandlers
		/// <summary>
		/// The eventhandler for a ToolControl's OnDockChanged event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ToolDockChanged(object sender, EventArgs e)
		{
			//Locking the window update stops the designer controls from
			//moving true.
			LockWindowUpdate(m_FDesignerForm.Handle);

			//Controls sent from this event are placed in the ToolControl
			//class as a control, because it wasn't sent from the toolbox
			//through code we must initiate the child control in the 
			//selected control.
			Control CCurrentControl = (Control)sender;

			//Re-instantiate the selected Tool
			Control CNewTool = (Control)Activator.CreateInstance(CCurrentControl.GetType());

			//Deselects the current Tool (Removes it's parent Control)
			ReleaseSelectedTool();

			//Set the size for the selected control to the newly created control,
			//this stops the combobox from jumping around.
			CCurrentControl.Size = CNewTool.Size;

			//Turns back on the painting events
			LockWindowUpdate(IntPtr.Zero);
		}

		/// <summary>
		/// The eventhandler for a ToolControl's OnSizeChanged event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ToolSizeChanged(object sender, System.EventArgs e)
		{
			try
			{
				//Controls sent from this event are placed in the ToolControl
				//class as a control, because it wasn't sent from the toolbox
				//through code we must initiate the child control in the 
				//selected control.
				Control CChild = (Control)sender;
				
				//If there's no sizing in progress update the STSizing panel when the child
				//Tool is sized.
				if (!SizingPanel.m_UserSizingInProgress && CChild.ToString() != "System.Windows.Forms.Panel")
				{
					//If it is a tool control, then the size of the control must correspond with
					//the child, if the control has one.
					if (CChild.Parent.GetType().Name == "ToolControl")
					{
						// The frame wraps the child with a border on each side; a child 100 by 20
						// with thickness 4 gives a frame 108 by 28.
						CChild.Parent.Width = CChild.Width + (SIZINGTHICKNESS * 2);
						CChild.Parent.Height = CChild.Height + (SIZINGTHICKNESS * 2);
					}
					else
					{
						try
						{
							//Must go through the heirarchy to find the tool control
							//this may be because of a DockStyle Control
							//All the tools are wrapped with a control in the StSizingPanel base, so
							//navigate through the heirachy of the child until you find the control
							//associated with the StSizingPanel.
							//If the control size changes from the above case, the width must corresponds
							//with that of the child
							Control CTool = CChild.Parent;
						
							//Finds the tool control that has changed size
							while (CTool.GetType().Name != "ToolControl")
							{
								CTool = CTool.Parent;
							}

							CTool.Width = CTool.Controls[0].Width + (SIZINGTHICKNESS * 2);
							CTool.Height = CTool.Controls[0].Height + (SIZINGTHICKNESS * 2);
						}
						catch
						{
						}
					}
				}

			}
			catch
			{
			}
		}
		#endregion
		#region EventHandlers
		/// <summary>
		/// The EventHandler for each Control placed into the ToolControl.
		/// Most of the manipulations of the Control are done here.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ControlMouseDown(object sender, MouseEventArgs e)
		{
			//Locking the Window Update, stops windows from painting events
			//untill the Window has been unlocked. This is used to stop the
			//screen flicker, and when anchoring Tools, causing major problems.
			LockWindowUpdate(m_FDesignerForm.Handle);

			//Controls sent from this event are placed in the ToolControl
			//class as a control, because it wasn't sent from the toolbox
			//through code we must initiate the child control in the 
			//selected control.
			Control CChild = (Control)sender;
			PropertyDescriptor MCompositeControlProperty = null;
			bool bIsComposite = false;
			bool bCannotAdd = false;

			//Checks it's parent is a UserControl
			if (CChild.Parent.GetType().BaseType.ToString() == "System.Windows.Forms.UserControl")
			{
				//Cheating here, because of DockStyle fill. The only way for events to be recognised
				//is to click on the message box, after it's clicked it's seen as a control of
				//type usercontrol, so the compositecontrol property doesn't exist. But if the above
				//line is entered in an if, it can't obtain the info
				MCompositeControlProperty = TypeDescriptor.GetProperties(CChild.Parent).Find("CompositeControl", false);
				// This assumes every parent derived from UserControl has a CompositeControl
				// property; if it is missing the cast throws.
				bIsComposite = (bool)MCompositeControlProperty.GetValue(CChild.Parent);
			}
			else
			{
				//Checks if the control has a Composite Property
				MCompositeControlProperty = TypeDescriptor.GetProperties(CChild).Find("CompositeControl", false);
				if (MCompositeControlProperty != null)
				{
					bIsComposite = (bool)MCompositeControlProperty.GetValue(CChild);
				}
			}

			//Add control if a Tool has been selected
			if (null != m_ToolSelected)
			{
				//This boolean makes sure that when tools are added to the form through code, they aren't fired back through
				//the toolbox. The ToolControl doesn't attempt to resize the control when it's added through when it's added
				//from the toolbox
				if (m_ToolSelected.ToString() == "System.Windows.Forms.TextBox")
				{
					// Setting this flag for TextBox stops OnResize and ToolSizeChanged from
					// resizing the frame while the new tool is being added.
					SizingPanel.m_UserSizingInProgress = true;
				}

				//Can't be added to a composite control
				if (!bIsComposite)
				{
					bool bAssemblyNotFound = false;

					// A fresh instance of the selected tool's type is placed, so the toolbox
					// object is never put on the form itself.
					Control CNewTool = (Control)Activator.CreateInstance(m_ToolSelected.GetType());

					//Check whether the Custom Tool contains a controlwrapper (a designed wrapper around
					//a .NET Control tool
					PropertyDescriptor MWrapperToolProperty = TypeDescriptor.GetProperties(m_ToolSelected).Find("WrappedTool", false);
					if (null != MWrapperToolProperty)
					{
						//Selected Custom Tool is a wrapped tool.
						//Checks the properties to see whether there is an assembly or not
						//loads the assembly if there is One
						PropertyDescriptor MAssemblyPathProperty = TypeDescriptor.GetProperties(m_ToolSelected).Find("AssemblyPath", false);
						string sAssemblyPath = (string)MAssemblyPathProperty.GetValue(m_ToolSelected);
						Assembly ADescendent = null;

						//Tries to find the path of the assembly
						if (sAssemblyPath != "This Assembly")
						{
							try
							{
								ADescendent = Assembly.LoadFile(sAssemblyPath);
							}
							catch
							{
								MessageBox.Show("Cannot locate assembly for this custom tool. Please remove custom tool and reinstall tool.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
								bAssemblyNotFound = true;
							}

							//Copy the assembly to the project output directory
							try
							{
								// The copy overwrites any existing file; a failed copy is ignored,
								// because a missing assembly has already been caught by the load
								// above.
								File.Copy(sAssemblyPath, m_ProjectOutputDir + "\\" + Path.GetFileName(sAssemblyPath), true);
							}
							catch
							{
								//Nothing needed here because the assembly needs to be found above before attempting to add it.
							}

							//Creates an instance of the class
							if (bAssemblyNotFound == false)
							{
								// Creates the wrapped control from the loaded assembly by type
								// name and puts it into the new tool's WrappedTool property; this
								// is skipped when loading failed.
								MWrapperToolProperty.SetValue(CNewTool, (Control)ADescendent.CreateInstance(MWrapperToolProperty.GetValue(m_ToolSelected).GetType().ToString()));
							}
						}
					}

					if (bAssemblyNotFound == false)
					{
						// Integer division snaps the drop point to the grid; with STEP 8, a click
						// at (13, 22) gives (8, 16).
						CNewTool.Location = new Point((e.X / STEP) * STEP, (e.Y / STEP) * STEP);
						// Width and height snap down to a whole number of steps the same way, e.g.
						// a width of 75 with STEP 8 becomes 72.
						CNewTool.Width = (CNewTool.Width / STEP) * STEP;
						CNewTool.Height = (CNewTool.Height / STEP) * STEP;

						int nTotalToolsAdded = m_FDesignerForm.TotalToolsAdded;

						// The counter goes up until the name is unused, so each added tool gets a
						// distinct "Tool<n><type>" name even when some earlier names are still
						// taken.
						do
						{
							if (null != MWrapperToolProperty)
							{
								// Takes the text after the last dot of ToString(), for example
								// "TextBox" from "System.Windows.Forms.TextBox"; this depends on
								// ToString() returning the type name.
								string sToolType = CNewTool.ToString().Substring(CNewTool.ToString().LastIndexOf(".")+1, CNewTool.ToString().Length - CNewTool.ToString().LastIndexOf(".")-1);
								CNewTool.Name = "Tool" + nTotalToolsAdded + sToolType;
								CNewTool.Text = "Tool" + nTotalToolsAdded + sToolType;
							}
							else
							{
								try
								{
									CNewTool.Text = "Tool" + nTotalToolsAdded + CNewTool.GetType().BaseType.Name;
								}
								catch
								{
									//FormDesigner Control doesn't have a form name
								}

								// Name is set outside the try, so it still gets set when setting
								// Text throws.
								CNewTool.Name = "Tool" + nTotalToolsAdded + CNewTool.GetType().BaseType.Name;
							}

							nTotalToolsAdded++;
						}
						while(m_FDesignerForm.CheckForToolNameDuplication(CNewTool.Name, null) == true);

						//Add eventhandlers to the Control
						AddHandlersToTool(CNewTool);

						//Increases the ToolNameHolder, also adds this tool to the form designer
						//tool list
						m_FDesignerForm.AddToToolList(CNewTool);

						//Dehighlight the highlighted Tool
						m_FormDesignerControl.ToolBox.DeselectTool();

						//Tabcontrol has more than one control
						if (CChild.ToString() == "System.Windows.Forms.TabControl")
						{
							// The cast assumes any control that prints as a TabControl is a
							// DesignerTabControl; the new tool goes into the selected tab page.
							DesignerTabControl m_TempControl = (DesignerTabControl)CChild;
							m_TempControl.WrappedTabControl.SelectedTab.Controls.Add(CNewTool);
							m_TempControl.WrappedTabControl.SelectedTab.Controls.SetChildIndex(CNewTool, 0);
						}
						else
						{
							CChild.Controls.Add(CNewTool);
							CChild.Controls.SetChildIndex(CNewTool, 0);
						}

						//Make the CChild int the new control (used when moving a tool)
						CChild = CNewTool;
					}
				}
				else
				{
					MessageBox.Show("Cannot add tool at this location", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					bCannotAdd = true;
				}
			}

			//If the control is not able to be moved, nothing should happen.
			if (m_CanMove == false && bCannotAdd == false)
			{
				bool bCancelTools = false;

				//Selects it's property in the PropertyGrid
				if (m_CToolPropertyGrid != null)
				{
					m_CToolPropertyGrid.SelectedObject = CChild;
				}

				// Only a control that is not already inside a frame, or the form itself, releases
				// the current selection first; a true result means the release was refused.
				if (CChild.Parent.GetType().Name != "ToolControl" || CChild == m_FDesignerForm)
				{
					bCancelTools = ReleaseSelectedTool();
				}

				if (CChild != m_FDesignerForm && CChild.Parent.GetType().Name != "ToolControl" && bCancelTools == false)
				{
					//Get X, Y absolute positions		
					int nSelectedToolX, nSelectedToolY;
					Control CInversedParent = CChild.Parent;

					//Inverses the control hierachy structure and adds the X and Y values to be absolute 
					nSelectedToolX = CChild.Left;
					nSelectedToolY = CChild.Top;

					//Gets the parent control
					CInversedParent = CChild.Parent;

					//Gets the colour of the parent control
					Color BackColor = CChild.Parent.BackColor;

					//Gets the absolute position by added when the parent is not the main designer control
					while (CInversedParent != m_FDesignerForm		)
					{
						nSelectedToolX +=  CInversedParent.Location.X;
						nSelectedToolY +=  CInversedParent.Location.Y;

						CInversedParent = CInversedParent.Parent;
					}

					//Copy the font used, prevenets from the Tool using the designer controls font style
					Font MFont = CChild.Font;

					//Removes the selected control from it's parent collection, and puts it in an user
					//sizing control.
					//Must remove the child before setting the parent to null, otherwise it results in
					//an ingredient exception error.

					CInversedParent = CChild.Parent;

					//Added for removing multiple tools from the container control,
					//i.e. a dockstyle control such as top, use it's anchored as a seperate tool
					m_ToolRemovedFromParent = CInversedParent;
					// The index is kept so that ReleaseSelectedTool can put the control back at
					// the same place, which keeps tab order and docking order.
					m_ToolCollectionIndex = CInversedParent.Controls.GetChildIndex(CChild);
					// The child has to be removed from its parent before it is handed to the new
					// frame's Tool property, which adds it to the frame's own Controls.
					CInversedParent.Controls.Remove(CChild);

					//Creates a new ToolControl
					ToolControl CToolControl = new ToolControl();
					CToolControl.AutoScrolling = false;

					//The PropertyGrid must also be set up in the ControlToChange,
					//because it needs this to change it's properties when the 
					//Control is clicked.
					CToolControl.ToolPropertyGrid = m_CToolPropertyGrid;

					//Positions the newly created ToolControl in the relative coordinates of the form
					CToolControl.Location = new Point(nSelectedToolX - SIZINGTHICKNESS, nSelectedToolY - SIZINGTHICKNESS);

					//Places the selected control in the new ToolControl
					CToolControl.Tool = CChild;

					//Sets the background of the control to that of it's parent.
					CToolControl.BackColor = BackColor;

					//Set the CToolControl's DesignerControl
					CToolControl.FormDesignerControl = m_FormDesignerControl;
					CToolControl.FormDesignerControl.HighlightedToolControl = CToolControl;

					//Sets the step size
					CToolControl.Step = m_FDesignerForm.Step;

					// An undocked tool's frame is placed on the form and can be moved; a docked
					// tool's frame stays in the original container so docking still applies.
					if (CChild.Dock == DockStyle.None)
					{
						//Control has no Dockstyle, so will be able to move
						CToolControl.CanMove = true;
						m_FDesignerForm.Controls.Add(CToolControl);
						CToolControl.Tool.Font = MFont;

						//Made static field so can be accessed by ReleaseSelected Tool
						m_Parent =m_FDesignerForm;
					}
					else
					{
						CToolControl.Dock = CChild.Dock;
						CToolControl.SizingThickness = 2;

						CInversedParent.Controls.Add(CToolControl);
						CToolControl.Tool.Font = MFont;

						// Putting the frame back at the tool's old index keeps the dock layout
						// order unchanged.
						CInversedParent.Controls.SetChildIndex(CToolControl, m_ToolCollectionIndex);

						//Made static field so can be accessed by ReleaseSelected Tool
						m_Parent = CInversedParent;
					}

					//Disable/Enable Buttons
					switch(CToolControl.Dock)
					{
						case DockStyle.Left:
							CToolControl.EnableDisableButtons(false, false, false, true, false, false, false, false);
							// Docked frames lose 6 pixels across the dock edge; the frame's own
							// SizingThickness was set to 2 just before.
							CToolControl.Width = CToolControl.Width - 6;
							break;

						case DockStyle.Top:
							if (CanToolResizeVertically(CChild) == true)
							{
								CToolControl.EnableDisableButtons(false, false, false, false, false, true, false, false);
							}
							else
							{
								CToolControl.EnableDisableButtons(false, false, false, false, false, false, false, false);
							}
							CToolControl.Height = CToolControl.Height - 6;
							break;

						case DockStyle.Right:
							CToolControl.EnableDisableButtons(false, false, false, false, false, false, false, true);
							CToolControl.Width = CToolControl.Width - 6;
							break;

						case DockStyle.Bottom:
							if (CanToolResizeVertically(CChild) == true)
							{
								CToolControl.EnableDisableButtons(false, true, false, false, false, false, false, false);
							}
							else
							{
								CToolControl.EnableDisableButtons(false, false, false, false, false, false, false, false);
							}
							CToolControl.Height = CToolControl.Height - 6;
							break;

						case DockStyle.Fill:
							CToolControl.EnableDisableButtons(false, false, false, false, false, false, false, false);
							break;

						default:
							if (CanToolResizeVertically(CChild) == true &&
								CanToolResizeHorizontally(CChild) == true)
							{
								CToolControl.EnableDisableButtons(true, true, true, true, true, true, true, true);
							}
							else if (CanToolResizeVertically(CChild) == false &&
								CanToolResizeHorizontally(CChild) == true)
							{
								CToolControl.EnableDisableButtons(false, false, false, true, false, false, false, true);
							}
							else if (CanToolResizeVertically(CChild) == true &&
								CanToolResizeHorizontally(CChild) == false)
							{
								CToolControl.EnableDisableButtons(false, true, false, false, false, true, false, false);
							}
							else
							{
								CToolControl.EnableDisableButtons(false, false, false, false, false, false, false, false);
							}

							//Brings the undocked ToolControl to the front
							CToolControl.BringToFront();
							break;
					}
				}
			}

			//Turns back on the painting events
			LockWindowUpdate(IntPtr.Zero);
		}
		#endregion
		#region Can Resize Vertically and Horizontally Methods
		/// <summary>
		/// The method determines if a tool can be resized vertically through
		/// checking its height, because each Tool doesn't have a MinHeight
		/// property. Also a bit of exception handling for the TextBox
		/// </summary>
		/// <param name="Tool">The Tool to be checked for Vertical resize</param>
		/// <returns>True or False indicating the Tool's ability to be resized vertically</returns>
		private bool CanToolResizeVertically(Control Tool)
		{
			//TextBox Exception Handling
			if (Tool.ToString() == "System.Windows.Forms.TextBox")
			{
				//Cast to a Textbox
				DesignerTextBox TextBoxTool = (DesignerTextBox)Tool;

				//Textbox can be resized only if it is multi-lined
				if (TextBoxTool.Multiline == false)
				{
					//Just incase these events are triggered again.
					TextBoxTool.Multiline = false;
					return false;
				}
				else
				{
					return true;
				}
			}

			//Temporarily save the height to be reset later
			int nOldHeight = Tool.Height;

			//Try to resize the tool
			Tool.Height = Tool.Height + 1;

			//If the old height is different from the new height
			if (Tool.Height != nOldHeight)
			{
				//Reset the old height
				Tool.Height = nOldHeight;
				return true;
			}

			//Control cannot be resized vertically
			return false;
		}

		/// <summary>
		/// The method determines if a tool can be resized horizontally through
		/// checking its width, because each Tool doesn't have a MinWidth
		/// property.
		/// </summary>
		/// <param name="Tool">The Tool to be checked for horizontal resize</param>
		/// <returns>True or False indicating the Tool's ability to be resized 
		/// horizontally</returns>
		private bool CanToolResizeHorizontally(Control Tool)
		{
			//Temporarily save the width to be reset later
			int nOldWidth = Tool.Width;

			//Try to resize the tool
			Tool.Width = Tool.Width + 1;

			//If the old width is different from the new width
			if (Tool.Width != nOldWidth)
			{
				//Reset the old width
				Tool.Width = nOldWidth;
				return true;
			}

			//Control cannot be resized horizontally
			return false;
		}
		#endregion
		#region Enable Disable Anchoring Methods
		/// <summary>
		/// This method enables/disables the sizing buttons based on
		/// the Tools ability to resize
		/// </summary>
		/// <param name="Tool"></param>
		public void EnableDisableSizingButtons(Control Tool)
		{
			//Temporarily save the size to be reset later
			Size OldSize = Tool.Parent.Size;

			//Enable/Disable buttons depending if the Tool can be resized
			if (CanToolResizeVertically(Tool) == true &&
				CanToolResizeHorizontally(Tool) == true)
			{
				//Enables all the buttons if the tool can be resized
				//horizontally and vertically
				EnableDisableButtons(true, true, true, true, true, true, true, true);
			}
			else if (CanToolResizeVertically(Tool) == false &&
				CanToolResizeHorizontally(Tool) == true)
			{
				//Enables only the left and right buttons
				//if the tool can be resized horizontally
				//but not vertically
				EnableDisableButtons(false, false, false, true, false, false, false, true);
			}
			else if (CanToolResizeVertically(Tool) == true &&
				CanToolResizeHorizontally(Tool) == false)
			{
				//Enables only the top and bottom buttons
				//if the tool can be resized vertically
				//but not horizontally
				EnableDisableButtons(false, true, false, false, false, true, false, false);
			}
			else
			{
				//Disables all the buttons if the control cannot be resized at all
				EnableDisableButtons(false, false, false, false, false, false, false, false);
			}

			//Reset the size
			Tool.Parent.Size = OldSize;
		}
		#endregion
		#region Tool select / release Methods
		/// <summary>
		/// Releases the selected Control by removing the parent from the Control
		/// </summary>
		public bool ReleaseSelectedTool()
		{
			//Index for the selected control
			int nControlIndex = -1;//Entire tool control, not just tool

			//If the index is not -1, the parent must be returned back to normal
			if (m_Parent != null)
				nControlIndex = CollectionGenericMethods.ContainsControlType(m_Parent.Controls, new ToolControl());

			//If the control is released from the parent, it must have the parent,
			//so it's returned back to it's normal state
			if (nControlIndex != -1)
			{
				//Gets the selected ToolControl
				ToolControl MToolControl  = (ToolControl)m_Parent.Controls[nControlIndex];
				// Moves the tool to child index 8 and reads index 8 back on the next line; this
				// assumes the sizing frame already holds at least eight other children, and an
				// out-of-range index throws.
				MToolControl.Controls.SetChildIndex(MToolControl.Tool, 8);//This is for groupboxes

				// Index 8 is only valid because the SetChildIndex call above just put the tool
				// there; reordering these two lines would pick up a different child.
				Control CChild  = m_Parent.Controls[nControlIndex].Controls[8];//controls[8] is the component

				//Check if the Control can be released to Form
				if (ReleasedOnCompositeControl(new Point(CChild.Parent.Left + SIZINGTHICKNESS, CChild.Parent.Top + SIZINGTHICKNESS), m_FDesignerForm.Controls) == false)
				{
					//Preserve the original control's dock
					DockStyle OriginalControlsDockStyle = CChild.Dock;

					//Must disable the events so that each tool sees each other
					//as composite controls.
					CChild.DockChanged -= new EventHandler(this.ToolDockChanged);

					//Turns off the child tool's dockstyle
					if (CChild.ToString() != "System.Windows.Forms.Splitter")//if this tool isnt a splitter, set the dockstyle to none
						CChild.Dock = DockStyle.None;
					
					//Must take the parent top left position of the selected StSizingPanel and make the control
					//in the STSizingPanel parent at this position otherwise the tool's wont appear where
					//the handle was released.
					CChild.Left = CChild.Parent.Left + SIZINGTHICKNESS;
					CChild.Top = CChild.Parent.Top + SIZINGTHICKNESS;

					//The control is released from the parent control through removing it's parent
					m_Parent.Controls[nControlIndex].Controls.Remove(CChild);

					//When re-adding the control, check if it needs to be added to another control again
					//Like a tabcontrol or groupbox
					Point MAbsolutePosition = new Point(0,0);

					//If the tool needs to be added to a control other than the designer, the 
					//hit test routine is used to return the control that this tool is over.
					if (m_Parent == m_FDesignerForm && CChild.ToString() !="System.Windows.Forms.Splitter")
					{
						//The control where the mouse has released needs to be found.
						Control CHitTestControl = CollectionGenericMethods.HitTestControls(m_Parent.Controls, CChild.Location, ref MAbsolutePosition);

						//If it's not null, the tool needs to be placed in a different parent control
						//than the designer form.
							
						if (CHitTestControl != null)
						{
							//The relative positions must be negated from the position, otherwise
							//the control is moved further across.
							CChild.Left -= MAbsolutePosition.X;
							CChild.Top -= MAbsolutePosition.Y;

							//If the Control is a ToolControl, it means thta it is part of a STTabControl, and
							//all Designer Controls added to an STTabControl aren't enabled.
							if (CHitTestControl.GetType().Name == "ToolControl")
							{
								// A hit on a frame means the control sits in a tab control, so the
								// frame's parent is used as the target.
								CHitTestControl = CHitTestControl.Parent;
							}

							//The control may be a tabcontrol, if it is there is a check that is done here so
							//that the control doesn't get added to the dummy panel that is the parent of the tabpage.
							if (CHitTestControl.ToString() != "Dummy Panel")
							{
								//Add the selected tool to the parent control collection.
								CHitTestControl.Controls.Add(CChild);
							}
							else
							{
								//The control is acutally the selected tabpage of a Tabcontrol
								System.Windows.Forms.TabControl MTempTabControl = (System.Windows.Forms.TabControl)CHitTestControl.Parent.Parent;

								//Adds the control into the TabControls SelectedTab and sets the Childs index
								MTempTabControl.SelectedTab.Controls.Add(CChild);
								// Count - 2 places the control one slot in from the end of the tab
								// page's collection, e.g. with 5 controls it lands at index 3.
								MTempTabControl.SelectedTab.Controls.SetChildIndex(CChild, MTempTabControl.SelectedTab.Controls.Count - 2);//it's strange, but it's not set right unless -2
							}
						}
						else
						{
							//The control is at the top level of the container (the form)
							//Add the selected tool to the parent control collection.
							m_Parent.Controls.Add(CChild);
						}
					}
					else
					{
						//The control is at the top level of the container (the form)		
						//Add the selected tool to the parent control collection.
						m_Parent.Controls.Add(CChild);
					}

					//Restores the dockstyle and the DockChanged handler for the selected tool
					CChild.Dock = OriginalControlsDockStyle;
					CChild.DockChanged += new EventHandler(this.ToolDockChanged);

					//To preserve the tab order, the selected control must be reset to it's original collection index
					if (CChild.Parent == m_ToolRemovedFromParent)
					{
						m_ToolRemovedFromParent.Controls.SetChildIndex(CChild, m_ToolCollectionIndex);
					}

					//Removes the selected StSizingPanel from the parent collection.
					m_Parent.Controls[CollectionGenericMethods.ContainsControlType(m_Parent.Controls, new ToolControl())].Dispose();
				}
				else
				{
					//Cannot release control here because it overlaps a composite control
					m_CToolPropertyGrid.SelectedObject = CChild;
					MessageBox.Show("Cannot move tool here", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

					//The tool hasn't actually been released in this instance
					return true;
				}
			}

			//The tool has been released, or there was nothing to release
			return false;
		}

		/// <summary>
		/// The method determines if a control has been released to a composite control
		/// which means that the user cannot relocate the control to it's collection
		/// </summary>
		/// <param name="HitTestPoint"></param>
		/// <param name="Collection"></param>
		/// <returns></returns>
		private bool ReleasedOnCompositeControl (Point HitTestPoint, Control.ControlCollection Collection)
		{
			//Local Vars
			Control CControl = null;
			Point MAbsolutePosition = new Point(0, 0);

			//Loop through collection
			for (int i = 0; i < Collection.Count; i ++)
			{
				Control CChild = Collection[i];
				PropertyDescriptor MCompositeControl;

				//Hit test on normal controls
				if (CChild.ToString() != "System.Windows.Forms.TabControl")
				{
					// MAbsolutePosition holds the summed offsets of the containers already
					// descended into, so each child's rectangle is measured in the coordinates of
					// the outer collection that HitTestPoint uses.
					if (new Rectangle(CChild.Left + MAbsolutePosition.X, CChild.Top + MAbsolutePosition.Y, CChild.Width, CChild.Height).
						Contains(HitTestPoint) == true)
					{
						if (CChild.GetType().Name != "ToolControl")
						{
							CControl = CChild;
							// This assumes every non-ToolControl control under the point exposes a
							// CompositeControl property; if Find returns null, the GetValue call
							// below throws.
							MCompositeControl = TypeDescriptor.GetProperties(CControl).Find("CompositeControl", false);

							//If the control is selected, and the control is a CompositeControl, return true, so that it's not
							//released on the control, and it will be selected for movement on the next iteration of the mouse
							//is released.
							if ((bool)MCompositeControl.GetValue(CControl) == true)
							{
								return true;
							}

							//The eventual location of the top would be calculated by adding the location of the parent
							//control, and this child control, this is because the child control is a location
							//of the entire form.Not it's parent control
							MAbsolutePosition.X += CControl.Left;
							MAbsolutePosition.Y += CControl.Top;

							//Set the collection to the controls collection so the items inside that control can be checked
							Collection = CControl.Controls;

							//Reset the index, so that the loop restarts at the first child
							i = -1;
						}
					}
				}
				else
				{
					//Tabcontrol contains multiple controls, in seperate tabpages
					DesignerTabControl MTempControl = (DesignerTabControl)CChild;

					if (MTempControl.TabPages.Count > 0)
					{
						//The tab control's Y is the top subtracted by the top of the Selected tab
						int nTabControlY = MTempControl.WrappedTabControl.SelectedTab.Location.Y;

						//Performs the hit test, on the containing tabpages only.
						if (HitTestPoint.X == 5 && HitTestPoint.Y == 5)
						{
							// The point (5, 5) is always treated as not composite; the return ends
							// the whole scan, so later siblings in the collection are never
							// tested.
							return false;
						}

						//Only hit tests the top section containing the tabpage(s)
						if (new Rectangle(CChild.Left, CChild.Top, CChild.Width, nTabControlY).Contains(HitTestPoint) == true)
						{
							// A point on the tab strip counts as composite, so controls cannot be
							// dropped onto the tab headers.
							return true;
						}

						//Only hit tests the section of the the currently selected tab
						if (new Rectangle(CChild.Left, CChild.Top + nTabControlY, CChild.Width, CChild.Height - nTabControlY).Contains(HitTestPoint) == true)
						{
							// A point inside the selected page's area returns not-composite
							// straight away, so no controls placed on that page are tested.
							return false;
						}
					}
					else
					{
						//Performs the hit test, on the containing tabpages only
						if (new Rectangle(CChild.Left, CChild.Top, CChild.Width, CChild.Height).Contains(HitTestPoint) == true)
						{
							return true;
						}
					}
				}
			}

			//Control hasn't been released on composite control
			return false;
		}
		#endregion

		/// <summary>
		/// The method creates the essential eventhandlers that are used
		/// to build up the control, and links the context menu to the control
		/// and its child controls.
		/// </summary>
		/// <param name="Tool">The Tool that the handlers are being added to, the control can
		/// be a container control too</param>
		private void AddHandlersToTool(Control Tool)
		{
			//Tab controls and tab pages don't get the designer eventhandlers
			if (Tool.GetType().ToString() != "System.Windows.Forms.TabControl" &&
				Tool.ToString() != "System.Windows.Forms.TabPage")
			{
				// Tab controls and tab pages receive no designer handlers, so clicks on them do
				// not select or move them.
				Tool.DockChanged += new EventHandler(this.ToolDockChanged);
				Tool.SizeChanged += new EventHandler(this.ToolSizeChanged);
				Tool.MouseDown += new MouseEventHandler(this.ControlMouseDown);
			}

			//Sets the context menu of the tool
			try
			{
				if (Tool.GetType().Name == "DesignerUserControl")//For all user tools 
				{
					// For designer user controls the menu goes on the inner control, because that
					// control receives the right clicks.
					Tool.Controls[0].GetType().InvokeMember("ContextMenu", BindingFlags.SetProperty, null, Tool.Controls[0], new object[] {m_MContextMenu} );
				}
				else
				{
					Tool.GetType().InvokeMember("ContextMenu", BindingFlags.SetProperty, null, Tool, new object[] {m_MContextMenu});
				}
			}
			catch
			{
				//Control doesn't have a context menu property
			}

			try
			{
				//Each child control of the first sub tool gets the context menu
				if (Tool.Controls[0].Controls.Count > 0)
				{
					for (int i = 0; i < Tool.Controls[0].Controls.Count; i++)
					{
						try
						{
							Tool.Controls[0].Controls[i].GetType().InvokeMember("ContextMenu", BindingFlags.SetProperty, null, Tool.Controls[0].Controls[i], new object[] {m_MContextMenu});
						}
						catch
						{
							//Control doesn't have a context menu property
						}
					}
				}
			}
			catch
			{
				//Tool has no child controls
			}
		}

		/// <summary>
		/// Deletes the currently selected tool
		/// </summary>
		public void DeleteTool()
		{
			//Calls the event handler straight from the control
			m_MCDelete_DeleteSelected(null, null);
		}

		/// <summary>
		/// Method used to add a tool to the form designer control through code
		/// </summary>
		/// <param name="CNewTool">The tool the add to the form designer control</param>
		public void AddToolFromCode(Control CNewTool)
		{
			//So that project imports aren't re-sized
			SizingPanel.m_UserSizingInProgress = true;

			//Added for composite control child control locating
			//var holds the current tool collection
			//int holds the current index
			//Stack is used to save the values of the 2 previous variables if the tool is a composite control
			Control.ControlCollection Collection = CNewTool.Controls;
			// The walk is depth-first with an explicit stack: each step down pushes the next index
			// and then the collection, and they are popped in the reverse order.
			int i = 0;
			Stack AStack = new Stack();

			//Composite user controls keep their child controls to themselves
			PropertyDescriptor MCompositeProperty = TypeDescriptor.GetProperties(CNewTool).Find("CompositeControl", false);
			// This assumes every tool added from code has a CompositeControl property; if it is
			// missing the cast throws. Composite tools skip the walk through their children.
			if ((bool)MCompositeProperty.GetValue(CNewTool) == false)
			{
				//Loops trough the controls
				while (i < Collection.Count)
				{
					//There is no eventhandler until it is added to the designer form
					MCompositeProperty = TypeDescriptor.GetProperties(Collection[i]).Find("CompositeControl", false);

					//Control has reached the end of the composite control
					if (Collection[i].Controls.Count == 0)
					{
						//Makes user that the control exists as a custom tool, it could be the case that there was a wrapper
						//that had a .Net control inside it.
						if (MCompositeProperty != null)
						{
							//Adds the tool to the control list, and the tool names list
							m_FDesignerForm.AddToToolList(Collection[i]);

							//Add handlers
							AddHandlersToTool(Collection[i]);
						}

						//Increment to the next control
						i++;

						//If i is beyond the count, the last control has been reached, move back to the top level
						while (i >= Collection.Count && Collection != CNewTool.Controls)
						{
							// Goes back up as many levels as needed, until a collection still
							// has controls left or the top level is reached.
							Collection = (Control.ControlCollection)AStack.Pop();
							i = (int)AStack.Pop();
						}
					}
					//Point is used because some controls don't return the type TabControl
					else if (Collection[i].ToString() != "System.Windows.Forms.PropertyGrid" &&
						Collection[i].ToString() != "System.Windows.Forms.ListView" &&
						Collection[i].GetType().Name != "DesignerUserControl")
					{
						//Adds the tool to the control list, and the tool names list
						m_FDesignerForm.AddToToolList(Collection[i]);

						//Add handlers
						AddHandlersToTool(Collection[i]);

						//Save the next index and the current collection on the stack
						AStack.Push(i+1);
						AStack.Push(Collection);

						//The Collection is set to the current control collection, 
						//This enables the method to display the controls within the child control
						//Set i back to 0.
						//Loop should continue until there are no child controls left.
						Collection = Collection[i].Controls;
						i = 0;
					}
					else
					{
						//Point was found, don't add it as a control, with it's own controls
						AddHandlersToTool(Collection[i]);
						i++;
					}
				}
			}

			//Add eventhandlers to main form control
			AddHandlersToTool(CNewTool);

			//Adds the tool to the control list, and the tool names list
			m_FDesignerForm.AddToToolList(CNewTool);

			// m_UserSizingInProgress stays true until after the Add, so imported tools keep their
			// sizes while they are placed.
			m_FDesignerForm.Controls.Add(CNewTool);

			SizingPanel.m_UserSizingInProgress = false;
		}
	}
}
