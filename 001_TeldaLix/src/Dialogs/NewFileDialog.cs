using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.ComponentModel;
using System.IO;
using TeldaLix.Enumerations;
using TeldaLix.IO;

namespace TeldaLix.Dialogs
{
	/// <summary>
	/// This form represents the new file dialog. It allows
	/// the user to select a new file type to create and save, which also
	/// gives them the option of automatically adding the file to the
	/// current project.
	/// </summary>
	public class NewFileDialog : Form
	{
		private GroupBox m_CNameGroupBox = new GroupBox();
		private GroupBox m_CDirGroupBox = new GroupBox();
		private ListView m_CFileTypeListView = new ListView();
		private CheckBox m_CIncludeCheckBox = new CheckBox();
		private RichTextBox m_CNameRichTextBox = new RichTextBox();
		private TextBox m_CDirTextBox = new TextBox();
		private ImageList m_ImageList = new ImageList();
		private Button m_CDirButton = new Button();
		private Button m_COKButton = new Button();
		private Button m_CCancelButton = new Button();
		private string m_NewFileName = "";
		/// <summary>
		/// Captured when the dialog is constructed, not when it is shown.
		/// </summary>
		private string m_NewFileDir = Environment.CurrentDirectory;
		private bool m_Cancelled;
		/// <summary>
		/// WinForm is only recomputed on a successful close, so it reads true if the dialog was
		/// cancelled.
		/// </summary>
		private bool m_WinForm = true;
		private FileType m_FileType = FileType.Source;
		private bool m_FailedToCreate;
		private ProjectType m_ProjectType;




		/// <summary>
		/// Intializes a new instance of the NewFileDialog
		/// </summary>
		public NewFileDialog()
		{
			//create form
			this.InitForm();
			//Add controls to form
			this.AddControls();
			//Populate list view
			this.PopulateListView();

		}//NewFileDialog

		/// <summary>
		/// Returns an array of strings representing a mnemonic console
		/// program
		/// </summary>
		/// <value>A string array containing source code</value>
		public string[] ConsoleTemplate
		{
			// Each read builds a new array, so callers may change it freely.
			get
			{
				return this.ConsoleFileTemplate();
			}
		}//ConsoleTemplate

		/// <summary>
		/// Returns an array of strings representing a mnemonic ASP.NET
		/// web form page
		/// </summary>
		/// <value>A string array containing source code</value>
		public string[] AspNetTemplate
		{
			get
			{
				return this.AspTemplate();
			}
		}//AspNetTemplate

		/// <summary>
		/// Sets/Gets the file type to create.
		/// </summary>
		/// <value>File type enumeration</value>
		public FileType FileType
		{
			get
			{
				return m_FileType;
			}
			set
			{
				m_FileType = value;
			}

		}//FileType

		/// <summary>
		/// Sets/Get the project type to create
		/// </summary>
		/// <value>the type of project to create</value>
		public ProjectType ProjectType
		{
			get
			{
				return m_ProjectType;
			}
			set
			{
				// The check box rules read this value only when the selection changes, so set it
				// before the dialog is shown.
				m_ProjectType = value;
			}
		}//ProjectType

		/// <summary>
		/// Sets/Gets the new file name.
		/// </summary>
		/// <value>String representing new file name</value>
		public string NewFileName
		{
			get
			{
				return m_NewFileName;
			}

			set
			{
				m_NewFileName = value;
				// OnClosing reads the text box, so a name set here before showing becomes the
				// default. After closing, the getter returns the name with its extension.
				m_CNameRichTextBox.Text = m_NewFileName;
			}

		}//NewFileName

		/// <summary>
		/// Sets/Gets the new file directory.
		/// </summary>
		/// <value>String representing the new file directory</value>
		public string NewFileDir
		{
			get
			{
				return m_NewFileDir;
			}

			set
			{
				// An empty string is ignored, so the directory stays at the process's current
				// directory or at the last value set.
				if (value != "")
				{
					m_NewFileDir = value;
					m_CDirTextBox.Text = m_NewFileDir;
				}
			}

		}//NewFileDir

		/// <summary>
		/// Sets/Gets the flag that determines if the new file should be
		/// added to the current project.
		/// </summary>
		/// <value>Boolean, returns true if caller should add file to project and false otherwise</value>
		public bool AddToProject
		{
			get
			{
				// Reads the check box directly, so it reflects the rules applied for the last
				// selected type.
				return m_CIncludeCheckBox.Checked;
			}
		}//AddToProject

		/// <summary>
		/// Returns a boolean indictating whether or not the dialog
		/// was canelled through the Cancel button.
		/// </summary>
		/// <value>true if cancelled, false  if not</value>
		public bool Cancelled
		{
			get
			{
				return m_Cancelled;
			}
			set
			{
				m_Cancelled = value;
			}

		}//Cancelled

		/// <summary>
		/// Returns a boolean indicating whether or not the program that is
		/// created should be windows forms.
		/// </summary>
		/// <value>boolean, True if windows form, false if not</value>
		public bool WinForm
		{
			get
			{
				return m_WinForm;
			}
		}//WinForm

		/// <summary>
		/// Returns a boolean flag indicating whether or not there was
		/// a failure to create a file.
		/// </summary>
		/// <value>boolean, true if failed, false if not</value>
		public bool FailedToCreate
		{
			get
			{
				return m_FailedToCreate;
			}
		}//FailedToCreate


		#region "PrivateMethods"
		private void InitForm()
		{
			//Set size and location of form
			this.Size = new Size(460, 432);
			this.StartPosition = FormStartPosition.CenterParent;
			this.FormBorderStyle = FormBorderStyle.Fixed3D;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.ShowInTaskbar = false;
			//Sets text of form
			this.Text = "New File";

		}//InitForm

		private void AddControls()
		{
			//File Type ListView
			this.m_CFileTypeListView.View = View.LargeIcon;
			this.m_CFileTypeListView.Size = new Size(420, 165);
			this.m_CFileTypeListView.Location = new Point(12, 20);
			// Keeps the chosen type highlighted while focus is in the name or directory boxes.
			this.m_CFileTypeListView.HideSelection = false;
			this.m_CFileTypeListView.SelectedIndexChanged += new EventHandler(this.m_CFileTypeListView_SelectedIndexChanged);
			this.m_CFileTypeListView.LargeImageList = this.m_ImageList;
			this.m_CFileTypeListView.MultiSelect = false;

			//Name group box
			this.m_CNameGroupBox.Size = new Size(420, 60);
			this.m_CNameGroupBox.Location = new Point(12, 201);
			this.m_CNameGroupBox.Text = "Name";

			//Directory group box
			this.m_CDirGroupBox.Size = new Size(420, 60);
			this.m_CDirGroupBox.Location = new Point(12, 277);
			this.m_CDirGroupBox.Text = "Directory";

			//Name text box
			this.m_CNameRichTextBox.Size = new Size(397, 22);
			this.m_CNameRichTextBox.Location = new Point(10, 22);
			this.m_CNameRichTextBox.Text = this.m_NewFileName;
			// A single line, so Enter cannot add a line break to the file name.
			this.m_CNameRichTextBox.Multiline = false;

			//Add to project check box
			this.m_CIncludeCheckBox.Size = new Size(200, 20);
			this.m_CIncludeCheckBox.Location = new Point(12, 354);
			this.m_CIncludeCheckBox.Text = "Include file in current project";
			// Checked by default until a file type is selected and the rules in the selection
			// handler apply.
			this.m_CIncludeCheckBox.Checked = true;

			//Dir text box
			this.m_CDirTextBox.Size = new Size(310, 30);
			this.m_CDirTextBox.Location = new Point(10, 22);
			this.m_CDirTextBox.Text = this.m_NewFileDir;

			//Dir button
			this.m_CDirButton.Text = "Browse";
			this.m_CDirButton.Location = new Point(332, 21);
			this.m_CDirButton.Click += new EventHandler(this.m_CDirButton_Clicked);

			//OK Button
			this.m_COKButton.Text = "OK";
			this.m_COKButton.Location = new Point(260, 354);
			this.m_COKButton.Click += new EventHandler(this.m_COKButton_Clicked);

			//Cancel button
			this.m_CCancelButton.Text = "Cancel";
			this.m_CCancelButton.Location = new Point(356, 354);
			this.m_CCancelButton.Click += new EventHandler(this.m_CCancelButton_Clicked);

			//Add Controls
			this.m_CNameGroupBox.Controls.Add(this.m_CNameRichTextBox);
			this.m_CDirGroupBox.Controls.AddRange(new Control[] {this.m_CDirTextBox,this.m_CDirButton});
			this.Controls.AddRange(new Control[] {this.m_CFileTypeListView,this.m_CNameGroupBox,this.m_CDirGroupBox,this.m_COKButton,
							         this.m_CCancelButton,this.m_CIncludeCheckBox});

		}//AddControls

		private void PopulateListView()
		{
			// The second argument is an image index into m_ImageList, so this order must match the
			// order of the Images.Add calls below.
			this.m_CFileTypeListView.Items.AddRange(new ListViewItem[] {new ListViewItem("Code File",0),
							    			    new ListViewItem("Windows Form",1),
									    new ListViewItem("XML File",2),
									    new ListViewItem("Text File",3),
									    new ListViewItem("Web Form",4),
									    new ListViewItem("Web User Control",5),
									    new ListViewItem("Resource File",6)});

			//Set tags
			this.m_CFileTypeListView.Items[0].Tag = FileType.Source;
			// Items 0 and 1 share a tag. OnClosing and the selection handler tell them apart by
			// index, so reordering these items changes their behaviour.
			this.m_CFileTypeListView.Items[1].Tag = FileType.Source;
			this.m_CFileTypeListView.Items[2].Tag = FileType.Xml;
			this.m_CFileTypeListView.Items[3].Tag = FileType.Text;
			this.m_CFileTypeListView.Items[4].Tag = FileType.AspNet;
			this.m_CFileTypeListView.Items[5].Tag = FileType.WebControl;
			this.m_CFileTypeListView.Items[6].Tag = FileType.Resource;

			//Create image list from resources
			ResourceManager ResourceMgr = new ResourceManager("C#Studio3Resources",Assembly.GetExecutingAssembly());
			this.m_ImageList.ColorDepth = ColorDepth.Depth24Bit;
			// Images are added in the same order as the list items, so image index N matches item
			// N.
			this.m_ImageList.Images.Add((Image)ResourceMgr.GetObject("codefile"));
			this.m_ImageList.Images.Add((Image)ResourceMgr.GetObject("windowsform"));
			this.m_ImageList.Images.Add((Image)ResourceMgr.GetObject("xmlfile"));
			this.m_ImageList.Images.Add((Image)ResourceMgr.GetObject("textfile"));
			this.m_ImageList.Images.Add((Image)ResourceMgr.GetObject("webform"));
			this.m_ImageList.Images.Add((Image)ResourceMgr.GetObject("webusercontrol"));
			this.m_ImageList.Images.Add((Image)ResourceMgr.GetObject("resourcefile"));

			//Set size
			this.m_ImageList.ImageSize = new Size(40,40);
			this.m_ImageList.TransparentColor = Color.Transparent;

		}//PopulateListView

		private void m_COKButton_Clicked(Object sender, EventArgs e)
		{
			this.Close();

		}//m_COKButton_Clicked

		private void m_CCancelButton_Clicked(Object sender, EventArgs e)
		{
			m_Cancelled = true;
			this.Close();

		}//m_CCancelButton_Clicked

		private void m_CDirButton_Clicked(Object sender, EventArgs e)
		{
			FolderBrowserDialog ctrl = new FolderBrowserDialog();

			ctrl.ShowDialog();

			// The dialog result is not checked. An empty SelectedPath leaves the current directory
			// unchanged.
			if (ctrl.SelectedPath != "")
			{
				m_NewFileDir = ctrl.SelectedPath;
				m_CDirTextBox.Text = this.m_NewFileDir;
			}

		}//m_CDirButton_Clicked

		/// <summary>
		/// Deals with creating file. Bypassed if cancelled
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			// Declared outside the try block so the finally block can close it, even after an
			// early return.
			FileIO file = null;
			try
			{
				// Only the Cancel button sets m_Cancelled. Closing by any other route, including
				// the title-bar box, runs the checks and creates the file.
				if (!m_Cancelled)
				{
					//Verify file name
					if (m_CNameRichTextBox.Find(new Char[] {'/','\\','|',':','*','<','>','?','\"'}) != -1)
					{
						MessageBox.Show("Quotes and the following characters are invalid for file names:   / \\ * ? | < > ","Error",
							MessageBoxButtons.OK,MessageBoxIcon.Hand);
						// Cancelling the close keeps the dialog open so the user can correct the
						// name.
						e.Cancel = true;
						return;
					}

					if (m_CNameRichTextBox.Text == "")
					{
						MessageBox.Show("Please enter a name for your file.","Error",
							MessageBoxButtons.OK,MessageBoxIcon.Hand);
						e.Cancel = true;
						return;
					}

					//Veriry file type
					if (m_CFileTypeListView.SelectedItems.Count == 0)
					{
						MessageBox.Show("Please select a file type","Error",
							MessageBoxButtons.OK,MessageBoxIcon.Hand);
						e.Cancel = true;
						return;
					}

					//Get name
					m_NewFileName = this.m_CNameRichTextBox.Text;
					m_FileType =  (FileType)this.m_CFileTypeListView.SelectedItems[0].Tag;

					//Get file type and ext.
					switch ((FileType)this.m_CFileTypeListView.SelectedItems[0].Tag)
					{
						case FileType.Source:
							this.m_NewFileName += ".cs";
							// Items 0 and 1 both carry FileType.Source, so only the list index
							// tells them apart. Index 1 is "Windows Form" and sets WinForm; the
							// console "Code File" clears it.
							if (this.m_CFileTypeListView.SelectedIndices[0] != 1)  //Console
							{
								//No windows form
								m_WinForm = false;
							}
							else
							{
								//Windows form yes
								m_WinForm = true;
							}
							break;

						case FileType.Xml:
							this.m_NewFileName += ".xml";
							//No windows form
							m_WinForm = false;
							break;

						case FileType.AspNet:
							this.m_NewFileName += ".aspx";
							//No windows form
							m_WinForm = false;
							break;

						case FileType.Text:
							this.m_NewFileName += ".txt";
							//No windows form
							m_WinForm = false;
							break;

						case FileType.WebControl:
							// A "Web User Control" named "Header" becomes "Header.ascx.cs". It is
							// created with Unicode encoding in the final else branch.
							this.m_NewFileName += ".ascx.cs";
							//No windows form
							m_WinForm = false;
							break;

						case FileType.Resource:
							this.m_NewFileName += ".resources";
							//No windows form
							m_WinForm = false;
							break;
					}//switch


					// The path comes from the directory text box, which m_NewFileDir then takes, so
					// text the user typed is used. For example, "C:\src" and "Form1.cs" give
					// "C:\src\Form1.cs".
					this.m_NewFileDir = this.m_CDirTextBox.Text;
					string AbsFileName = this.m_CDirTextBox.Text + @"\" + this.m_NewFileName;

					//Check to see if file currently exists
					if (File.Exists(AbsFileName))
					{
						//Querry to overwrite
						DialogResult result = MessageBox.Show("A file currently exists with the same name. Continue?","Query",
										      MessageBoxButtons.YesNo,MessageBoxIcon.Question);
						//No
						if (result == DialogResult.No)
						{
							//Dont close
							e.Cancel = true;
							return;
						}
						else //Overwrite
						{
							//Create file
							try
							{
								//If Source
								if (this.m_FileType == FileType.Source)
								{
									//Create file and close
									file = new FileIO(this.m_CDirTextBox.Text + @"\" + this.m_NewFileName,
											  Access.CreateASCIIWrite);

								}
								else if (this.m_FileType == FileType.Xml)
								{
									//Create file and close
									file = new FileIO(this.m_CDirTextBox.Text + @"\" + this.m_NewFileName,
											  Access.CreateUTF8Write);
								}
								else if (this.m_FileType == FileType.Resource)
								{
									//Create file and close
									ResourceWriter ResourceFileWriter = new ResourceWriter(this.m_CDirTextBox.Text  + @"\" + this.m_NewFileName);
									ResourceFileWriter.Close();
								}
								else
								{
									//Create file and close
									file = new FileIO(this.m_CDirTextBox.Text + @"\" + this.m_NewFileName,
											  Access.CreateUnicodeWrite);
								}
							}
							catch
							{
								MessageBox.Show("Could not create file. Check media.","Error",
									MessageBoxButtons.OK,MessageBoxIcon.Hand);
								// The dialog still closes after this failure, so callers must
								// check FailedToCreate as well as Cancelled.
								this.m_FailedToCreate = true;
							}
						}
					}
					else //Doesnt exist
					{
						//Does directory exist
						if (!Directory.Exists(this.m_CDirTextBox.Text))
						{
							//Querry to create
							DialogResult result = MessageBox.Show("Directory " + this.m_CDirTextBox.Text +
											      " does not exist. Do you wish to create?","Query",
											      MessageBoxButtons.YesNo,MessageBoxIcon.Question);
							//Yes
							if (result == DialogResult.Yes)
							{
								//Create directory
								try
								{
									// CreateDirectory also creates any missing parent folders. On
									// success, NewFileDir takes the typed path.
									Directory.CreateDirectory(this.m_CDirTextBox.Text);
									//Set directory for dlg
									this.m_NewFileDir = this.m_CDirTextBox.Text;

								}
								catch
								{
									// e.Cancel stays true, so the file creation step below is
									// skipped and the dialog stays open.
									MessageBox.Show("Cannot create directory","Error",
										MessageBoxButtons.OK,MessageBoxIcon.Hand);
									//Dont close
									e.Cancel = true;
								}
							}
							else
							{
								//Dont close
								e.Cancel = true;
							}
						}

						//Create file
						if (!e.Cancel)
						{
							//Create file
							try
							{
								//If Source
								if (this.m_FileType == FileType.Source)
								{
									//Create file and close
									file = new FileIO(this.m_CDirTextBox.Text + @"\" + this.m_NewFileName,
											  Access.CreateASCIIWrite);

								}
								else if (this.m_FileType == FileType.Xml)
								{
									//Create file and close
									file = new FileIO(this.m_CDirTextBox.Text + @"\" + this.m_NewFileName,
											  Access.CreateUTF8Write);
								}
								else if (this.m_FileType == FileType.Resource)
								{
									// Closing a ResourceWriter with no resources still writes a
									// valid, empty .resources file. In this branch file stays
									// null.
									ResourceWriter ResourceFileWriter = new ResourceWriter(this.m_CDirTextBox.Text  + @"\" + this.m_NewFileName);
									ResourceFileWriter.Close();
								}
								else
								{
									//Create file and close
									file = new FileIO(this.m_CDirTextBox.Text + @"\" + this.m_NewFileName,
											  Access.CreateUnicodeWrite);
								}
							}
							catch
							{
								MessageBox.Show("Could not create file. Check media.","Error",
									MessageBoxButtons.OK,MessageBoxIcon.Hand);
								// The dialog still closes after this failure, so callers must
								// check FailedToCreate as well as Cancelled.
								this.m_FailedToCreate = true;
							}
						}

					}
				}//If not cancelled
			}
			finally
			{
				// This also runs after the early returns and the overwrite path, so any opened
				// FileIO is always released.
				if (file != null)
					file.CloseAll();
			}
		}//End OnClosing

		private string[] AspTemplate()
		{
			// Concatenating the '"' char places quote marks, giving lines such as <%@ Page
			// Language="C#" %>.
			string[] SourceCode = {"<%@ Page Language=" + '"' + "C#" + '"' + " %>","","<html>","\t<head>",
						       "\t\t<title>MyTitle</title>","\t\t<meta name=" + '"' + "GENERATOR" + '"' + " content=" + '"' +
						       "C#Studio Version 7.2" + '"'  + ">","\t\t<meta name=" + '"' + "CODE_LANGUAGE" + '"' + " content=" + '"' +
						       "C#" + '"'  + ">","\t</head>","\t<body>","","\t\t<form runat=server>",
						       "","\t\t</form>","","\t</body>","</html>"};

			return SourceCode;
		}
		private string[] ConsoleFileTemplate()
		{
			string[] SourceCode = {"namespace MyNamespace","{","\tusing System;","",
						       "\tpublic class MyClass","\t{","\t\tpublic static void Main(string[] Args)",
						       "\t\t{","\t\t\t//Insert your code here","\t\t}","\t}","}"};

			return SourceCode;
		}
		#endregion

		private void m_CFileTypeListView_SelectedIndexChanged(Object sender, EventArgs e)
		{
			//Determine check box state
			try
			{
				// When the selection is cleared (for example, while moving from one item to
				// another), SelectedItems is empty and indexing it throws. The empty catch then
				// leaves the check box as it was.
				switch ((FileType)this.m_CFileTypeListView.SelectedItems[0].Tag)
				{
					case FileType.Text:
						this.m_CIncludeCheckBox.Enabled = false;
						this.m_CIncludeCheckBox.Checked = false;
						break;

					case FileType.Resource:
						this.m_CIncludeCheckBox.Enabled = true;
						this.m_CIncludeCheckBox.Checked = true;
						break;

					case FileType.Xml:
						this.m_CIncludeCheckBox.Enabled = false;
						this.m_CIncludeCheckBox.Checked = false;
						break;

					// Web forms and web user controls can be added only to an Asp project.
					case FileType.AspNet:

						//Check proj type
						if (this.m_ProjectType == ProjectType.Asp)
						{
							this.m_CIncludeCheckBox.Enabled = true;
							this.m_CIncludeCheckBox.Checked = true;
						}
						else
						{
							this.m_CIncludeCheckBox.Enabled = false;
							this.m_CIncludeCheckBox.Checked = false;
						}
						break;

					case FileType.WebControl:

						//Check proj type
						if (this.m_ProjectType == ProjectType.Asp)
						{
							this.m_CIncludeCheckBox.Enabled = true;
							this.m_CIncludeCheckBox.Checked = true;
						}
						else
						{
							this.m_CIncludeCheckBox.Enabled = false;
							this.m_CIncludeCheckBox.Checked = false;
						}
						break;
					default:
						// This branch covers both Source items. In an Asp project only "Code File"
						// (index 0) may be included, and "Windows Form" may not. In other project
						// types both may be included.
						if (this.m_ProjectType == ProjectType.Asp && this.m_CFileTypeListView.SelectedIndices[0] == 0)
						{
							this.m_CIncludeCheckBox.Enabled = true;
							this.m_CIncludeCheckBox.Checked = true;
						}
						else if (this.m_ProjectType == ProjectType.Asp)
						{
							this.m_CIncludeCheckBox.Enabled = false;
							this.m_CIncludeCheckBox.Checked = false;
						}
						else
						{
							this.m_CIncludeCheckBox.Enabled = true;
							this.m_CIncludeCheckBox.Checked = true;
						}
						break;
				}

			}
			catch
			{
			}
		}//m_CFileTypeListView_SelectedIndexChanged
	}
}
