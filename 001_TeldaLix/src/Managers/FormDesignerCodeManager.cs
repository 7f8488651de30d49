using System;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Reflection;

using TeldaLix.Forms;
using TeldaLix.UserControls;
using TeldaLix.FormControls;
using TeldaLix.IO;
using TeldaLix.Dialogs;
using TeldaLix.Enumerations;

namespace TeldaLix.Managers
{
	/// <summary>
	/// The FormDesignerCodeManager is responsible for generating source code for type Visual Form, which contains visual tools created in the Visual Forms Designer.
	/// </summary>
	internal class FormDesignerCodeManager
	{
		private const string FORM_IDENTIFICATION_CODE = "//C#STUDIO FORM GENERATED CODE - Do not modify or add any code between placeholders (//> //<). Leave this line in place.";
		private const string FORM_PROPERTIES_START = "//<FORM_PROPERTIES";
		private const string FORM_PROPERTIES_END = "//>FORM_PROPERTIES";
		private const string OBJ_INSTANTIATION_START = "//<OBJ_INSTANTATION";
		private const string OBJ_INSTANTIATION_END = "//>OBJ_INSTANTATION";
		private const string OBJ_PROPERTIES_START = "//<OBJ_PROPERTIES";
		private const string OBJ_PROPERTIES_END = "//>OBJ_PROPERTIES";
        private const string OBJ_DECLARATION_START = "//<OBJ_DECLARATION";
        private const string OBJ_DECLARATION_END = "//>OBJ_DECLARATION";
		private const string MENU_PROPERTIES_START = "//<MENU_PROPERTIES_START";
		private const string MENU_PROPERTIES_END = "//>MENU_PROPERTIES_END";
		private const string MENU_EVENTS_START = "//<MENU_EVENTS_START";
		private const string MENU_EVENTS_END = "//>MENU_EVENTS_END";

		private bool m_ResourceManagerLineWritten = false;
		private bool m_CreateMenuClickEvents;
		private bool m_GenerateMenuStrip;

		//The following variables store info for the line in which a specific segment of code was found.  This
		//allows us to lock the scroll bar to a specific code segment based on parsed results.
		private FormDesignerForm m_FDesignerForm;

		private EditBox m_CEditBox;
		private TreeNode m_ResourceFileNode;
		private int m_StartOfMenuEvents, m_EndOfMenuEvents;
		private int m_StartOfObjectProperties, m_EndOfObjectProperties;
		private int m_StartOfMenuProperties, m_EndOfMenuProperties;
		private int m_StartOfFormProperties, m_EndOfFormProperties;
        private int m_StartOfObjectDeclaration, m_EndOfObjectDeclaration;
        private int m_StartOfObjectInstantiation, m_EndOfObjectInstantiation;
		private string m_FormName = "";
		private string m_FormConstructor = "";
		private string m_FormNamespace = "";
		private ArrayList m_DesignerToolsSubComponentCollection = new ArrayList();
		private ResourceWriter m_ResourceWriter;

		private ListView m_CComponentListView;
		private BaseTreeView m_tvMenuBrowser;

        //CONSTRUCTORS
        //---------------------------
        public FormDesignerCodeManager()
        {
        }

        //PROPERTIES
        //---------------------------
		public bool CreateMenuClickEvents 
		{
			get 
			{ 
				return m_CreateMenuClickEvents; 
			}
			set
			{
				m_CreateMenuClickEvents = value;
			}
		}

        public bool GenerateMenuStrip
        {
            set 
            {
                m_GenerateMenuStrip = value;
            }
        }

        public BaseTreeView MenuStripInfo
        {
            set 
            {
                m_tvMenuBrowser = value;
            }
        }

        //Public Properties
        public string FormIDCode
        {
            get 
            {
                return FORM_IDENTIFICATION_CODE;
            }
        }

        public string ObjectDeclarationStart
        {
            get 
            {
                return OBJ_DECLARATION_START;
            }            
        }

        public string ObjectDeclarationEnd
        {
            get 
            {
                return OBJ_DECLARATION_END;
            }
        }

		public string FormNamespace 
		{
			set
			{
				m_FormNamespace = value;
			}
		}

		public string FormName 
		{
			set
			{
				m_FormName = value;
			}
		}

		public string FormConstructor
		{
			set 
			{
				m_FormConstructor = value;
			}
		}
        
        //PRIVATE METHODS
        //-------------------------
		private string CalcBitwiseString(Type DesignerType, object Value)
		{
			string ReturnString = "(";
			string[] ValueStrings = Value.ToString().Split(',');

			foreach(string BitWiseValue in ValueStrings)
			{
				ReturnString =  ReturnString + DesignerType.ToString() + "." + BitWiseValue.TrimStart(' ') + " | ";
			}
			ReturnString = ReturnString.Remove(ReturnString.Length - 3, 3);
			ReturnString = ReturnString + ")";

			return ReturnString;
		}

		/// <summary>
		/// Empties each marked region and records the first line after its start marker. Everything
		/// later in the pass inserts relative to these positions. A region with only its two
		/// markers gives end minus start equal to 0, and no delete is made. The menu-properties
		/// markers are inserted just after FORM_PROPERTIES_END, plus a blank line, when an older
		/// file lacks them. The order of the resets matters: each later FindLineNumber sees the
		/// line numbers left after the earlier deletions.
		/// </summary>
		private void ResetCode()
		{
            //Reset OBJ_DECLARATIONS text area
            m_StartOfObjectDeclaration = m_CEditBox.FindLineNumber(OBJ_DECLARATION_START, false) + 1;
            m_EndOfObjectDeclaration = m_CEditBox.FindLineNumber(OBJ_DECLARATION_END, false);
            // With the start marker at line 10 and the end marker at line 14, start becomes 11 and
            // the check gives 3 > 0, so lines 11 to 13 are removed and the end marker moves to
            // line 11.
            if(m_EndOfObjectDeclaration - m_StartOfObjectDeclaration > 0)
            {
                m_CEditBox.DeleteLines(m_StartOfObjectDeclaration, m_EndOfObjectDeclaration);
            }

            //Reset OBJ_INSTANTIATION text area
            m_StartOfObjectInstantiation = m_CEditBox.FindLineNumber(OBJ_INSTANTIATION_START, false) + 1;
            m_EndOfObjectInstantiation = m_CEditBox.FindLineNumber(OBJ_INSTANTIATION_END, false);
            if(m_EndOfObjectInstantiation - m_StartOfObjectInstantiation > 0)
            {
                m_CEditBox.DeleteLines(m_StartOfObjectInstantiation, m_EndOfObjectInstantiation);
            }

            //Reset OBJ_PROPERTIES text area
			m_StartOfObjectProperties = m_CEditBox.FindLineNumber(OBJ_PROPERTIES_START, false) + 1;
			m_EndOfObjectProperties = m_CEditBox.FindLineNumber(OBJ_PROPERTIES_END, false);
			if(m_EndOfObjectProperties - m_StartOfObjectProperties > 0)
			{
				m_CEditBox.DeleteLines(m_StartOfObjectProperties, m_EndOfObjectProperties);
			}
			
            //Reset FORM_PROPERTIES text area
			m_StartOfFormProperties = m_CEditBox.FindLineNumber(FORM_PROPERTIES_START, false) + 1;
			m_EndOfFormProperties = m_CEditBox.FindLineNumber(FORM_PROPERTIES_END, false);
			if(m_EndOfFormProperties - m_StartOfFormProperties > 0)
			{
				m_CEditBox.DeleteLines(m_StartOfFormProperties, m_EndOfFormProperties);
			}

			//If MENU_PROPERTIES_START/END does not exist, then insert it.
			if(m_CEditBox.FindLineNumber(MENU_PROPERTIES_START, false) == -1)
			{
				// Each insert looks up FORM_PROPERTIES_END again instead of caching it. The
				// offsets +2, +3 and +4 then place the start marker, the end marker and a blank
				// line one after another below it.
				m_CEditBox.InsertLineAutoAdjust(MENU_PROPERTIES_START, m_CEditBox.FindLineNumber(FORM_PROPERTIES_END, false) + 2);
				m_CEditBox.InsertLineAutoAdjust(MENU_PROPERTIES_END, m_CEditBox.FindLineNumber(FORM_PROPERTIES_END, false) + 3);
				m_CEditBox.InsertLineAutoAdjust("", m_CEditBox.FindLineNumber(FORM_PROPERTIES_END, false) + 4);
			}

			m_StartOfMenuProperties = m_CEditBox.FindLineNumber(MENU_PROPERTIES_START, false) + 1;
			m_EndOfMenuProperties = m_CEditBox.FindLineNumber(MENU_PROPERTIES_END, false);
			if(m_EndOfMenuProperties - m_StartOfMenuProperties > 0)
			{
				m_CEditBox.DeleteLines(m_StartOfMenuProperties, m_EndOfMenuProperties);
			}

            //Clear the subcomponent colllection
			m_DesignerToolsSubComponentCollection.Clear();
		}

		//This is our starting point where we process the form
		private void ProcessForm()
		{
			ProcessFormNamespace();
			ProcessFormName();
			ProcessFormProperties();
			ProcessFormControls();
            ProcessFormControlsSubComponents();
			ProcessFormComponents();

			m_ResourceManagerLineWritten = false;
            
		}

        //This routine reads the new form namespace from the designer form and updates the text area.
		private void ProcessFormNamespace()
		{
		    PropertyDescriptor  NamespaceProperty;
            
			//Get the namespace
			NamespaceProperty = TypeDescriptor.GetProperties(m_FDesignerForm).Find("Namespace", false);

			//Update the Form namespace if any changes were made via the form designer
			m_CEditBox.FindReplace("namespace " + m_FormNamespace, "namespace " + (string) NamespaceProperty.GetValue(m_FDesignerForm));
			m_FormNamespace = (string) NamespaceProperty.GetValue(m_FDesignerForm);
		}

        //This routine reads the new form name to process from the selected text in the text area.
		private void ProcessFormName()
		{
		    PropertyDescriptor  FormNameProperty;
            
			//Get the new form name
			FormNameProperty = TypeDescriptor.GetProperties(m_FDesignerForm).Find("FormName", false);

			//Update the Form Name if any changes where made via the form designer
			m_CEditBox.FindReplace("public class " + m_FormName, "public class " + (string) FormNameProperty.GetValue(m_FDesignerForm));
			m_CEditBox.FindReplace(m_FormConstructor, "public " + (string) FormNameProperty.GetValue(m_FDesignerForm));
			m_CEditBox.FindReplace("Application.Run(new " + m_FormName, "Application.Run(new " + (string) FormNameProperty.GetValue(m_FDesignerForm));
			m_FormName = (string) FormNameProperty.GetValue(m_FDesignerForm);
			m_FormConstructor = "public " + m_FormName;
		}

		//This routine processes all the properties for the actual Form.
		private void ProcessFormProperties()
		{
            //Reset the cursor for this form
            m_FDesignerForm.GetType().InvokeMember("SetCursor", BindingFlags.InvokeMethod, null, m_FDesignerForm, null);
				
			//Process all the form's property values
			ProcessObjectProperties(m_FDesignerForm, ref m_StartOfFormProperties);
			// A new Control is created only to obtain typeof(Control), which names the array type
			// in the generated AddRange.
			CreateAddRangeControls("this", new Control().GetType(), m_FDesignerForm.Controls, ref m_StartOfFormProperties);
		}
		
		//This routine converts the shortcut value of the menu property to a valid shortcut string
		private string ConvertShortcut(MenuShortcut Shortcut)
		{
			string ReturnString = "";

			if((int) Shortcut > 0 && Shortcut < MenuShortcut.ShiftCtrlA)
			{
				ReturnString = "(Keys) (Keys.Control | Keys." + (char) ((int) Shortcut + 64) + ")";
			}
			else if(Shortcut >= MenuShortcut.ShiftCtrlA)
			{
				ReturnString = "(Keys) (Keys.Control | Keys.Shift | Keys." + (char) ((int) Shortcut + 38) + ")";
			}
			return ReturnString;
		}
		
		//This routine handles the controls defined in the forms designer.
		private void ProcessFormControls()
		{
			Control.ControlCollection MyControlCollection = m_FDesignerForm.Controls;

			int Position = 0;
			Stack MyStack = new Stack();

			do
			{
				if(Position < MyControlCollection.Count)
				{
					//Check to see if this control is a composite
					PropertyDescriptor CompositeProperty = TypeDescriptor.GetProperties(MyControlCollection[Position]).Find("CompositeControl", false);
					bool CompositeFlag = (bool) CompositeProperty.GetValue(MyControlCollection[Position]);

					if(MyControlCollection[Position].Controls.Count == 0 || CompositeFlag)
					{
						//Process this single entity
						ProcessControl(MyControlCollection[Position]);
						Position++;
					
						//Move to the next array using the stored position
						if(Position >= MyControlCollection.Count)
						{
							// Climbs one level when the last child of a nested collection is
							// finished. At the root there is nothing to pop; the next pass takes
							// the else branch, whose failed pop ends the loop.
							if(MyControlCollection != m_FDesignerForm.Controls)
							{
								MyControlCollection = (Control.ControlCollection) MyStack.Pop();
								Position = (int) MyStack.Pop();
							}
						}
					}
					//We need to handle the tab control differently since it performs several operations based upon the current selected page
					else if(MyControlCollection[Position].ToString() == "System.Windows.Forms.TabControl")
					{
						ProcessTabControlTabs((DesignerTabControl) MyControlCollection[Position]);
						Position++;
					}
					else
					{
						string parent = MyControlCollection[Position].Name;

						ProcessControl(MyControlCollection[Position]);

						//Save our current placement in the controls
						MyStack.Push(Position+1);
						MyStack.Push(MyControlCollection);

						MyControlCollection = MyControlCollection[Position].Controls;
						Position = 0;		//Start back at the beginning of this control array

						CreateAddRangeControls(parent, new Control().GetType(), MyControlCollection, ref m_StartOfObjectProperties);
					}
				}
				else 
				{
					//Loop back up the sortedlist to get the next control
					try
					{
						MyControlCollection = (Control.ControlCollection) MyStack.Pop();
						Position = (int) MyStack.Pop();
					}
					catch
					{
						break;
					}
				}
			}
			while(true);
		}

		//This tab control is special and handles processing the controls on each assigned tab, just like processing the controls found on the root form.
		private void ProcessTabControlTabs(DesignerTabControl MyTabControl)
		{
			//Process the Control vale for the tab control
			ProcessControl(MyTabControl);
			int CurrentIndex = MyTabControl.WrappedTabControl.SelectedIndex;

			//Cycle though each tab page looking for controls
			for(int j = 0; j < MyTabControl.TabPages.Count; j++)
			{
				DesignerTabPage MyTabPage = (DesignerTabPage) MyTabControl.TabPages[j];
				MyTabControl.WrappedTabControl.SelectedIndex = j;

				Control.ControlCollection MyControlCollection = MyTabPage.Controls;
				int Position = 0;
				int ArrayCount = 0;
				Stack MyStack = new Stack();
			
				do
				{
					//Address the fact that the count changes for the root collection
					if(MyControlCollection == MyTabPage.Controls)
					{
						ArrayCount = MyControlCollection.Count - 1;
					}
					else
					{
						ArrayCount = MyControlCollection.Count;
					}

					if(Position < ArrayCount)
					{
						//Check to see if this control is a composite
						PropertyDescriptor CompositeProperty = TypeDescriptor.GetProperties(MyControlCollection[Position]).Find("CompositeControl", false);
						bool CompositeFlag = (bool) CompositeProperty.GetValue(MyControlCollection[Position]);

						if(MyControlCollection[Position].Controls.Count == 0 || CompositeFlag)
						{
							//Process this single entity
							ProcessControl(MyControlCollection[Position]);
							Position++;
					
							//Move to the next array using the stored position
							if(Position >= ArrayCount)
							{
								if(MyControlCollection != MyTabPage.Controls)
								{
									MyControlCollection = (Control.ControlCollection) MyStack.Pop();
									Position = (int) MyStack.Pop();
								}
							}
						}
						else
						{
							string parent = MyControlCollection[Position].Name;

							ProcessControl(MyControlCollection[Position]);

							//Save our current placement in the controls
							MyStack.Push(Position+1);
							MyStack.Push(MyControlCollection);

							MyControlCollection = MyControlCollection[Position].Controls;
							Position = 0;		//Start back at the beginning of this control array

							CreateAddRangeControls(parent, new Control().GetType(), MyControlCollection, ref m_StartOfObjectProperties);
						}
					}
					else 
					{
						//Loop back up the sortedlist to get the next control
						try
						{
							MyControlCollection = (Control.ControlCollection) MyStack.Pop();
							Position = (int) MyStack.Pop();
						}
						catch
						{
							break;
						}
					}
				}
				while(true);
			}

			MyTabControl.WrappedTabControl.SelectedIndex = CurrentIndex;
		}

		//This routine handles the components defined in the forms designer.
		private void ProcessFormComponents()
		{
		    int Counter;

            
            //If objects exist
			if(m_CComponentListView.Items.Count > 0)
			{
                //Determine if  MenuStrip is the first object processed
                if(m_CComponentListView.Items[0].Tag.ToString() == "System.Windows.Forms.MenuStrip")
				{
                    //In this case, process all other objects first and then process menustrip
                    for(Counter = (m_CComponentListView.Items.Count - 1); Counter >= 0; Counter--)
					{
                        //Get a reference to the object
                        ListViewItem MyItem = m_CComponentListView.Items[Counter];

                        //If the type is not menustrip, then process
                        if(MyItem.Tag.ToString() != "System.Windows.Forms.MenuStrip")
                        {
                            ProcessFormComponent(MyItem.Tag);
                        }
                        //Otherwise add menustrip code. We have to do this last because we have to determine if
                        //custom objects like StatusBarPanel objects were created
                        else if(m_GenerateMenuStrip)
                        {
                            ProcessMenuStrip();
                        }
                    }
                }
                //Otherwise we process collections for controls first as done here, then MenuStrip
                else
                {
                    bool menuStripPending = false;
                    for(Counter = 0; Counter < m_CComponentListView.Items.Count; Counter++)
					{
                        //Get a reference to the object
                        ListViewItem MyItem = m_CComponentListView.Items[Counter];

                        //If the type is not menustrip, then process
                        if(MyItem.Tag.ToString() != "System.Windows.Forms.MenuStrip")
                        {
                            ProcessFormComponent(MyItem.Tag);
                        }
                        //Otherwise add menustrip code. We have to do this last because we have to determine if
                        //custom objects like StatusBarPanel objects were created
                        else if(m_GenerateMenuStrip)
                        {
                            menuStripPending = true;
                        }
                    }

                    if(menuStripPending)
                    {
                        ProcessMenuStrip();
                    }
                }
			}

		}
        
        //Added toggling of menu event handler placeholders to support the menu editor
        private void RestoreMenuEventPlaceholders()
        {
            int lineNumber = m_CEditBox.FindLineNumber("private void InitializeComponent()",false);
            //If we can't find a beginning point, then exit
            if(lineNumber == -1)
            {
                m_CreateMenuClickEvents = false;
                return;
            }
            else
            {
                m_CEditBox.InsertLineAutoAdjust(MENU_EVENTS_START, lineNumber++);
                m_CEditBox.InsertLineAutoAdjust(MENU_EVENTS_END, lineNumber++);
                m_CEditBox.InsertLineAutoAdjust("", lineNumber++);

                m_StartOfMenuEvents = m_CEditBox.FindLineNumber(MENU_EVENTS_START, false) + 1;
                m_EndOfMenuEvents = m_CEditBox.FindLineNumber(MENU_EVENTS_END, false);

                m_StartOfObjectInstantiation += 3;
                m_StartOfObjectProperties += 3;
                m_StartOfFormProperties += 3;
            }
        }

        //This routine processes the menustrip object
        private void ProcessMenuStrip()
        {
            StringCollection imageTransparentColorLines = new StringCollection();
            bool handlerToggled = false;        //indicates whether a valid location exists in which to add menu click event handlers
            bool handlerAdded = false;          //inidicates whether menu item handlers were added
            bool restoredPlaceholders = false;  //indicates whether we needed to restore menu item click event handler placeholders

            // The ResourceManager line goes first in the instantiation region, and only once per
            // run. Object properties sit below that region, so their insert point moves down by
            // one too.
            if(!m_ResourceManagerLineWritten)
            {
                //Create the resource manager code
                m_CEditBox.InsertLineAutoAdjust("System.Resources.ResourceManager Resources = new System.Resources.ResourceManager(" + '\u0022' + Path.GetFileNameWithoutExtension(m_ResourceFileNode.Text) + '\u0022' + ", System.Reflection.Assembly.GetExecutingAssembly());", m_StartOfObjectInstantiation++);
                m_StartOfObjectProperties++;
                m_ResourceManagerLineWritten = true;
            }

            m_StartOfMenuEvents = m_CEditBox.FindLineNumber(MENU_EVENTS_START, false) + 1;
            m_EndOfMenuEvents = m_CEditBox.FindLineNumber(MENU_EVENTS_END, false);

            //Determine whether to restore handler placeholders
            if(m_StartOfMenuEvents == 0)
            {
                RestoreMenuEventPlaceholders();
                restoredPlaceholders = true;
            }
            
            m_StartOfMenuEvents = m_CEditBox.FindLineNumber(MENU_EVENTS_START, false) + 1;

            //Find replace does not work well when text has been entered above the current insert position.  This check helps to prevent errors.
            if(m_StartOfMenuEvents != 0 && m_StartOfMenuEvents < m_StartOfObjectInstantiation)
            {
                restoredPlaceholders = true;
            }

            //Reset event handlers
            if(m_CreateMenuClickEvents && m_EndOfMenuEvents - m_StartOfMenuEvents > 0)
            {
                m_CEditBox.DeleteLines(m_StartOfMenuEvents, m_EndOfMenuEvents);
                handlerToggled = true;
            }
            else if(m_EndOfMenuEvents - m_StartOfMenuEvents == 0 && m_CreateMenuClickEvents)
            {
                handlerToggled = true;
            }

            //Process toplevel menu items and their dropdown menu items
            m_tvMenuBrowser.ResetNodeCollation();
            // Two menu items are given the same position here. For example, with the index at 20,
            // the declaration goes to 20 and the index becomes 21. The instantiation is
            // pre-incremented, so the line is placed at 21 and the counter then moves on to 22,
            // leaving one line of gap between entries.
            m_tvMenuBrowser.GetNextNode(); //Skip the "Form1 Menu" node
            
            TreeNode node = m_tvMenuBrowser.GetNextNode();
            while(node != null)
            {
                //If an object exists
                if(node.Tag != null)
                {
                    //If the object is a toplevel menu item designer object
                    if(node.Tag.ToString() == "TeldaLix.Dialogs.TopLevelMenuItemDesigner")
                    {
                        //Cast the menu item designer object as a TopLevelMenuItemDesigner
                        TopLevelMenuItemDesigner toplevelMenuItem = (TopLevelMenuItemDesigner) node.Tag;

                        //Declare the new toplevel menu object
                        m_CEditBox.InsertLineAutoAdjust("private System.Windows.Forms.ToolStripMenuItem " + toplevelMenuItem.Name + ";", m_StartOfObjectDeclaration++);

                        //Instantiate the new toplevel menu object
                        m_CEditBox.InsertLineAutoAdjust(toplevelMenuItem.Name + " = new System.Windows.Forms.ToolStripMenuItem(" + '\u0022' + toplevelMenuItem.Text + '\u0022' + ");", ++m_StartOfObjectInstantiation);
                        m_StartOfObjectInstantiation++;
                    }
                    //Otherwise the object must be a drop down menu item designer object
                    else
                    {
                        //Cast the menu item designer object as a DropDownMenuItemDesigner
                        DropDownMenuItemDesigner dropDownMenuItem = (DropDownMenuItemDesigner) node.Tag;

                        //Declare the new dropdown menu object
                        m_CEditBox.InsertLineAutoAdjust("private System.Windows.Forms.ToolStripMenuItem " + dropDownMenuItem.Name + ";", m_StartOfObjectDeclaration++);

                        //Instantiate the new dropdown menu object
                        string dropDownMenuText = dropDownMenuItem.Name + " = new System.Windows.Forms.ToolStripMenuItem(" + '\u0022' + dropDownMenuItem.Text + '\u0022' + ", ";
                        
                        if(dropDownMenuItem.Image != null)
                        {
                            // Every dropdown instantiation passes a click handler, whether or not
                            // stubs are generated. When click events are off, each <name>_Click
                            // method has to exist already or the generated code will not compile.
                            dropDownMenuText += "(Image) Resources.GetObject(" + '\u0022' + dropDownMenuItem.ImageName + '\u0022' + "), new EventHandler(" + dropDownMenuItem.Name + "_Click), ";
                        }
                        else
                        {
                            dropDownMenuText += "null, new EventHandler(" + dropDownMenuItem.Name + "_Click), ";
                        }

                        //Write image transparent color lines to temporary collection to write at end of shortcut code
                        if(dropDownMenuItem.ImageTransparentColor != Color.Transparent)
                        {
                            // The color name is the text between '[' and ']' of Color.ToString().
                            // For example, "Color [Magenta]" gives System.Drawing.Color.Magenta. A
                            // color with no name prints as ARGB and is written as FromArgb.
                            if(dropDownMenuItem.ImageTransparentColor.ToString().IndexOf("=") != -1)
                            {
                                imageTransparentColorLines.Add(dropDownMenuItem.Name + ".ImageTransparentColor = System.Drawing.Color.FromArgb(" + dropDownMenuItem.ImageTransparentColor.A + ", " + dropDownMenuItem.ImageTransparentColor.R + ", " + dropDownMenuItem.ImageTransparentColor.G + ", " + dropDownMenuItem.ImageTransparentColor.B + ");");
                            }
                            else
                            {
                                imageTransparentColorLines.Add(dropDownMenuItem.Name + ".ImageTransparentColor = System.Drawing.Color." + dropDownMenuItem.ImageTransparentColor.ToString().Substring(dropDownMenuItem.ImageTransparentColor.ToString().IndexOf('[')+1, dropDownMenuItem.ImageTransparentColor.ToString().IndexOf(']') - dropDownMenuItem.ImageTransparentColor.ToString().IndexOf('[') - 1) + ";");
                            }
                            imageTransparentColorLines.Add("//");
                        }

                        if(dropDownMenuItem.Shortcut != 0)
                        {
                            dropDownMenuText += ConvertShortcut(dropDownMenuItem.Shortcut) + ");";
                        }
                        else
                        {
                            dropDownMenuText += "null);";
                        }

                        m_CEditBox.InsertLineAutoAdjust(dropDownMenuText, ++m_StartOfObjectInstantiation);
                        m_StartOfObjectInstantiation++;

                        //Declare the dropdown item's click event handler if we're toggling dropdown menu click events
                        if(handlerToggled)
                        {
                            // Each stub is inserted directly under the start marker, so later
                            // items appear above earlier ones. Every handler starts with a blank
                            // line. The 5 lines it adds move the instantiation point down only
                            // when the event region lies above it.
                            m_StartOfMenuEvents = m_CEditBox.FindLineNumber(MENU_EVENTS_START, false) + 1;
                               
                            m_CEditBox.InsertLineAutoAdjust("", m_StartOfMenuEvents++);
                            m_CEditBox.InsertLineAutoAdjust("private void " + dropDownMenuItem.Name + "_Click(object sender, EventArgs e)", m_StartOfMenuEvents++);
                            m_CEditBox.InsertLineAutoAdjust("{", m_StartOfMenuEvents++);
                            m_CEditBox.InsertLineAutoAdjust("\t//Add your code here", m_StartOfMenuEvents++);
                            m_CEditBox.InsertLineAutoAdjust("}", m_StartOfMenuEvents++);

                            if(restoredPlaceholders)
                            {
                                m_StartOfObjectInstantiation+= 5;
                            }
                            // Each handler adds 5 lines. The -2 counter update is a leftover,
                            // because the next item looks up the marker again.
                            m_StartOfMenuEvents-=2;
                            handlerAdded = true;
                        }
                    }
                }

                node = m_tvMenuBrowser.GetNextNode();
            }

            //Eliminates having an empty line at the beginning of the menu event handlers
            if(handlerAdded)
            {
                // Removes the blank line that every stub starts with, for the topmost stub only.
                // When the event region lies above instantiation, the instantiation point moves
                // back up by one line.
                m_StartOfMenuEvents = m_CEditBox.FindLineNumber(MENU_EVENTS_START, false) + 1;
                m_CEditBox.DeleteLines(m_StartOfMenuEvents,m_StartOfMenuEvents + 1);
                if(restoredPlaceholders) { m_StartOfObjectInstantiation--; }
            }

            //Process the rest of the menu properties
            m_tvMenuBrowser.ResetNodeCollation();
            m_tvMenuBrowser.GetNextNode(); //Skip the "Form1 Menu" node
            node = m_tvMenuBrowser.GetNextNode(); //Move to the next item after retrieving images

            m_StartOfMenuProperties = m_CEditBox.FindLineNumber(MENU_PROPERTIES_START, false) + 1;

            string mainMenuAddRange = "FormMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {";

            while(node != null)
            {
                //Process all the toplevel menu item code
                if(node.Parent.Parent == null)
                {
                    //Cast node object as a TopLevelMenuItemDesigner
                    TopLevelMenuItemDesigner toplevelMenu = (TopLevelMenuItemDesigner) node.Tag;

                    //Add toplevel menu item name to mainMenuAddRange string
                    mainMenuAddRange += toplevelMenu.Name + ", ";

                    //If the toplevel menu has subsequent dropdown menu items
                    if(node.Nodes.Count > 0)
                    {
                        string dropDownAddRange = toplevelMenu.Name + ".DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {";

                        node = m_tvMenuBrowser.GetNextNode();

                        while(node != null && node.Parent.Parent != null)
                        {
                            //If the node has an object
                            if(node.Tag != null)
                            {
                                DropDownMenuItemDesigner dropDownMenuItem = (DropDownMenuItemDesigner) node.Tag;

                                if(dropDownMenuItem.Image != null)
                                {
                                    try
                                    {
                                        // Images are stored under "$<item>MenuImage". The
                                        // instantiation above reads
                                        // Resources.GetObject(ImageName), so the two only match if
                                        // ImageName is exactly that string. A failure when adding
                                        // is silently ignored.
                                        m_ResourceWriter.AddResource("$" + dropDownMenuItem.Name + "MenuImage", dropDownMenuItem.Image);
                                    }
                                    catch
                                    {
                                    }
                                }
                                
                                dropDownAddRange += dropDownMenuItem.Name + ", ";
                            }
                            //Otherwise, there is a hr equivalent , -
                            else
                            {
                                // A dropdown node without a Tag stands for a separator. It gets an
                                // inline ToolStripSeparator, and no declaration is written for it.
                                dropDownAddRange += "new ToolStripSeparator(), ";
                            }
                            node = m_tvMenuBrowser.GetNextNode();
                        }

                        //Truncate the last few characters and close the Items.AddRange collection
                        dropDownAddRange = dropDownAddRange.TrimEnd(new char[] {',', ' '}) +"});";

                        m_CEditBox.InsertLineAutoAdjust(dropDownAddRange, m_StartOfMenuProperties++);
                        m_CEditBox.InsertLineAutoAdjust("//", m_StartOfMenuProperties++);
                    }
                    else
                    {
                        node = m_tvMenuBrowser.GetNextNode();
                    }
                }

                //If this is the last node (hence cannot loop to the next, then add color transparency
                //code followed by the main menu add range code
                if(node == null)
                {
                    //Use the temporary stringcollection to insert color transparency lines
                    if(imageTransparentColorLines.Count > 0)
					{
						foreach(string iTCL in imageTransparentColorLines)
						{
							m_CEditBox.InsertLineAutoAdjust(iTCL, m_StartOfMenuProperties++);
						}
					}

                    mainMenuAddRange = mainMenuAddRange.TrimEnd(new char[] {' ' , ','}) + "});";
                    m_CEditBox.InsertLineAutoAdjust(mainMenuAddRange, m_StartOfMenuProperties++);
                }
            }

            //Add the menu strip to the form
            m_CEditBox.InsertLineAutoAdjust("private System.Windows.Forms.MenuStrip FormMenuStrip;",m_StartOfObjectDeclaration++);
            m_CEditBox.InsertLineAutoAdjust("FormMenuStrip = new System.Windows.Forms.MenuStrip();", ++m_StartOfObjectInstantiation);

        }

		//This routine processes subcomponents defined as controls.
		private void ProcessFormControlsSubComponents()
		{
			foreach(object ToolItem in m_DesignerToolsSubComponentCollection)
			{
				//Process each component
				ProcessFormComponent(ToolItem);
			}
		}

        //This routine processes each component contained in the visual listview
		private void ProcessFormComponent(object ToolItem)
		{
			string Modifier;
			string ObjectName;

			//Get the modifier
			Modifier = TypeDescriptor.GetProperties(ToolItem).Find("Modifier", false).GetValue(ToolItem).ToString().ToLower();
			ObjectName = TypeDescriptor.GetProperties(ToolItem).Find("ToolName", false).GetValue(ToolItem).ToString();

			//Add the control declaration
			m_CEditBox.InsertLineAutoAdjust(Modifier + " " + ToolItem.ToString() + " " + ObjectName +";", m_StartOfObjectDeclaration++);
			
			//Add the control instantiation
			if(ToolItem.ToString() == "System.Windows.Forms.ListViewItem")
			{
				ListViewItem ListItem = (ListViewItem) ToolItem;

				if(ListItem.SubItems.Count > 0)
				{
					string ListViewString = ObjectName + " = new " + ToolItem.ToString() + "(new string[] {" + '\u0022' + ListItem.Text + '\u0022' + ", ";
					for(int i = 1; i < ListItem.SubItems.Count; i++)
						ListViewString += '\u0022' + ListItem.SubItems[i].Text + '\u0022' + ", ";

					ListViewString = ListViewString.TrimEnd(new char[] {',', ' '}) + "});";

					m_CEditBox.InsertLineAutoAdjust(ListViewString, ++m_StartOfObjectInstantiation);
				}
				else
				{
					m_CEditBox.InsertLineAutoAdjust(ObjectName + " = new " + ToolItem.ToString() + "();", ++m_StartOfObjectInstantiation);
				}
			}
			else
			{
				m_CEditBox.InsertLineAutoAdjust(ObjectName + " = new " + ToolItem.ToString() + "();", ++m_StartOfObjectInstantiation);
			}

			// Instantiation lines are spaced one line apart. Object properties move down by 2 to
			// account for the two lines just inserted above them, the declaration and the
			// instantiation.
			m_StartOfObjectInstantiation++;
			m_StartOfObjectProperties += 2;

			//Add property starting point
			m_CEditBox.InsertLineAutoAdjust("//", m_StartOfObjectProperties++);
			m_CEditBox.InsertLineAutoAdjust("//" + ObjectName, m_StartOfObjectProperties++);
			m_CEditBox.InsertLineAutoAdjust("//", m_StartOfObjectProperties++);

			//Add all of the component's properties.
			ProcessObjectProperties(ToolItem, ref m_StartOfObjectProperties);

			//Add any other item due to the Add methods found in the form connected component
			if(ToolItem.ToString() == "System.Windows.Forms.TabPage")
			{
				DesignerTabPage ToolTab = (DesignerTabPage) ToolItem;

				// The tab page's last control is left out of its AddRange, matching the Count - 1
				// limit in ProcessTabControlTabs. A page with a single control gets no AddRange.
				if(ToolTab.Controls.Count - 1 > 0)
				{
					string code = ObjectName + ".Controls.AddRange(new Control[] {";
					for(int i = 0; i < (ToolTab.Controls.Count - 1); i++)
					{
						Control MyControl = ToolTab.Controls[i];
						code += MyControl.Name + ", ";
					}
					//Remove the trailing comas
					code = code.Remove(code.Length - 2, 2) +  "});";
                    m_CEditBox.InsertLineAutoAdjust(code, m_StartOfObjectProperties++);
				}
			}
		}

		//This routine processes each control contained on the form.  This is similar to the signature
		//code.  So the code can remain separate for future flexibility.
		private void ProcessControl(Control ToolControl)
		{
			string Modifier;

			//Force the cursor to reset itself by calling the SetCursor, which we made internal
			try
			{
				ToolControl.GetType().InvokeMember("SetCursor", BindingFlags.InvokeMethod, null, ToolControl, null);
			}
			catch
			{
			}

			//Get the modifier
			Modifier = TypeDescriptor.GetProperties(ToolControl).Find("Modifier", false).GetValue(ToolControl).ToString().ToLower();

			//Add the control declaration
			m_CEditBox.InsertLineAutoAdjust(Modifier + " " +ToolControl.ToString() + " " +ToolControl.Name + ";", m_StartOfObjectDeclaration++);
			
			//Add the control instantiation
			m_CEditBox.InsertLineAutoAdjust(ToolControl.Name + " = new " + ToolControl.ToString() + "();", ++m_StartOfObjectInstantiation);
			m_StartOfObjectInstantiation++;
			m_StartOfObjectProperties += 2;

			//Add property starting point
			m_CEditBox.InsertLineAutoAdjust("//", m_StartOfObjectProperties++);
			m_CEditBox.InsertLineAutoAdjust("//" + ToolControl.Name, m_StartOfObjectProperties++);
			m_CEditBox.InsertLineAutoAdjust("//", m_StartOfObjectProperties++);

			//The following is a check to see if this is a ToolBar with assigned buttons.  If so then we'll
			//add an imagelist relation.
			if(ToolControl.ToString() == "System.Windows.Forms.ToolBar" && m_CComponentListView.Items.Count > 0)
			{
				ToolBar MyToolBar = (ToolBar) ToolControl;

				foreach(ToolBarButton MyToolButton in MyToolBar.Buttons)
				{
					//If a single image exists then we're going to assume the developer wants to link the images
					//to the imagelist specified on the form.
					if(MyToolButton.ImageIndex != -1)
					{
						m_CEditBox.InsertLineAutoAdjust(ToolControl.Name + ".ImageList = FormImageList;", m_StartOfObjectProperties++);
						break;
					}
				}
			}

			//The following is a check to see if this is a TabControl with assigned TabPages.  If so then we'll
			//add an imagelist relation.
			if(ToolControl.ToString() == "System.Windows.Forms.TabControl" && m_CComponentListView.Items.Count > 0)
			{
				// The designer tab control keeps the real TabControl as its first child, so
				// Controls[0] is where its pages are read from.
				System.Windows.Forms.TabControl MyTabControl = (System.Windows.Forms.TabControl) ToolControl.Controls[0];

				foreach(System.Windows.Forms.TabPage MyTabPage in MyTabControl.TabPages)
				{
					//If a single image exists then we're going to assume the developer wants to link the images
					//to the imagelist specified on the form.
					if(MyTabPage.ImageIndex != -1)
					{
						m_CEditBox.InsertLineAutoAdjust(ToolControl.Name + ".ImageList = FormImageList;", m_StartOfObjectProperties++);
						break;
					}
				}
			}

			//The following is a check to see if this is a ListView with assigned ListViewItems.  If so then we'll
			//add an imagelist relation.
			if(ToolControl.ToString() == "System.Windows.Forms.ListView" && m_CComponentListView.Items.Count > 0)
			{
				ListView MyListView = (ListView) ToolControl;

				foreach(ListViewItem MyListItem in MyListView.Items)
				{
					//If a single image exists then we're going to assume the developer wants to link the images
					//to the imagelist specified on the form.
					if(MyListItem.ImageIndex != -1)
					{
						m_CEditBox.InsertLineAutoAdjust(ToolControl.Name + ".LargeImageList = FormImageList;", m_StartOfObjectProperties++);
						m_CEditBox.InsertLineAutoAdjust(ToolControl.Name + ".SmallImageList = FormImageList;", m_StartOfObjectProperties++);
						m_CEditBox.InsertLineAutoAdjust(ToolControl.Name + ".StateImageList = FormImageList;", m_StartOfObjectProperties++);
						break;
					}
				}
			}

			//Add all of the component's properties.
			ProcessObjectProperties(ToolControl, ref m_StartOfObjectProperties);
		}

		//This routine processes objects that have not been added to the form (most likely related to other
		//assigned components).
		private void ProcessObjectProperties(object Obj, ref int LineNumber)
		{
			bool ImageFromImageList = false;

			//Create an instance of this object to check property values against
			object DefaultObject = Activator.CreateInstance(Obj.GetType());

			PropertyDescriptor MyImageProperty = TypeDescriptor.GetProperties(Obj).Find("ImageIndex", false);
			// A set ImageIndex means the image comes from the form's image list. ProcessTypes then
			// writes an ImageList assignment instead of storing the bitmap as a resource.
			if(MyImageProperty != null && (int) MyImageProperty.GetValue(Obj) != -1)
			{
				ImageFromImageList = true;
			}

			PropertyDescriptor MyNameProperty= TypeDescriptor.GetProperties(DefaultObject).Find("Name", false);
			if(MyNameProperty != null)
				MyNameProperty.SetValue(DefaultObject, "");

			MyNameProperty= TypeDescriptor.GetProperties(DefaultObject).Find("Text", false);
			if(MyNameProperty != null)
				MyNameProperty.SetValue(DefaultObject, "");

			PropertyDescriptorCollection MyObjectProperties = TypeDescriptor.GetProperties(Obj);
			PropertyDescriptorCollection MyDefaultObjectProperties = TypeDescriptor.GetProperties(DefaultObject);

			for(int i = 0; i < MyObjectProperties.Count; i++)
			{
				PropertyDescriptor CurrentObjectProperty = MyObjectProperties[i];
				MyNameProperty = MyDefaultObjectProperties[i];

				if(CurrentObjectProperty.IsBrowsable)
				{
					object CurrentObjectValue = CurrentObjectProperty.GetValue(Obj);
					if(CurrentObjectValue != null)
					{
						Type ObjectType = CurrentObjectProperty.PropertyType;

						//Add the property contents if the value is different than the default
						if(!(CurrentObjectValue.Equals(MyNameProperty.GetValue(DefaultObject))) || ObjectType.Name == "ImageCollection")
						{
							string PrefixString = "";
							if(Obj == m_FDesignerForm)
							{
								PrefixString = "this.";
							}
							else
							{
								PrefixString = TypeDescriptor.GetProperties(Obj).Find("ToolName", false).GetValue(Obj).ToString() + ".";
							}
							
							ProcessTypes(Obj, ObjectType, CurrentObjectValue, CurrentObjectProperty, ref LineNumber, PrefixString, ImageFromImageList);

						}
					}
				}
                //This code is for objects like listview columns which should always be added.
				else if(CurrentObjectProperty.Name == "Images")
				{
					object CurrentObjectValue = CurrentObjectProperty.GetValue(Obj);
					if(CurrentObjectValue != null)
					{
						Type ObjectType = CurrentObjectProperty.PropertyType;

						//Add the property contents if the value is different than the default
						if(!(CurrentObjectValue.Equals(MyNameProperty.GetValue(DefaultObject))) || ObjectType.Name == "ImageCollection")
						{
							string PrefixString = "";
							if(Obj == m_FDesignerForm)
							{
								PrefixString = "this.";
							}
							else
							{
								PrefixString = TypeDescriptor.GetProperties(Obj).Find("ToolName", false).GetValue(Obj).ToString() + ".";
							}

							ProcessTypes(Obj, ObjectType, CurrentObjectValue, CurrentObjectProperty, ref LineNumber, PrefixString, ImageFromImageList);
						}
					}
				}
                else if(CurrentObjectProperty.Name == "Location" )
                {
                    object CurrentObjectValue = CurrentObjectProperty.GetValue(Obj);
                    if (!(CurrentObjectValue.Equals(MyNameProperty.GetValue(DefaultObject))))
                    {
                        string PrefixString = "";
                        if (Obj == m_FDesignerForm)
                        {
                            PrefixString = "this.";
                        }
                        else
                        {
                            PrefixString = TypeDescriptor.GetProperties(Obj).Find("ToolName", false).GetValue(Obj).ToString() + ".";
                        }
                        ProcessTypes(Obj, CurrentObjectProperty.PropertyType, CurrentObjectValue, CurrentObjectProperty, ref LineNumber, PrefixString, ImageFromImageList);
                    }
                }
                else if(CurrentObjectProperty.Name == "Size" )
                {
                    object CurrentObjectValue = CurrentObjectProperty.GetValue(Obj);
                    string PrefixString = "";
                    if (Obj == m_FDesignerForm)
                    {
                        PrefixString = "this.";
                    }
                    else
                    {
                        PrefixString = TypeDescriptor.GetProperties(Obj).Find("ToolName", false).GetValue(Obj).ToString() + ".";
                    }
                    ProcessTypes(Obj, CurrentObjectProperty.PropertyType, CurrentObjectValue, CurrentObjectProperty, ref LineNumber, PrefixString, ImageFromImageList);
                }
			}
		}

		//This routine processes the specific property's value.
		private void ProcessTypes(object Obj, Type ObjectType, object ObjectValue, PropertyDescriptor ObjectProperty, ref int LineNumber, string Prefix, bool ImageFromImageList)
		{
			PropertyDescriptor ObjNameProp;
			Size MySize;
			Point MyPoint;
			Control MyControl;
			string CursorValue;
			Color MyColor;
			int Position;
			string ColorText;
			string ColorName;
			Font MyFont;
			ImageList.ImageCollection MyImageCollection;

			if(ObjectType.Name == "Boolean")
			{
				if(ObjectProperty.Name == "Visible")
				{
					//Deal with the fact that you can make something invisible in vb.net
					if(!((bool) ObjectValue))
					{
						m_CEditBox.InsertLineAutoAdjust(Prefix + ObjectProperty.Name + " = " + ObjectValue.ToString().ToLower() + ";",LineNumber++);
					}
				}
				else
				{
					m_CEditBox.InsertLineAutoAdjust(Prefix + ObjectProperty.Name + " = " + ObjectValue.ToString().ToLower() + ";",LineNumber++);
				}
			}

			else if(ObjectType.Name == "Decimal")
			{
				m_CEditBox.InsertLineAutoAdjust(Prefix + ObjectProperty.Name + " = " + ObjectValue.ToString() + ";",LineNumber++);
			}
			else if(ObjectType.Name == "Double" || ObjectType.Name == "Single")
			{
				// Double values also get the F suffix, so the literal compiles for float
				// properties.
				m_CEditBox.InsertLineAutoAdjust(Prefix + ObjectProperty.Name + " = " + ObjectValue.ToString() + "F;",LineNumber++);
			}

			else if(ObjectType.Name == "Int32")
			{
				m_CEditBox.InsertLineAutoAdjust(Prefix + ObjectProperty.Name + " = " + ObjectValue.ToString() + ";",LineNumber++);
			}

			else if(ObjectType.Name == "String")
			{
				if(ObjectProperty.Name == "FormName" || ObjectProperty.Name == "ToolName")
				{
					ObjNameProp = TypeDescriptor.GetProperties(Obj).Find("Name", false);
					if(ObjNameProp != null)
						m_CEditBox.InsertLineAutoAdjust(Prefix + "Name = " + '\u0022' + ObjectValue.ToString() + '\u0022' + ";",LineNumber++);
				}
				else if(ObjectProperty.Name != "Namespace")
				{
					m_CEditBox.InsertLineAutoAdjust(Prefix + ObjectProperty.Name + " = " + '\u0022' +  ObjectValue.ToString() + '\u0022' + ";",LineNumber++);
				}
			}

			else if(ObjectType.IsEnum && ObjectProperty.Name != "Modifier")
			{
				//Checks to see if anchor is a property.  If so then we need to bitwise combine it.
				if(ObjectProperty.Name == "Anchor")
				{
					// Anchor is a flags value: "Top, Left" becomes (AnchorStyles.Top |
					// AnchorStyles.Left) in the emitted code.
					m_CEditBox.InsertLineAutoAdjust(Prefix + ObjectProperty.Name + " = " + CalcBitwiseString(ObjectType, ObjectValue) + ";",LineNumber++);
				}
				else
				{
					m_CEditBox.InsertLineAutoAdjust(Prefix + ObjectProperty.Name + " = " + ObjectType.ToString() + "." + ObjectValue.ToString() + ";",LineNumber++);
				}
			}

			else if(ObjectType.Name == "Size" && Obj.ToString() != "System.Windows.Forms.Splitter")
			{
				MySize = (Size) ObjectValue;
                m_CEditBox.InsertLineAutoAdjust(Prefix + ObjectProperty.Name + " = new " + ObjectType.ToString() + "(" +  MySize.Width + ", " + MySize.Height + ");",LineNumber++);
            }

			else if(ObjectType.Name == "Point")
			{
				MyPoint = (Point) ObjectValue;

				//There seems to be an issue with absolute locations that cannot be fixed by
				//simply adding them here under object properties.
				if(ObjectProperty.Name == "Location")
				{
					MyControl = (Control) Obj;
					// A docked control's position comes from its Dock setting, so Location is
					// written only for undocked controls.
					if(MyControl.Dock == DockStyle.None)
					{
                        m_CEditBox.InsertLineAutoAdjust(Prefix + ObjectProperty.Name + " = new " + ObjectType.ToString() + "(" +  MyPoint.X + ", " + MyPoint.Y + ");",LineNumber++);
					}
				}
				else
				{
                    m_CEditBox.InsertLineAutoAdjust(Prefix + ObjectProperty.Name + " = new " + ObjectType.ToString() + "(" +  MyPoint.X + ", " + MyPoint.Y + ");",LineNumber++);
				}
			}

			else if(ObjectType.Name == "Image" || ObjectType.Name == "Icon")
			{
				if(ObjectType.Name == "Icon" || (ObjectType.Name == "Image" && ImageFromImageList == false))
				{
					if(!m_ResourceManagerLineWritten)
					{
						//Create the resource manager code
						m_CEditBox.InsertLineAutoAdjust("System.Resources.ResourceManager Resources = new System.Resources.ResourceManager(" + '\u0022' + Path.GetFileNameWithoutExtension(m_ResourceFileNode.Text) + '\u0022' + ", System.Reflection.Assembly.GetExecutingAssembly());", m_StartOfObjectInstantiation++);
						m_StartOfObjectProperties++;
						m_ResourceManagerLineWritten = true;
					}

					try
					{
						m_ResourceWriter.AddResource("$" + Prefix + ObjectProperty.Name, ObjectValue);
					}
					catch
					{
						MessageBox.Show("Cannot add resource to resource file.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}

					m_CEditBox.InsertLineAutoAdjust(Prefix + ObjectProperty.Name + " = ((" + ObjectType.ToString() + ")(Resources.GetObject(" + '\u0022' + "$" + Prefix + ObjectProperty.Name + '\u0022' + ")));",LineNumber++);
				}
				else
				{
					if(ImageFromImageList)
					{
						m_CEditBox.InsertLineAutoAdjust(Prefix + "ImageList = FormImageList;",LineNumber++);
					}
				}
			}

			else if(ObjectType.Name == "Cursor")
			{
				CursorValue =  GetCursorInfo((Cursor) ObjectValue);
				m_CEditBox.InsertLineAutoAdjust(Prefix + ObjectProperty.Name + " = " + ObjectType.ToString() + "s." + CursorValue+ ";",LineNumber++);
			}

			else if(ObjectType.Name == "Color")
			{
				MyColor = (Color) ObjectValue;
				// Color.ToString() holds "=" only for ARGB colors, for example "Color [A=255,
				// R=10, ...]". Those are emitted as FromArgb. Named colors, for example "Color
				// [Control]", become SystemColors.Control when they are system colors and
				// Color.<Name> otherwise.
				Position = ObjectValue.ToString().IndexOf("=");

				//Get either Alpha Red Green Blue or Name value
				if(Position == -1)
				{
					ColorText = ObjectValue.ToString();
					ColorName = ColorText.Substring(ColorText.IndexOf("[") + 1, ColorText.IndexOf("]") - (ColorText.IndexOf("[") + 1));
					if(MyColor.IsSystemColor)
					{
						m_CEditBox.InsertLineAutoAdjust(Prefix + ObjectProperty.Name + " = System.Drawing.SystemColors." + ColorName + ";",LineNumber++);
					}
					else
					{
						m_CEditBox.InsertLineAutoAdjust(Prefix + ObjectProperty.Name + " = " + ObjectType.ToString() + "." + ColorName + ";",LineNumber++);
					}
				}
				else
				{
                    m_CEditBox.InsertLineAutoAdjust(Prefix + ObjectProperty.Name + " = " +  ObjectType.ToString() + ".FromArgb(((System.Byte)(" + MyColor.A + ")), ((System.Byte)(" + MyColor.R + ")), ((System.Byte)(" + MyColor.G + ")), ((System.Byte)(" + MyColor.B + ")));",LineNumber++);
				}
			}
	
			else if(ObjectType.Name == "Font")
			{
				MyFont = (Font) ObjectValue;
                m_CEditBox.InsertLineAutoAdjust(Prefix + ObjectProperty.Name + " = new " + ObjectType.ToString() + "(" +  '\u0022' + MyFont.Name + '\u0022' + ", " + MyFont.Size.ToString(System.Globalization.CultureInfo.InvariantCulture) + "F" + ", (System.Drawing.FontStyle) " + CalcBitwiseString(MyFont.Style.GetType(), MyFont.Style) + ", " + MyFont.Unit.GetType() + "." + MyFont.Unit +", (System.Byte)(" + MyFont.GdiCharSet + "), " + MyFont.GdiVerticalFont.ToString().ToLower() + ");",LineNumber++);
			}
			else if(ObjectType.Name == "ImageCollection")
			{
				MyImageCollection = (ImageList.ImageCollection) ObjectValue;

				//Create the resource manager code
				if(!m_ResourceManagerLineWritten && MyImageCollection.Count > 0)
				{
					m_CEditBox.InsertLineAutoAdjust("System.Resources.ResourceManager Resources = new System.Resources.ResourceManager(" + '\u0022' + Path.GetFileNameWithoutExtension(m_ResourceFileNode.Text) + '\u0022' + ", System.Reflection.Assembly.GetExecutingAssembly());", m_StartOfObjectInstantiation++);
					m_StartOfObjectProperties++;
					m_ResourceManagerLineWritten = true;
				}

				// Images are added in reverse at a fixed line that is never advanced. Each insert
				// pushes the previous one down, so the final lines read Image1, Image2, and so on,
				// in order.
				for(int i = MyImageCollection.Count - 1; i >= 0; i--)
				{
					m_ResourceWriter.AddResource("$" + Prefix + "Image" + (i + 1), MyImageCollection[i]);
					m_CEditBox.InsertLineAutoAdjust(Prefix + "Images.Add((Image) Resources.GetObject(" + '\u0022' + "$" + Prefix + "Image" + (i + 1) + '\u0022' + "));", m_StartOfObjectProperties);
				}
			}
			else if(ObjectType.Name == "Object")
			{
				m_CEditBox.InsertLineAutoAdjust(Prefix + ObjectProperty.Name + " = " + '\u0022' + ObjectValue.ToString() + '\u0022' + ";",LineNumber++);
			}
			else if(ObjectType.Name == "Char")
			{
				m_CEditBox.InsertLineAutoAdjust(Prefix + ObjectProperty.Name + " = " + '\u0027' + ObjectValue.ToString() + '\u0027' + ";",LineNumber++);
			}
			else if(ObjectProperty.Name == "Items" || ObjectProperty.Name == "Panels" || ObjectProperty.Name == "Buttons" || ObjectProperty.Name == "Columns" || ObjectProperty.Name == "TableStyles" || ObjectProperty.Name == "TabPages")
			{
				CreateAddRangeCollections(Prefix, ObjectProperty.Name, ObjectValue, ref m_StartOfObjectProperties);
			}

		}

		//This routine creates the add range code for the controls found on the form
		private void CreateAddRangeControls(string Name, Type ObjectType, Control.ControlCollection Controls, ref int LineNumber)
		{
			if(Controls.Count > 0)
			{
				//Create the add range string
				string AddRange = Name + ".Controls.AddRange(new " + ObjectType + "[] {";
				
				//Add the remaining controls to the add range
				foreach(Control MyControl in Controls)
				{
					AddRange =  AddRange + MyControl.Name + ", ";
				}

				//Remove the control that is used as the form menu
				foreach(ListViewItem lvItem in m_CComponentListView.Items)
				{
					if(lvItem.SubItems[1].Text == "MenuStrip")
					{
						m_FDesignerForm.Controls.Remove((Control) lvItem.Tag);
						break;
					}
				}

				//Remove the trailing comas
				AddRange = AddRange.Remove(AddRange.Length - 2, 2) + "});";
                m_CEditBox.InsertLineAutoAdjust(AddRange, LineNumber++);
			}
		}

		//This routine creates the add range routine for the control sub components found on the form, and components connected to the form.
		private void CreateAddRangeCollections(string Prefix, string PropertyName, object Obj, ref int LineNumber)
		{
			Type CollectionType = Obj.GetType();
			int CollectionCount = (int) CollectionType.InvokeMember("Count", BindingFlags.GetProperty, null, Obj, null);

			if(CollectionCount > 0)
			{
				IEnumerator MyEnumerator = (IEnumerator) CollectionType.InvokeMember("GetEnumerator", BindingFlags.InvokeMethod, null, Obj, null);
				string AddRange = Prefix + PropertyName + ".AddRange(new ";

				MyEnumerator.MoveNext();

				//Support the get enumeartion for strings
				if(CollectionType.Name.StartsWith("Object") || CollectionType.Name.StartsWith("Domain"))
				{
					AddRange = AddRange + " Object[] {";

					for(int i = 0; i < CollectionCount; i++)
					{
						AddRange = AddRange + '\u0022' + MyEnumerator.Current.ToString() + '\u0022' + ", ";
						MyEnumerator.MoveNext();
					}
					AddRange = AddRange.TrimEnd(new char[] {',', ' '}) + "});";

				}
				else
				{
					AddRange = AddRange + MyEnumerator.Current.ToString() + "[] {";

					for(int i = 0; i < CollectionCount; i++)
					{
						AddRange = AddRange + (MyEnumerator.Current.GetType().InvokeMember("ToolName", BindingFlags.GetProperty, null, MyEnumerator.Current, null)).ToString() + ", ";
						m_DesignerToolsSubComponentCollection.Add(MyEnumerator.Current);
						MyEnumerator.MoveNext();
					}
					AddRange = AddRange.TrimEnd(new char[] {',', ' '}) + "});";
				}

				m_CEditBox.InsertLineAutoAdjust(AddRange, LineNumber++);
			}
		}

		/// <summary>
		/// Maps a Cursor instance to the name of the matching Cursors property for the generated
		/// code. Any cursor that is not one of the standard cursors becomes "Default".
		/// </summary>
		private string GetCursorInfo(Cursor MyCursor)
		{
			if(MyCursor.Equals(Cursors.AppStarting))
				return "AppStarting";
			else if(MyCursor.Equals(Cursors.Arrow))
				return "Arrow";
			else if(MyCursor.Equals(Cursors.Cross))
				return "Cross";
			else if(MyCursor.Equals(Cursors.Default))
				return "Default";
			else if(MyCursor.Equals(Cursors.Hand))
				return "Hand";
			else if(MyCursor.Equals(Cursors.Help))
				return "Help";
			else if(MyCursor.Equals(Cursors.HSplit))
				return "HSplit";
			else if(MyCursor.Equals(Cursors.IBeam))
				return "IBeam";
			else if(MyCursor.Equals(Cursors.No))
				return "No";
			else if(MyCursor.Equals(Cursors.NoMove2D))
				return "NoMove2D";
			else if(MyCursor.Equals(Cursors.NoMoveHoriz))
				return "NoMoveHoriz";
			else if(MyCursor.Equals(Cursors.NoMoveVert))
				return "NoMoveVert";
			else if(MyCursor.Equals(Cursors.PanEast))
				return "PanEast";
			else if(MyCursor.Equals(Cursors.PanNE))
				return "PanNE";
			else if(MyCursor.Equals(Cursors.PanNorth))
				return "PanNorth";
			else if(MyCursor.Equals(Cursors.PanNW))
				return "PanNW";
			else if(MyCursor.Equals(Cursors.PanSE))
				return "PanSE";
			else if(MyCursor.Equals(Cursors.PanSouth))
				return "PanSouth";
			else if(MyCursor.Equals(Cursors.PanSW))
				return "PanSW";
			else if(MyCursor.Equals(Cursors.PanWest))
				return "PanWest";
			else if(MyCursor.Equals(Cursors.SizeAll))
				return "SizeAll";
			else if(MyCursor.Equals(Cursors.SizeNESW))
				return "SizeNESW";
			else if(MyCursor.Equals(Cursors.SizeNS))
				return "SizeNS";
			else if(MyCursor.Equals(Cursors.SizeNWSE))
				return "SizeNWSE";
			else if(MyCursor.Equals(Cursors.SizeWE))
				return "SizeWE";
			else if(MyCursor.Equals(Cursors.UpArrow))
				return "UpArrow";
			else if(MyCursor.Equals(Cursors.VSplit))
				return "VSplit";
			else if(MyCursor.Equals(Cursors.WaitCursor))
				return "WaitCursor";
			else
				return "Default";			//Return the default cursor if no cursor matches
		}
        
        //PUBLIC METHODS
        //--------------------------------
		public void InitializeCode(EditBox CEditBox, bool CreateVoidMain)
		{
		    //To insert text in the middle of existing text we need to use insert lines, which separates
            //text by line.
            if(CreateVoidMain)
			{
				// The template with a Main method. Its marker lines must match the constants above
				// character for character, because ResetCode and ProcessMenuStrip find regions by
				// text. The spelling "OBJ_INSTANTATION" is part of that contract. "MyForm" and
				// "MyNamespace" are what ProcessFormName and ProcessFormNamespace first replace,
				// so they must match the initial m_FormName and m_FormNamespace values given by
				// the caller.
				string[] Lines = 
							{
								FORM_IDENTIFICATION_CODE,
								"",
								"namespace MyNamespace",
								"{",
								"\tusing System;",
								"\tusing System.ComponentModel;",
								"\tusing System.Drawing;",
								"\tusing System.Windows.Forms;",
								"",
								"\tpublic class MyForm : System.Windows.Forms.Form",
								"\t{",
								"\t\t//<OBJ_DECLARATION",
								"\t\t//>OBJ_DECLARATION",
								"",
								"\t\tprivate System.ComponentModel.Container components = null;\t//Required designer variable",
								"",
								"\t\tpublic MyForm()",
								"\t\t{",
								"\t\t\t//Required for Visual Forms support",
								"",
								"\t\t\tthis.InitializeComponent();",
								"",
								"\t\t\t//TODO: Add any constructor code after InitializeComponent call",
								"\t\t}",
								"",
								"\t\t//Clean up any resources being used",
								"",
								"\t\tprotected override void Dispose(bool disposing)",
								"\t\t{",
								"\t\t\tif(disposing && (components != null))",
								"\t\t\t{",
								"\t\t\t\tcomponents.Dispose();",
								"\t\t\t}",
								"\t\t\tbase.Dispose(disposing);",
								"\t\t}",
								"",
								"\t\t//Required for Visual Forms support - do not modify",
								"",
								"\t\tprivate void InitializeComponent()",
								"\t\t{",
								"\t\t\t//<OBJ_INSTANTATION",
								"\t\t\t//>OBJ_INSTANTATION",
								"",
								"\t\t\tthis.SuspendLayout();",
								"",
								"\t\t\t//<OBJ_PROPERTIES",
								"\t\t\t//>OBJ_PROPERTIES",
								"",
								"\t\t\t//<FORM_PROPERTIES",
								"\t\t\tthis.Name = " + '\u0022' + "MyForm" + '\u0022' + ";",
								"\t\t\tthis.Text = " + '\u0022' + "MyForm" + '\u0022' + ";",
								"\t\t\t//>FORM_PROPERTIES",
								"",
								"\t\t\t//<MENU_PROPERTIES_START",
								"\t\t\t//>MENU_PROPERTIES_END",
								"",
								"\t\t\tthis.ResumeLayout(false);",
								"\t\t}",
								"",
								"\t\t//<MENU_EVENTS_START",
								"\t\t//>MENU_EVENTS_END",
								"",
								"\t\t[STAThread]",
								"\t\tpublic static void Main()",
								"\t\t{",
								"//\t\tApplication.EnableVisualStyles();\t\t//Uncomment this line to enable Windows XP visual styles",
								"\t\t\tApplication.Run(new MyForm());",
								"\t\t}",
								"\t}",
								"}"
							};

				//Insert code right after the first line
				CEditBox.InsertTextAutoAdjust(Lines,1);
			}
			else
			{
				// Same template without Main and Application.Run. ProcessFormName's third
				// replacement then finds nothing to change, which is harmless.
				string[] Lines = 
							{
								FORM_IDENTIFICATION_CODE,
								"",
								"namespace MyNamespace",
								"{",
								"\tusing System;",
								"\tusing System.ComponentModel;",
								"\tusing System.Drawing;",
								"\tusing System.Windows.Forms;",
								"",
								"\tpublic class MyForm : System.Windows.Forms.Form",
								"\t{",
								"\t\t//<OBJ_DECLARATION",
								"\t\t//>OBJ_DECLARATION",
								"",
								"\t\tprivate System.ComponentModel.Container components = null;\t//Required designer variable",
								"",
								"\t\tpublic MyForm()",
								"\t\t{",
								"\t\t\t//Required for Visual Forms support",
								"",
								"\t\t\tthis.InitializeComponent();",
								"",
								"\t\t\t//TODO: Add any constructor code after InitializeComponent call",
								"\t\t}",
								"",
								"\t\t//Clean up any resources being used",
								"",
								"\t\tprotected override void Dispose(bool disposing)",
								"\t\t{",
								"\t\t\tif(disposing && (components != null))",
								"\t\t\t{",
								"\t\t\t\tcomponents.Dispose();",
								"\t\t\t}",
								"\t\t\tbase.Dispose(disposing);",
								"\t\t}",
								"",
								"\t\t//Required for Visual Forms support - do not modify",
								"",
								"\t\tprivate void InitializeComponent()",
								"\t\t{",
								"\t\t\t//<OBJ_INSTANTATION",
								"\t\t\t//>OBJ_INSTANTATION",
								"",
								"\t\t\tthis.SuspendLayout();",
								"",
								"\t\t\t//<OBJ_PROPERTIES",
								"\t\t\t//>OBJ_PROPERTIES",
								"",
								"\t\t\t//<FORM_PROPERTIES",
								"\t\t\tthis.Name = " + '\u0022' + "MyForm" + '\u0022' + ";",
								"\t\t\tthis.Text = " + '\u0022' + "MyForm" + '\u0022' + ";",
								"\t\t\t//>FORM_PROPERTIES",
								"",
								"\t\t\t//<MENU_PROPERTIES_START",
								"\t\t\t//>MENU_PROPERTIES_END",
								"",
								"\t\t\tthis.ResumeLayout(false);",
								"\t\t}",
								"",
								"\t\t//<MENU_EVENTS_START",
								"\t\t//>MENU_EVENTS_END",
								"\t}",
								"}"
							};

				//Insert code right after the first line
				CEditBox.InsertTextAutoAdjust(Lines,1);
			}
		}

		/// <summary>
		/// Regenerates all designer code for the form in one pass. It attaches or creates the
		/// resource file, clears the marked regions, rewrites them from the designer state, then
		/// writes and closes the resource file. Every image written during generation goes through
		/// m_ResourceWriter, so it has to be open before ProcessForm runs.
		/// </summary>
		public void CreateCode(FormDesignerForm FMyForm, EditBox CEditBox, TreeNode ResourceFileNode, ListView CComponentListView, BaseTreeView CProjectTreeView, string ProjectDir, string FileName)
		{
			//Create the Form relationships
			m_FDesignerForm = FMyForm;
			m_CComponentListView = CComponentListView;
			m_CEditBox = CEditBox;

			//Determine if a resource file has been created and attached to this form
			if(ResourceFileNode == null)
			{
				TreeNode MyNode = null;
				FileIO MyFileIO = null;

				try
				{
					//Create the resource file
					MyNode = new TreeNode(Path.GetFileName(FileName));
					MyNode.Tag = ProjectDir + "\\" + MyNode.Text;
					MyNode.ImageIndex = 6;
					MyNode.SelectedImageIndex = 6;

					// Creating and then closing the FileIO in the finally block leaves an empty
					// file on disk, so the project node points at an existing file.
					MyFileIO = new FileIO((string) MyNode.Tag, Access.CreateBinaryWrite);

					//Now attach it to the new node
					CProjectTreeView.Nodes[0].Nodes[1].Nodes.Add(MyNode);
					m_ResourceFileNode = MyNode;
				}
				catch
				{
					// If the TreeNode constructor itself threw, MyNode is still null and this line
					// fails too. m_ResourceFileNode is not set here, so the method stops before
					// the ResourceWriter construction below.
					MessageBox.Show("Could not create resource file: " + MyNode.Tag, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				finally
				{
					if(MyFileIO != null)
						MyFileIO.CloseAll();
				}
			}
			else
			{
				m_ResourceFileNode = ResourceFileNode;
			}

			//Create our writer for our resource file
			m_ResourceWriter = new ResourceWriter((string) m_ResourceFileNode.Tag);
		
			// Order matters here: ResetCode clears every marked region and recomputes its start
			// and end lines before ProcessForm inserts anything. Each insert point is a line
			// number in the editor, so generating before the reset would write into stale
			// positions.
			ResetCode();
			ProcessForm();

			//Save our resource file
			m_ResourceWriter.Generate();
			m_ResourceWriter.Close();
		}
	}
}
