/*
 * Rebuilds a visual designer form from generated form source held in an edit box, by locating
 * marker comments that bracket each section and parsing the lines between them. FromCode drives
 * the pass in a fixed order: namespace and form name, then the form's own property block, then
 * each declared object and its property block. Assignment lines are turned into property values
 * through TypeDescriptor, but references to other objects and AddRange member lists are only
 * recorded, and ProcessFormObjects resolves them afterwards once every object exists. Menu strips
 * take a separate route through ProcessMenuStrip and the menu edit dialog. Line cursor fields and
 * m_FormObjects are state shared by these steps, and the ToolBox, ComponentListView and
 * MenuStripEditDialog setters must be called before FromCode, because parsing uses those objects
 * without null checks.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.IO;


namespace TeldaLix.Managers
{
	internal class FormDesignerManager
	{	
		/// <summary>
		/// Marker texts that bracket sections of the form source; lines are matched against them as
		/// plain text, so each value must match the marker in the source character for character.
		/// </summary>
		private const string FORM_PROPERTIES_START="//<FORM_PROPERTIES";
		private const string FORM_PROPERTIES_END="//>FORM_PROPERTIES";
		private const string FORM_NAME="this.Name";
		private const string FORM_NAMESPACE="namespace";
		private const string OBJ_INSTANTIATION_START="//<OBJ_INSTANTATION";
		private const string OBJ_INSTANTIATION_END="//>OBJ_INSTANTATION";
		private const string OBJ_DECLARATION_START="//<OBJ_DECLARATION";
		private const string OBJ_DECLARATION_END="//>OBJ_DECLARATION";
		private const string OBJ_PROPERTIES_START="//<OBJ_PROPERTIES";
		private const string OBJ_PROPERTIES_END="//>OBJ_PROPERTIES";
		private const string MENU_PROPERTIES_START="//<MENU_PROPERTIES_START";
		private const string MENU_PROPERTIES_END="//>MENU_PROPERTIES_END";
		private const string MENU_EVENTS_START="//<MENU_EVENTS_START";
		private const string MENU_EVENTS_END="//>MENU_EVENTS_END";
		/// <summary>
		/// Margin added on each side when the form's own Size is applied to its parent container: a
		/// form size of 300x200 gives a parent of 310x210.
		/// </summary>
		private const int SIZING_THICKNESS=5;

		private string m_FormName="";
		private string m_FormNamespace="";
		private string m_FormConstructor="";
        private TeldaLix.UserControls.EditBox m_CEditBox;
		private TreeNode m_ResourceFileNode;
		private TeldaLix.Forms.FormDesignerForm m_FDesignerForm;
        private TeldaLix.UserControls.ToolBox m_ToolBoxControl;
        /// <summary>
        /// One FormObject per parsed object, with the form itself first; ProcessFormObjects reads
        /// it to resolve references by name, and FromCode clears it at the end of every call.
        /// </summary>
        private ArrayList m_FormObjects = new ArrayList();
		/// <summary>
		/// Line cursors into the edit box; the ones passed by ref to ExtractObjectProperties are
		/// left pointing at the end line of the block just read.
		/// </summary>
		private int m_FormPropertiesStart;
		private int m_ObjectDeclarationStart;
		private int m_ObjectPropertiesStart;
		private int m_ObjectInstantiationStart;
		private int m_MenuPropertiesStart;
		private int m_MenuEventsStart;
		private int m_MenuEventsEnd;
		private ListView m_CComponentListView;
		private TeldaLix.FormControls.DesignerImageList m_DesignerImageList;
		/// <summary>
		/// True only when the whole FromCode pass finished without an exception.
		/// </summary>
		private bool m_SuccessfullRead;
		private TeldaLix.Dialogs.MenuStripEditDialog m_FMenuStripEditDialog;
		
		//Properties
		public TeldaLix.Dialogs.MenuStripEditDialog MenuStripEditDialog
		{
			set	{m_FMenuStripEditDialog = value;}
		}
		public bool SuccessfullRead
		{
			get	{return m_SuccessfullRead;}
		}
		public string FormNamespace
		{
			get	{return m_FormNamespace;}
		}
		public string FormName
		{
			get	{return m_FormName;}
		}
		public string FormConstructor
		{
			get	{return m_FormConstructor;}
		}
        public TeldaLix.UserControls.ToolBox ToolBox
		{
			set	{m_ToolBoxControl = value;}
		}
        public ListView ComponentListView
		{
			set	{m_CComponentListView = value;}
		}

		//Empty Constructor
		public FormDesignerManager()
		{}
		
		/// <summary>
		/// Takes the first line containing "namespace" and keeps its second space-separated token,
		/// so "namespace MyApp.Forms" yields "MyApp.Forms".
		/// </summary>
		private void ExtractFormNamespace()
		{	
			string Line =m_CEditBox.GetLine(m_CEditBox.FindLineNumber(FORM_NAMESPACE,true));
			string[] Split = Line.Split(' ');
			m_FormNamespace = Split[1];
			m_FDesignerForm.Namespace=m_FormNamespace;
		}
		
		/// <summary>
		/// Searches from the form properties marker, so m_FormPropertiesStart must be set first;
		/// the name is the text between the first and last quote, e.g. this.Name = "MainForm";
		/// gives MainForm.
		/// </summary>
		private void ExtractFormName()
		{	
			string Line = m_CEditBox.GetLine(m_CEditBox.FindLineNumber(FORM_NAME,m_FormPropertiesStart));
			m_FormName=Line.Substring(Line.IndexOf('"')+1,Line.LastIndexOf('"')-Line.IndexOf('"')-1).TrimStart(' ').TrimEnd(' ');
			m_FDesignerForm.FormName=m_FormName;
		}
		
		/// <summary>
		/// Builds only the constructor signature prefix from the name, e.g. "public MainForm".
		/// </summary>
		private void ExtractFormConstructor()
		{
			m_FormConstructor = "public "+m_FormName;
		}
		
		/// <summary>
		/// Registers the designer form as the first FormObject so that ProcessFormObjects can
		/// recognise it as a collection owner; its property block runs until the
		/// FORM_PROPERTIES_END line.
		/// </summary>
		private void ExtractFormProperties()
		{	
			
			FormObject Obj = new FormObject();
			
			Obj.Name = m_FormName;
			Obj.Modifier = "";
			Obj.Type =this.GetType().ToString();
			Obj.ThisObject = m_FDesignerForm;
			ExtractObjectProperties(m_FDesignerForm,Obj,ref m_FormPropertiesStart,FORM_PROPERTIES_END);
						
			m_FormObjects.Add(Obj);
			
		}

		/// <summary>
		/// Reads declaration lines one at a time, each trimmed of leading spaces and the trailing
		/// semicolon and split on spaces into modifier, type and name. The property blocks are read
		/// in the same order as the declarations through the shared m_ObjectPropertiesStart cursor,
		/// so the two sections must list objects in the same order.
		/// </summary>
		private void ExtractObjectsProperties()
		{
			m_ObjectDeclarationStart = m_CEditBox.FindLineNumber(OBJ_DECLARATION_START,0)+1;
			m_ObjectPropertiesStart = m_CEditBox.FindLineNumber(OBJ_PROPERTIES_START,m_ObjectDeclarationStart)+1;
			string Line =m_CEditBox.GetLine(m_ObjectDeclarationStart++);
			Line = Line.TrimStart(' ').TrimEnd(';');
			while(Line.IndexOf(OBJ_DECLARATION_END)==-1)
			{
				FormObject Obj = new FormObject();
				string[] Split = Line.Split(' ');
				// Capitalises the modifier, so "private" becomes "Private", before it is fed to
				// the Modifier property's converter.
				string ModifierFirstLetter = Split[0].Substring(0,1);
				string ModifierRest = Split[0].Substring(1,Split[0].Length-1);
				
				
				// The first ToolStripMenuItem declaration hands all further parsing to
				// ProcessMenuStrip and ends this loop, so declarations after it are not read here.
				if(Split[1]=="System.Windows.Forms.ToolStripMenuItem")
				{
					ProcessMenuStrip();
					return;
				}
				// A MenuStrip declaration also ends the loop; it gets a fresh designer menu strip
				// with a component list entry and is built through the edit dialog.
				if(Split[1]=="System.Windows.Forms.MenuStrip")
				{
					TeldaLix.FormControls.DesignerMenuStrip MyMenuStrip = new TeldaLix.FormControls.DesignerMenuStrip();
					MyMenuStrip.Name="FormMenuStrip";
					ListViewItem Item = new ListViewItem();
					Item.ImageIndex = 14;
					Item.Tag = MyMenuStrip;
					Item.SubItems.Add("MenuStrip");
					m_CComponentListView.Items.Add(Item);
					m_FDesignerForm.Controls.Add(MyMenuStrip);
					m_FMenuStripEditDialog.MenuStrip = MyMenuStrip;
					m_FMenuStripEditDialog.BuildMenuStrip();
					return;
				}
				Obj.Modifier = ModifierFirstLetter.ToUpper()+ModifierRest;		
				Obj.Type = Split[1];
				Obj.Name = Split[2];
				// A toolbox tool whose base type matches gives a fresh instance of that tool's
				// type; the declared type name itself is never instantiated.
				object MyTool = m_ToolBoxControl.GetToolTypeFromBase(Obj.Type);
				if(MyTool!=null)
					Obj.ThisObject = Activator.CreateInstance(MyTool.GetType());
				else
				{
					// Unknown types get a dummy tool whose DummyToolType holds the declared type
					// name, and MyTool points at it so that the wrapped-tool and image-list checks
					// below run against the dummy.
					Obj.ThisObject =Activator.CreateInstance(new TeldaLix.FormControls.DesignerDummyTool().GetType());
					Obj.ThisObject.GetType().InvokeMember("DummyToolType",BindingFlags.SetProperty|BindingFlags.DeclaredOnly|BindingFlags.Instance|BindingFlags.Public,null,Obj.ThisObject,new object[] {Obj.Type});
					MyTool = Obj.ThisObject;
					MessageBox.Show("A custom tool has been detected in your code. This tool is not currently in your toolbox. For visual purposes, a dummy tool has been used. You can rectify this by adding tooltype "+Obj.Type.ToUpper()+" to your toolbox.","Information", MessageBoxButtons.OK,MessageBoxIcon.Information);
				}

				//If wrapped tool load the external assembly
				PropertyDescriptor PropertyInfo = TypeDescriptor.GetProperties(MyTool).Find("WrappedTool",false);
				// Tools exposing WrappedTool name an assembly file in AssemblyPath; unless that
				// value is "This Assembly", the file is loaded and a new instance of the wrapped
				// object's type is assigned to the new object's WrappedTool.
				if(PropertyInfo!=null)
				{
					PropertyDescriptor AssemblyPathInfo = TypeDescriptor.GetProperties(MyTool).Find("AssemblyPath",false);
					string AssemblyPath = (string) AssemblyPathInfo.GetValue(MyTool);
					if(AssemblyPath!="This Assembly")
					{
						Assembly MyAssembly = Assembly.LoadFile(AssemblyPath);
						PropertyInfo.SetValue(Obj.ThisObject,MyAssembly.CreateInstance(PropertyInfo.GetValue(MyTool).GetType().ToString()));
					}
				}
			
				//Listview Item
				if(Obj.Type=="System.Windows.Forms.ListViewItem")
				{
					// Finds the first line, from the declaration cursor on, that mentions the item
					// name, and walks its quoted strings in pairs of quote positions; the first
					// string is skipped and each later one becomes a subitem, so "A", "B", "C"
					// adds B and C.
					string ItemLine = m_CEditBox.GetLine(m_CEditBox.FindLineNumber(Obj.Name,m_ObjectDeclarationStart));
					int Pos = ItemLine.IndexOf('"');
					ListViewItem Item = (ListViewItem) Obj.ThisObject;
					bool First = true;
					while(Pos!=-1)
					{
						int Pos2 = ItemLine.IndexOf('"',Pos+1);
						if(!First)
							Item.SubItems.Add(ItemLine.Substring(Pos+1,Pos2-Pos-1));
						First=false;
						Pos = ItemLine.IndexOf('"',Pos2+1);
					}
				}
				// Modifier is set only on objects that expose it, converting the capitalised text
				// with the property type's converter.
				PropertyDescriptor ModifierPropertyInfo = TypeDescriptor.GetProperties(Obj.ThisObject).Find("Modifier",false);
				if(ModifierPropertyInfo!=null)
					ModifierPropertyInfo.SetValue(Obj.ThisObject,TypeDescriptor.GetConverter(ModifierPropertyInfo.PropertyType).ConvertFrom(Obj.Modifier));
				PropertyDescriptor NamePropertyInfo = TypeDescriptor.GetProperties(Obj.ThisObject).Find("Name",false);
				// Objects without a Name property take the declared name through ToolName, and
				// that property is then expected to exist.
				if(NamePropertyInfo==null)
				{
					PropertyDescriptor ToolNamePropertyInfo = TypeDescriptor.GetProperties(Obj.ThisObject).Find("ToolName",false);
					ToolNamePropertyInfo.SetValue(Obj.ThisObject,Obj.Name);
				}
				// Each object's block starts three lines past where the previous block's end line
				// was, so the first block is read from four lines after the OBJ_PROPERTIES marker;
				// each block ends at the next line containing "//".
				m_ObjectPropertiesStart +=3;
				ExtractObjectProperties(Obj.ThisObject,Obj,ref m_ObjectPropertiesStart,"//");
                
				// Image lists get a component list entry and are remembered, so ProcessFormObjects
				// can hand the last one found to the form.
				if(MyTool.GetType().Name=="DesignerImageList")
				{
					ListViewItem Item = new ListViewItem();
					Item.ImageIndex=9;
					Item.Tag = Obj.ThisObject; 
					Item.SubItems.Add("ImageList");
					m_CComponentListView.Items.Add(Item);
					m_DesignerImageList=(TeldaLix.FormControls.DesignerImageList) Obj.ThisObject;
				}

				// Advances to the next declaration; the loop stops at the line carrying
				// OBJ_DECLARATION_END.
				Line =m_CEditBox.GetLine(m_ObjectDeclarationStart++);
				Line = Line.TrimStart(' ').TrimEnd(';');
				m_FormObjects.Add(Obj);
			}
		}
		
		/// <summary>
		/// Skips instantiation lines until the first ToolStripMenuItem, then handles each
		/// consecutive ToolStripMenuItem line. A line with more than four space-separated tokens is
		/// a drop-down item with its text, image and shortcut; a shorter one is a top-level item
		/// whose property block may hold an AddRange list. Separator positions taken from one
		/// top-level item's AddRange are applied when the next top-level item is reached, and those
		/// left at the end are applied after the loop. The strip is built only after all items are
		/// added, and the ImageTransparentColor lines are read last.
		/// </summary>
		private void ProcessMenuStrip()
		{
			m_FMenuStripEditDialog.ResetMenu();
			m_ObjectInstantiationStart = m_CEditBox.FindLineNumber(OBJ_INSTANTIATION_START,false)+1;
			m_MenuPropertiesStart =	m_CEditBox.FindLineNumber(MENU_PROPERTIES_START,false)+1;
			string Line = m_CEditBox.GetLine(m_ObjectInstantiationStart++);
			string SavedLine ="";
			
			while(Line.IndexOf("System.Windows.Forms.ToolStripMenuItem")==-1)
			{
				Line=m_CEditBox.GetLine(m_ObjectInstantiationStart++);
			}
			
			do
			{
				string[] Split = Line.TrimStart(' ','\t').Split(' ');
				// A top-level line such as fileMenu = new
				// System.Windows.Forms.ToolStripMenuItem("File"); splits into exactly four tokens;
				// constructor calls with further arguments after spaces give more.
				if(Split.Length>4)
				{					
					Image MenuImage = null;
					int ShortcutIndex = 0;
					foreach (string Word in Split)
					{
						if (Word.IndexOf("Resources.GetObject")!=-1)
						{
							// Only the first word containing Resources.GetObject is used; its
							// quoted key is read from a resource manager built from the node's
							// file name and the directory of the node's path, and that manager is
							// released in every case.
							string ResourceItem = Word.Substring(Word.IndexOf('"')+1,Word.LastIndexOf('"')-(Word.IndexOf('"')+1));
							ResourceManager 
								MyResources = null; 
							try
							{
								MyResources = System.Resources.ResourceManager.CreateFileBasedResourceManager(Path.GetFileNameWithoutExtension(m_ResourceFileNode.Text),Path.GetDirectoryName((string)m_ResourceFileNode.Tag),null);
								if (MyResources!=null)
									MenuImage = (Image) MyResources.GetObject(ResourceItem);
							}
							catch
							{
								MessageBox.Show("Cannot access resource file "+m_ResourceFileNode.Tag+". Menu image has not been retrieved.","Error",
									MessageBoxButtons.OK,MessageBoxIcon.Error);
							}
							finally
							{
								if (MyResources!=null)
									MyResources.ReleaseAllResources();
							}
							break;
						}
					}						
					foreach (string Word in Split)
					{
						if (Word.IndexOf("(Keys)")!=-1)
						{
							if (Line.IndexOf("Keys.Shift")!=-1)
							{
								// The shortcut letter is the character after the line's last '.',
								// offset from 'A' and added to the CtrlA or ShiftCtrlA base, so a
								// final Keys.S gives base plus 18.
								ShortcutIndex = Convert.ToInt32(Line[Line.LastIndexOf('.')+1])-'A'+(int)TeldaLix.Enumerations.MenuShortcut.ShiftCtrlA;
							}
							else
							{
								ShortcutIndex = Convert.ToInt32(Line[Line.LastIndexOf('.')+1])-'A'+(int)TeldaLix.Enumerations.MenuShortcut.CtrlA;
							}
						}
					}
					// The item text is the first quoted string on the line.
					int i = Line.IndexOf('"')+1;
					m_FMenuStripEditDialog.AddDropDownMenuItem(Split[0],Line.Substring(i,Line.IndexOf('"',i)-i),MenuImage,ShortcutIndex);
				}
				else
				{
					// SavedLine holds the brace contents of the previous top-level item's
					// AddRange; each comma-separated entry containing ToolStripSeparator() passes
					// its position, e.g. "a, new ToolStripSeparator(), b" calls
					// InsertMenuSeparator(1).
					if(SavedLine!="")//Menu separators
					{
						if(SavedLine.IndexOf(',')!=-1)
						{
							string[] SavedLines = SavedLine.Split(',');
							for(int i=0;i<SavedLines.Length;i++)
							{
								if(SavedLines[i].IndexOf("ToolStripSeparator()")!=-1)	
								{
									m_FMenuStripEditDialog.InsertMenuSeparator(i);
								}
							}
							SavedLine="";
						}
						else
						{
							// A single-entry list is cleared only when that entry is a separator;
							// any other single entry is left in SavedLine.
							if(SavedLine.IndexOf("ToolStripSeparator()")!=-1)
							{
								m_FMenuStripEditDialog.InsertMenuSeparator(0);
								SavedLine="";
							}
						}
					}

					// The top-level text is the quoted part of the fourth token, so "File" is
					// taken from ToolStripMenuItem("File");.
					m_FMenuStripEditDialog.AddTopLevelMenuItem(Split[0],Split[3].Substring(Split[3].IndexOf('"')+1,Split[3].LastIndexOf('"')-(Split[3].IndexOf('"')+1)));
					
					string MenuPropLine ="";
					bool FinishMenuDetection = false;
					//Find collection separators
					do
					{
						MenuPropLine = m_CEditBox.GetLine(m_MenuPropertiesStart++);
						MenuPropLine = MenuPropLine.TrimStart(' ','\t');
						if(MenuPropLine.IndexOf("AddRange")!=-1&&!FinishMenuDetection)
						{
							SavedLine = MenuPropLine.Substring(MenuPropLine.IndexOf("{")+1,
								MenuPropLine.IndexOf("}")-(MenuPropLine.IndexOf("{")+1));
							FinishMenuDetection=true;
						}
						else
						{
							if(!FinishMenuDetection)
							{
								SavedLine="";
								FinishMenuDetection=true;
							}
						}
					}
					while(!MenuPropLine.StartsWith("//"));
				}
				Line=m_CEditBox.GetLine(m_ObjectInstantiationStart++);
			}
			while(Line.IndexOf("System.Windows.Forms.ToolStripMenuItem")!=-1);
			
			//Catch the trailing collection separators
			if(SavedLine!="")
			{
				if(SavedLine.IndexOf(',')!=-1)
				{
					string[] SavedLines = SavedLine.Split(',');
					for(int i=0;i<SavedLines.Length;i++)
					{
						if(SavedLines[i].IndexOf("ToolStripSeparator()")!=-1)	
						{
							m_FMenuStripEditDialog.InsertMenuSeparator(i);
						}
					}
					SavedLine="";
				}
				else
				{
					if(SavedLine.IndexOf("ToolStripSeparator()")!=-1)
					{
						m_FMenuStripEditDialog.InsertMenuSeparator(0);
						SavedLine="";
					}
				}
			}

			//Instantiate the MenuStrip
			TeldaLix.FormControls.DesignerMenuStrip MyMenuStrip = new TeldaLix.FormControls.DesignerMenuStrip();
			MyMenuStrip.Name="FormMenuStrip";
			ListViewItem Item = new ListViewItem();
			Item.ImageIndex = 14;
			Item.Tag = MyMenuStrip;
			Item.SubItems.Add("MenuStrip");
			m_CComponentListView.Items.Add(Item);
			m_FDesignerForm.Controls.Add(MyMenuStrip);
			m_FMenuStripEditDialog.MenuStrip = MyMenuStrip;
			m_FMenuStripEditDialog.BuildMenuStrip();

			//Resolve the ImageTransparentColor for the images
			Line = m_CEditBox.GetLine(m_MenuPropertiesStart);
			// Lines after the last menu block that set ImageTransparentColor pass their first and
			// last dot-separated pieces to the dialog, stepping two lines at a time.
			while(Line.IndexOf("ImageTransparentColor")!=-1)
			{
				string[] Items = Line.TrimStart(' ','\t').Split('.');
				m_FMenuStripEditDialog.ResolveImageTransparentColor(Items[0],Items[Items.Length-1]);
				m_MenuPropertiesStart+=2;
				Line =m_CEditBox.GetLine(m_MenuPropertiesStart);
			}
		}

		/// <summary>
		/// Reads assignment lines from CurrentLine until one containing EndLine and applies each
		/// value to Obj through its property descriptor, choosing a parser by the property's type
		/// name. Object references and collection lists are recorded on FormObj instead of applied.
		/// Any failure on a line shows a message, discards that value and moves to the next line,
		/// so one bad line never stops the block.
		/// </summary>
		private void ExtractObjectProperties(Object Obj,FormObject FormObj,ref int CurrentLine,string EndLine)
		{
			string Line =m_CEditBox.GetLine(CurrentLine++);
			string Property ="";
			while(Line.IndexOf(EndLine)==-1)
			{
				try
				{
					try	
					{
						// The property name lies between the first '.' and the '=', e.g.
						// button1.Text = "OK"; gives "Text".
						Property = Line.Substring(Line.IndexOf(".")+1,Line.IndexOf("=")-Line.IndexOf(".")-1).TrimEnd(' ');
					}
					catch
					{
					    // Lines without '=' make the first Substring throw; the name is then taken
					    // between the first and second '.', so button1.Controls.AddRange(...)
					    // gives "Controls".
					    Property = Line.Substring(Line.IndexOf(".")+1,Line.IndexOf(".",Line.IndexOf(".")+1)-Line.IndexOf(".")-1);
					}
					// The lookup is case-sensitive; an unknown name leaves PropertyInfo null, and
					// the next line throws into the per-line catch.
					PropertyDescriptor PropertyInfo = TypeDescriptor.GetProperties(Obj).Find(Property,false);
					Type PropertyType = PropertyInfo.PropertyType;
					
					if (PropertyType.Name == "Boolean")
					{
						// The value is the text between '=' and ';', trimmed and converted to a
						// Boolean.
						PropertyInfo.SetValue(Obj,Convert.ToBoolean(Line.Substring(Line.IndexOf("=")+1,Line.IndexOf(";")-Line.IndexOf("=")-1).TrimStart(' ').TrimEnd(' ')));
					}
					else
						if(PropertyType.IsEnum)
					{
						// Anchor flags are the names inside the first pair of parentheses, split
						// on '|' and ORed, so (AnchorStyles.Top | AnchorStyles.Left) gives Top and
						// Left.
						if (PropertyInfo.Name=="Anchor")
						{
							string StrAnchor = Line.Substring(Line.IndexOf("("),Line.IndexOf(")")-Line.IndexOf("(")+1);
							string[] StrAnchors = StrAnchor.Split('(',')','|');
							AnchorStyles MyAnchor = AnchorStyles.None;
							for (int k=0;k<StrAnchors.Length;k++)
							{
								if (StrAnchors[k].Length>0)
								{
									string Item = StrAnchors[k].Substring(StrAnchors[k].LastIndexOf(".")+1,StrAnchors[k].Length-StrAnchors[k].LastIndexOf(".")-1).TrimEnd(' ');
									MyAnchor|=(AnchorStyles) TypeDescriptor.GetConverter(AnchorStyles.None).ConvertFrom(Item);
								}
							}
							PropertyInfo.SetValue(Obj,MyAnchor);
						}
						else
						{
							// Other enums take the text after the last '.' up to ';', e.g.
							// FormBorderStyle.FixedSingle; gives FixedSingle.
							string StrEnum = Line.Substring(Line.LastIndexOf(".")+1,Line.IndexOf(";")-Line.LastIndexOf(".")-1).TrimEnd(' ');
							PropertyInfo.SetValue(Obj,TypeDescriptor.GetConverter(PropertyType).ConvertFrom(StrEnum));
						}
					}
					else
						if(PropertyType.Name == "String")
					{
						// Spaces at either end of the quoted text are trimmed, so they do not
						// survive into the property.
						PropertyInfo.SetValue(Obj,Line.Substring(Line.IndexOf('"')+1,Line.LastIndexOf('"')-Line.IndexOf('"')-1).TrimStart(' ').TrimEnd(' '));
					}
					else
					if(PropertyType.Name == "Char")
					{
						// Char values are read from between the first and last single quote.
						PropertyInfo.SetValue(Obj,Line.Substring(Line.IndexOf("'")+1,Line.LastIndexOf("'")-Line.IndexOf("'")-1));
					}
					else
						if(PropertyType.Name == "Object")
					{
						// Object-typed properties receive the quoted text as a string.
						PropertyInfo.SetValue(Obj,Line.Substring(Line.IndexOf('"')+1,Line.LastIndexOf('"')-Line.IndexOf('"')-1).TrimStart(' ').TrimEnd(' '));
					}
					else
						if(PropertyType.Name == "Single")
					{
						// The text between '=' and ';' has trailing spaces and F suffixes removed,
						// so 0.5F becomes 0.5.
						PropertyInfo.SetValue(Obj,Convert.ToSingle(Line.Substring(Line.IndexOf("=")+1,Line.IndexOf(";")-Line.IndexOf("=")-1).TrimStart(' ').TrimEnd(' ','F',';')));
					}
					else
						if(PropertyType.Name == "Double")
					{
						PropertyInfo.SetValue(Obj,Convert.ToDouble(Line.Substring(Line.IndexOf("=")+1,Line.IndexOf(";")-Line.IndexOf("=")-1).TrimStart(' ').TrimEnd(' ','F',';')));
					}
					else
						if(PropertyType.Name == "Decimal")
					{
						PropertyInfo.SetValue(Obj,Convert.ToDecimal(Line.Substring(Line.IndexOf("=")+1,Line.IndexOf(";")-Line.IndexOf("=")-1).TrimStart(' ').TrimEnd(' ','F',';')));
					}
					else
						if(PropertyType.Name == "Int32")
					{
						PropertyInfo.SetValue(Obj,Convert.ToInt32(Line.Substring(Line.IndexOf("=")+1,Line.IndexOf(";")-Line.IndexOf("=")-1).TrimStart(' ').TrimEnd(' ','F',';')));
					}
					else
						if(PropertyType.Name == "Size")
					{
						// Reads the two numbers inside the parentheses, e.g. new Size(300, 200);
						// for the form's own Size the parent container is resized with the sizing
						// margin instead of the form.
						string X = Line.Substring(Line.IndexOf("(")+1,Line.IndexOf(",")-Line.IndexOf("(")-1).TrimStart(' ').TrimEnd(' ');
						string Y = Line.Substring(Line.IndexOf(",")+1,Line.IndexOf(")")-Line.IndexOf(",")-1).TrimStart(' ').TrimEnd(' ');
						if (Obj==m_FDesignerForm&&PropertyInfo.Name=="Size")
						{
								m_FDesignerForm.Parent.Size = new Size(Convert.ToInt32(X)+2*SIZING_THICKNESS,Convert.ToInt32(Y)+2*SIZING_THICKNESS);
						}
						else
							PropertyInfo.SetValue(Obj,new Size(Convert.ToInt32(X),Convert.ToInt32(Y)));
					}
					else
						if(PropertyType.Name == "Point")
					{
						string X = Line.Substring(Line.IndexOf("(")+1,Line.IndexOf(",")-Line.IndexOf("(")-1).TrimStart(' ').TrimEnd(' ');
						string Y = Line.Substring(Line.IndexOf(",")+1,Line.IndexOf(")")-Line.IndexOf(",")-1).TrimStart(' ').TrimEnd(' ');
						PropertyInfo.SetValue(Obj,new Point(Convert.ToInt32(X),Convert.ToInt32(Y)));
					}
					else
						if(PropertyType.Name == "Image" || PropertyType.Name == "Icon")
					{
						// Image and Icon values are looked up by the quoted key in a file-based
						// resource manager; if the manager cannot be created it stays null,
						// GetObject throws, and the second message follows.
						ResourceManager 
							MyResources = null;
						string ResourceItem = "";
						try
						{
							MyResources = System.Resources.ResourceManager.CreateFileBasedResourceManager(Path.GetFileNameWithoutExtension(m_ResourceFileNode.Text),Path.GetDirectoryName((string)m_ResourceFileNode.Tag),null);
						}
						catch
						{
							MessageBox.Show("Cannot access resource file "+m_ResourceFileNode.Tag.ToString(),"Information", MessageBoxButtons.OK,MessageBoxIcon.Information);
						}
						
						try 
						{
							ResourceItem = Line.Substring(Line.IndexOf('"')+1,Line.LastIndexOf('"')-Line.IndexOf('"')-1).TrimStart(' ').TrimEnd(' ');
							PropertyInfo.SetValue(Obj,MyResources.GetObject(ResourceItem));
						}
						catch
						{
							MessageBox.Show("Cannot find resource "+ResourceItem+"in "+m_ResourceFileNode.Tag.ToString(),"Information", MessageBoxButtons.OK,MessageBoxIcon.Error);
						}
						if (MyResources!=null)
							MyResources.ReleaseAllResources();
					}
					else
						if(PropertyType.Name == "Cursor")
					{
						// The cursor name after the last '.', such as Hand, is converted from its
						// string form.
						string Cursor = Line.Substring(Line.LastIndexOf(".")+1,Line.IndexOf(";")-Line.LastIndexOf(".")-1).TrimEnd(' ');
						PropertyInfo.SetValue(Obj,TypeDescriptor.GetConverter(PropertyType).ConvertFromString(Cursor));
					}
					else
						if(PropertyType.Name == "Color")
					{
						// A line with no parenthesis is a named colour such as Color.Red;
						// otherwise four numbers are read, each from the first digit after '=' or
						// after the previous ')' up to the next ')'.
						if (Line.IndexOf("(")==-1)
						{
							string ColorName = Line.Substring(Line.LastIndexOf(".")+1,Line.IndexOf(";")-Line.LastIndexOf(".")-1).TrimEnd(' ');
							PropertyInfo.SetValue(Obj,Color.FromName(ColorName));
						}
						else
						{
							char[] Numbers = {'1','2','3','4','5','6','7','8','9','0'};
							int Start = Line.IndexOfAny(Numbers,Line.IndexOf('='));
							string Alpha = Line.Substring(Start,Line.IndexOf(')',Start)-Start).TrimStart(' ').TrimEnd(' ');
							Start = Line.IndexOfAny(Numbers,Line.IndexOf(')',Start));
							string Red = Line.Substring(Start,Line.IndexOf(')',Start)-Start).TrimStart(' ').TrimEnd(' ');
							Start = Line.IndexOfAny(Numbers,Line.IndexOf(')',Start));
							string Green = Line.Substring(Start,Line.IndexOf(')',Start)-Start).TrimStart(' ').TrimEnd(' ');
							Start = Line.IndexOfAny(Numbers,Line.IndexOf(')',Start));
							string Blue = Line.Substring(Start,Line.IndexOf(')',Start)-Start).TrimStart(' ').TrimEnd(' ');
							// For ((byte)(255)), ((byte)(0)), ((byte)(128)), ((byte)(64)) this
							// gives alpha 255, red 0, green 128 and blue 64; a value above 255
							// fails the byte conversion and the line is discarded.
							PropertyInfo.SetValue(Obj,Color.FromArgb(Convert.ToByte(Alpha),Convert.ToByte(Red),Convert.ToByte(Green),Convert.ToByte(Blue)));
						}
					}
					else
						if(PropertyType.Name == "Font")
					{
						// Reads, in order: the quoted font name, the size between the first two
						// commas parsed in invariant culture, the style flags in parentheses after
						// "FontStyle)", the unit after "GraphicsUnit.", the charset in parentheses
						// after "Byte)" and the vertical flag between the last comma and the last
						// ')'.
						string FontName = Line.Substring(Line.IndexOf('"')+1,Line.LastIndexOf('"')-Line.IndexOf('"')-1).TrimStart(' ').TrimEnd(' ');
						string FontSize = Line.Substring(Line.IndexOf(",")+1,Line.IndexOf(",",Line.IndexOf(",")+1)-Line.IndexOf(",")-1).TrimStart(' ').TrimEnd(' ','F');
						float Size = Convert.ToSingle(FontSize, System.Globalization.CultureInfo.InvariantCulture);
						int FontStyleIndex =  Line.IndexOf("FontStyle)");
						string StrFontStyle =  Line.Substring(Line.IndexOf("(",FontStyleIndex),Line.IndexOf(")",Line.IndexOf("(",FontStyleIndex))-Line.IndexOf("(",FontStyleIndex)+1);
						string[] StrFontStyles = StrFontStyle.Split('(',')','|');
						FontStyle StyleOfFont = FontStyle.Regular;
						for (int k=0;k<StrFontStyles.Length;k++)
						{
							if (StrFontStyles[k].Length>0)
							{
								string Item = StrFontStyles[k].Substring(StrFontStyles[k].LastIndexOf(".")+1,StrFontStyles[k].Length-StrFontStyles[k].LastIndexOf(".")-1).TrimEnd(' ');
								StyleOfFont|=(FontStyle) TypeDescriptor.GetConverter(FontStyle.Regular).ConvertFrom(Item);
							}
						}
						FontStyleIndex = Line.IndexOf("GraphicsUnit.");
						TypeConverter ConvertGraphicsUnit = TypeDescriptor.GetConverter(GraphicsUnit.Point);
						GraphicsUnit UnitOfGraphic = (GraphicsUnit)ConvertGraphicsUnit.ConvertFrom(Line.Substring(Line.IndexOf(".",FontStyleIndex)+1,Line.IndexOf(",",FontStyleIndex)-Line.IndexOf(".",FontStyleIndex)-1).TrimEnd(' '));
						FontStyleIndex = Line.IndexOf("Byte)", StringComparison.OrdinalIgnoreCase);
						byte GdiCharSet = Convert.ToByte(Line.Substring(Line.IndexOf("(",FontStyleIndex)+1,Line.IndexOf(")",Line.IndexOf("(",FontStyleIndex))-Line.IndexOf("(",FontStyleIndex)-1).TrimStart(' ').TrimEnd(' '));
						bool GdiVertical =  Convert.ToBoolean(Line.Substring(Line.LastIndexOf(",")+1,Line.LastIndexOf(")")-Line.LastIndexOf(",")-1).TrimStart(' ').TrimEnd(' '));
						PropertyInfo.SetValue(Obj,new Font(FontName, Size, StyleOfFont,UnitOfGraphic,GdiCharSet,GdiVertical));
					}
					else
						if(PropertyInfo.Name=="Controls" || PropertyInfo.Name=="Items" ||
						   PropertyInfo.Name=="Images" || PropertyInfo.Name=="Panels" || 
						   PropertyInfo.Name=="Buttons" || PropertyInfo.Name=="Columns" ||
						   PropertyInfo.Name=="TableStyles" || PropertyInfo.Name=="TabPages"
						   )
					{
						ProcessAddRangeLine(Line,PropertyInfo,Obj,FormObj);
					}
					else
					{
						// Any other property type is treated as a reference to another object:
						// "OBJECT" plus the property name and the right-hand name are stored as a
						// pair, so = imageList1; records imageList1 for ProcessFormObjects.
						string MyObjName = Line.Substring(Line.IndexOf("=")+1,Line.IndexOf(";")-Line.IndexOf("=")-1).TrimStart(' ');
						FormObj.FormObjectsReference.Add("OBJECT"+PropertyInfo.Name);
						FormObj.FormObjectsReference.Add(MyObjName);
					}
	
					// The catch also advances the line, so a failing line is skipped rather than
					// retried.
					Line = m_CEditBox.GetLine(CurrentLine++);
				}
				catch
				{
					MessageBox.Show("An error occurred when processing the property "+Property+" for the object "+FormObj.Name+". Property value will be discarded.","Information", MessageBoxButtons.OK,MessageBoxIcon.Information);
					Line = m_CEditBox.GetLine(CurrentLine++);
				}
			}
			// Steps back so the caller's cursor points at the end line, not the line after it.
			CurrentLine --;
		}

		/// <summary>
		/// Runs only after every object exists, walking m_FormObjects from last to first. Each
		/// FormObjectsReference pair is resolved by matching the recorded name against every
		/// object's Name. Each FormObjectsCollections run, a COLLECTION marker followed by member
		/// names, adds the matching objects to that collection.
		/// </summary>
		private void ProcessFormObjects()
		{
			for(int i=m_FormObjects.Count-1;i>=0;i--)
			{
				int j=0;
				FormObject MyFormObject = ((FormObject) m_FormObjects[i]);
				while(j<MyFormObject.FormObjectsReference.Count)
				{
					// Entries come in pairs, so j advances twice: first the "OBJECT"-prefixed
					// property name, then the referenced object's name.
					PropertyDescriptor MyProperty = TypeDescriptor.GetProperties(MyFormObject.ThisObject).Find(MyFormObject.FormObjectsReference[j++].Replace("OBJECT",""),false);
					string ReferenceName = MyFormObject.FormObjectsReference[j++];
					for(int k=0;k<m_FormObjects.Count;k++)
					{
						FormObject MyReferenceObject = ((FormObject) m_FormObjects[k]);
			
						if(MyReferenceObject.Name==ReferenceName)
						{
							try
							{
								MyProperty.SetValue(MyFormObject.ThisObject,MyReferenceObject.ThisObject);
							}
							catch
							{
								// When the object itself cannot be assigned, the referenced tool's
								// WrappedTool value is assigned instead.
								MyProperty.SetValue(MyFormObject.ThisObject,TypeDescriptor.GetProperties(MyReferenceObject.ThisObject).Find("WrappedTool",false).GetValue(MyReferenceObject.ThisObject));
							}
						}
					}
				}
				j=0;
				while(j<MyFormObject.FormObjectsCollections.Count)
				{
					// Reads a marker and then member names until the next COLLECTION marker or the
					// end, e.g. COLLECTIONControls, button1, label1, COLLECTIONItems adds button1
					// and label1 to Controls.
					PropertyDescriptor MyProperty = TypeDescriptor.GetProperties(MyFormObject.ThisObject).Find(MyFormObject.FormObjectsCollections[j++].Replace("COLLECTION",""),false);
					string ReferenceName = MyFormObject.FormObjectsCollections[j];
					while(!ReferenceName.StartsWith("COLLECTION")&&j<MyFormObject.FormObjectsCollections.Count)
					{
						for(int k=0;k<m_FormObjects.Count;k++)
						{
							FormObject MyReferenceObject = ((FormObject) m_FormObjects[k]);
							if(MyReferenceObject.Name==ReferenceName)
							{
								try
								{
									// Members of the form's own Controls go through the parent
									// ToolControl so they appear on the design surface; other
									// owners get a reflective Add call on their collection, and
									// failures there are ignored.
									if (MyFormObject.ThisObject==m_FDesignerForm)
									{
										TeldaLix.FormControls.ToolControl MyToolControl = (TeldaLix.FormControls.ToolControl) m_FDesignerForm.Parent;
										MyToolControl.AddToolFromCode((Control) MyReferenceObject.ThisObject);
									}
									else
									MyProperty.PropertyType.InvokeMember("Add",BindingFlags.InvokeMethod|BindingFlags.DeclaredOnly|BindingFlags.Instance|BindingFlags.Public,null,MyProperty.GetValue(MyFormObject.ThisObject),new object[] {MyReferenceObject.ThisObject});
									
								}
								catch
								{}
							}
						}
						j+=1;
						if (j<MyFormObject.FormObjectsCollections.Count) ReferenceName = MyFormObject.FormObjectsCollections[j];
					}
				}
			}
			// When more than one image list was parsed, the form gets the last one found.
			if(m_DesignerImageList!=null)
				m_FDesignerForm.DesignerImageList = m_DesignerImageList;
		}

		/// <summary>
		/// Picks one of three paths by the collection's type name. Object and Domain collections
		/// hold literal strings, added at once with their quotes removed, so {"Red", "Blue"} adds
		/// Red and Blue. Image collections add a single resource image, keyed by the text between
		/// the line's first and last quote. All other collections record a COLLECTION marker and
		/// the brace contents as member names for ProcessFormObjects.
		/// </summary>
		private void ProcessAddRangeLine(string Line,PropertyDescriptor ObjProperty,Object Obj,FormObject ThisFormObject)
		{
			
			if(ObjProperty.PropertyType.Name.StartsWith("Object")||ObjProperty.PropertyType.Name.StartsWith("Domain"))
			{
				
				string[] ObjItems = Line.Substring(Line.IndexOf("{")+1,Line.LastIndexOf("}")-Line.IndexOf("{")-1).Split(',');
				foreach (string Item in ObjItems)
				{
					ObjProperty.GetValue(Obj).GetType().InvokeMember("Add",BindingFlags.InvokeMethod|BindingFlags.Instance|BindingFlags.Public,null,ObjProperty.GetValue(Obj),new object[] {Item.TrimStart(' ','"').TrimEnd('"')});
				}
				return;
			}

			if(ObjProperty.PropertyType.Name.StartsWith("Image"))
			{
				ResourceManager 
					MyResources = System.Resources.ResourceManager.CreateFileBasedResourceManager(Path.GetFileNameWithoutExtension(m_ResourceFileNode.Text),Path.GetDirectoryName((string)m_ResourceFileNode.Tag),null);
				string ResourceItem = Line.Substring(Line.IndexOf('"')+1,Line.LastIndexOf('"')-Line.IndexOf('"')-1).TrimStart(' ').TrimEnd(' ');
					try
					{
					ObjProperty.GetValue(Obj).GetType().InvokeMember("Add",BindingFlags.InvokeMethod|BindingFlags.Instance|BindingFlags.Public,null,ObjProperty.GetValue(Obj),new object[] {MyResources.GetObject(ResourceItem)});
					}
					catch
					{
						
					}
					
				MyResources.ReleaseAllResources();
				return;
			}

			// Only leading spaces are trimmed from each member name, so a name followed by a space
			// before a comma will not match an object's Name later.
			string[] Items = Line.Substring(Line.IndexOf("{")+1,Line.LastIndexOf("}")-Line.IndexOf("{")-1).Split(',');
			ThisFormObject.FormObjectsCollections.Add("COLLECTION"+ObjProperty.Name);
			foreach (string Item in Items)
			{
				ThisFormObject.FormObjectsCollections.Add(Item.TrimStart(' '));
			}
		}

		/// <summary>
		/// After a Yes answer, deletes the lines between the menu event markers; a start of 0,
		/// meaning a FindLineNumber result of -1, or an end not after the start leaves the text
		/// unchanged.
		/// </summary>
		public void RemoveMenuEvents()
		{
			DialogResult MyResult = MessageBox.Show("Do you wish to remove menu events as well?","Query",MessageBoxButtons.YesNo,MessageBoxIcon.Question);
			if (MyResult==DialogResult.Yes)
			{
				m_MenuEventsStart = m_CEditBox.FindLineNumber(MENU_EVENTS_START,false)+1;
				m_MenuEventsEnd = m_CEditBox.FindLineNumber(MENU_EVENTS_END,false)+1;
				if (m_MenuEventsStart!=0)
					if(m_MenuEventsEnd-m_MenuEventsStart>0)
						m_CEditBox.DeleteLines(m_MenuEventsStart,m_MenuEventsEnd);
			}
		}
		
		/// <summary>
		/// The call order matters: the form properties cursor must be set before ExtractFormName,
		/// and m_ResourceFileNode before ExtractFormProperties, since image properties read it. Any
		/// exception anywhere ends the pass with SuccessfullRead false, and m_FormObjects is
		/// cleared in both cases.
		/// </summary>
		public void FromCode(TeldaLix.Forms.FormDesignerForm FDesignerForm,TeldaLix.UserControls.EditBox CEditBox,TreeNode MyNode)
		{
			try
			{
				m_CEditBox = CEditBox;
				m_FDesignerForm = FDesignerForm;
				m_FormPropertiesStart = m_CEditBox.FindLineNumber(FORM_PROPERTIES_START,true)+1;
				ExtractFormNamespace();
				ExtractFormName();
				m_ResourceFileNode = MyNode; //For resources retrieval
				ExtractFormConstructor();
				ExtractFormProperties();
				ExtractObjectsProperties();
				ProcessFormObjects();
				m_SuccessfullRead = true; //Everything went well
                // Moves each DesignerMenuStrip to the last index of the form's Controls
                // collection.
                foreach (Control MyControl in m_FDesignerForm.Controls)
                {
                    if (MyControl.GetType().Name == "DesignerMenuStrip")
                    {
                        m_FDesignerForm.Controls.SetChildIndex(MyControl,m_FDesignerForm.Controls.Count-1);
                    }
                }

			}
			catch
			{
				// Failures inside the parse are caught here, so callers learn of them only through
				// SuccessfullRead.
				m_SuccessfullRead = false; //Something went wrong file is clearly not designer code!
			}
			m_FormObjects.Clear();
		}
	}
}
