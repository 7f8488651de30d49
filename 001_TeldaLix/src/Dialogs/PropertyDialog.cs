/*
 * Collects a project's type, name, source and output directories, and icon in a fixed dialog. The
 * confirmed values are kept in string fields, which the public properties return. The type radio
 * buttons enable or disable groups through their CheckedChanged handlers. Once FilesInProject is
 * positive, OnPaint also prevents switching between ASP.NET and the other three types. Name edits
 * only update the subdirectory checkbox caption until OnClosing validates the name and directories
 * and offers to create missing folders. On success, OnClosing commits the text boxes into the
 * fields, appending the project name when the subdirectory option is checked. New resets the icon,
 * type and subdirectory option so the dialog can be reused.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.IO;

namespace TeldaLix.Dialogs
{
	public class PropertyDialog : Form
	{
		private GroupBox m_CProjectTypeGroupBox					= new GroupBox();
		private GroupBox m_CProjectNameGroupBox					= new GroupBox();
		private GroupBox m_CProjectDirGroupBox					= new GroupBox();
		private GroupBox m_CProjectOutputDirGroupBox			= new GroupBox();
		private GroupBox m_CProjectIconGroupBox					= new GroupBox();
		private RadioButton m_CDotNetExeRadioButton				= new RadioButton();
		private RadioButton m_CWinExeRadioButton				= new RadioButton();
		private RadioButton m_CDllRadioButton					= new RadioButton();
		private RadioButton m_CAspNetRadioButton				= new RadioButton();
		private RichTextBox m_CProjectNameRichTextBox			= new RichTextBox();
		private TextBox	m_CProjectDirTextBox					= new TextBox();
		private TextBox m_CProjectOutputDirTextBox				= new TextBox();
		/// <summary>
		/// These are committed values. They change only through the setters, the Browse and Change
		/// handlers, or a successful OnClosing, not on each keystroke.
		/// </summary>
		private string m_ProjectName							= "My Project";
		private string m_ProjectDir								= Environment.CurrentDirectory;
		private string m_ProjectOutputDir						= Environment.CurrentDirectory;
		/// <summary>
		/// m_ProjectIcon holds a compiler switch such as "/win32icon:C:\icons\app.ico" built from
		/// the icon path. Both fields stay empty until an icon is chosen, and New clears them
		/// again.
		/// </summary>
		private string m_ProjectIcon							= "";
		private string m_IconFileName							= "";
		private Button m_CProjectDirButton						= new Button();
		private Button m_CProjectOutputDirButton				= new Button();
		private Button m_COKButton								= new Button();
		private Button m_CIconChangeButton						= new Button();
		private CheckBox m_CCreateSubDirectoryCheckBox			= new CheckBox();
		private PictureBox m_CIconPictureBox					= new PictureBox();

		/// <summary>
		/// Only OnPaint reads this value. At zero, every project type stays selectable.
		/// </summary>
		private int m_FilesInProject							= 0;

		public PropertyDialog()
		{
			InitForm();
			InitControls();
		}

		public bool AutoCreateSubDir
		{
			get
			{
				return m_CCreateSubDirectoryCheckBox.Checked;
			}
			set
			{
				m_CCreateSubDirectoryCheckBox.Checked = value;
			}
		}
		/// <summary>
		/// Setting the name also refreshes the name box and the checkbox caption; for example,
		/// "Demo" gives "Create subdir Demo".
		/// </summary>
		public string ProjectName
		{
			get
			{
				return m_ProjectName;
			}
			set
			{
				m_ProjectName = value;
				m_CProjectNameRichTextBox.Text = m_ProjectName;
				m_CCreateSubDirectoryCheckBox.Text = "Create subdir " + m_ProjectName;
			}
		}
		/// <summary>
		/// The setter shows the path in the text box. OnClosing later copies the box back into the
		/// field, so user edits reach the getter only after a successful close.
		/// </summary>
		public string ProjectDir
		{
			get
			{
				return m_ProjectDir;
			}
			set
			{
				m_ProjectDir = value;
				m_CProjectDirTextBox.Text = m_ProjectDir;
			}
		}
		public string ProjectOutputDir
		{
			get
			{
				return m_ProjectOutputDir;
			}
			set
			{
				m_ProjectOutputDir = value;
				m_CProjectOutputDirTextBox.Text = m_ProjectOutputDir;
			}
		}
		/// <summary>
		/// This is read-only. It is set together with m_IconFileName by the IconFileName setter or
		/// by the Change button.
		/// </summary>
		public string ProjectIcon
		{
			get
			{
				return m_ProjectIcon;
			}
		}
		public string IconFileName
		{
			get
			{
				return m_IconFileName;
			}
			// A path that does not exist is ignored and leaves all three icon fields unchanged. An
			// existing file that is not a readable image makes Image.FromFile throw before any
			// field is set.
			set
			{
				if(File.Exists(value) == true)
				{
					m_ProjectIcon = "/win32icon:"+value;
					m_CIconPictureBox.Image = System.Drawing.Image.FromFile(value);
					m_IconFileName = value;
				}
			}
		}
		/// <summary>
		/// The four type properties map to radio buttons in one group box, so setting one true
		/// unchecks the others. Setting one false can leave none checked.
		/// </summary>
		public bool DotNetExe
		{
			get
			{
				return m_CDotNetExeRadioButton.Checked;
			}
			set
			{
				m_CDotNetExeRadioButton.Checked = value;
			}
		}
		public bool WinExe
		{
			get
			{
				return m_CWinExeRadioButton.Checked;
			}
			set
			{
				m_CWinExeRadioButton.Checked = value;
			}
		}
		public bool Dll
		{
			get
			{
				return m_CDllRadioButton.Checked;
			}
			set
			{
				m_CDllRadioButton.Checked = value;
			}
		}
		public bool AspNet
		{
			get
			{
				return m_CAspNetRadioButton.Checked;
			}
			set
			{
				m_CAspNetRadioButton.Checked = value;
			}
		}


		/// <summary>
		/// This value is write-only and takes effect at the next repaint.
		/// </summary>
		public int FilesInProject
		{
			set
			{
				m_FilesInProject = value;
			}
		}

		/// <summary>
		/// Runs on every paint. With files present, the checked family stays selectable and the
		/// other is disabled. For example, FilesInProject = 3 with Windows application checked
		/// disables only ASP.NET, while ASP.NET checked disables the three others. With no files,
		/// every type is enabled.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if(m_FilesInProject > 0)
			{
				if(m_CDotNetExeRadioButton.Checked == true ||
					m_CWinExeRadioButton.Checked == true ||
					m_CDllRadioButton.Checked == true)
				{
					m_CAspNetRadioButton.Enabled = false;
					m_CDotNetExeRadioButton.Enabled = true;
					m_CWinExeRadioButton.Enabled = true;
					m_CDllRadioButton.Enabled = true;
				}
				else
				{
					m_CWinExeRadioButton.Enabled = false;
					m_CDllRadioButton.Enabled = false;
					m_CDotNetExeRadioButton.Enabled = false;
					m_CAspNetRadioButton.Enabled = true;
				}
			}
			else
			{
				m_CWinExeRadioButton.Enabled = true;
				m_CDllRadioButton.Enabled = true;
				m_CDotNetExeRadioButton.Enabled = true;
				m_CAspNetRadioButton.Enabled = true;
			}
		}

		private void InitForm()
		{
			this.Size = new Size(450,500);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			ShowInTaskbar = false;
            this.Text = "Project Properties";
		}
		/// <summary>
		/// Child coordinates are relative to their group box, so the two directory groups can both
		/// place a text box at (10,22) and a Browse button at (332,21).
		/// </summary>
		private void InitControls()
		{
			m_CCreateSubDirectoryCheckBox.Location = new Point(175,396);
			m_CCreateSubDirectoryCheckBox.Text = "Create subdir ";
			m_CCreateSubDirectoryCheckBox.Size = new Size(255,20);
			//
			//GroupBoxes are passive Containers
			//
			m_CProjectTypeGroupBox.Size = new Size(420,145);
			m_CProjectTypeGroupBox.Location =  new Point(12,12);
			m_CProjectTypeGroupBox.Text = "Project Type";
			m_CProjectNameGroupBox.Size = new Size(420,60);
			m_CProjectNameGroupBox.Location =  new Point(12,170);
			m_CProjectNameGroupBox.Text = "Project Name";
			m_CProjectDirGroupBox.Size = new Size(420,60);
			m_CProjectDirGroupBox.Location =  new Point(12,246);
			m_CProjectDirGroupBox.Text = "Project Directory";
			m_CProjectOutputDirGroupBox.Size = new Size(420,60);
			m_CProjectOutputDirGroupBox.Location =  new Point(12,321);
			m_CProjectOutputDirGroupBox.Text = "EXE/DLL directory";
			m_CProjectIconGroupBox.Size = new Size(155,60);
			m_CProjectIconGroupBox.Location =  new Point(12,396);
			m_CProjectIconGroupBox.Text = "Application Icon";
			//
			//RadioButtons
			//
			m_CDotNetExeRadioButton.Location = new Point(10,20);
			m_CDotNetExeRadioButton.Size = new Size(250,20);
			m_CDotNetExeRadioButton.Text = "Console application";
			// The handler is attached before Checked is set so that it runs for this initial
			// selection.
			m_CDotNetExeRadioButton.CheckedChanged+=new EventHandler(m_CDotNetExeRadioButton_Changed);
			m_CDotNetExeRadioButton.Checked = true;

			m_CWinExeRadioButton.Location = new Point(10,53);
			m_CWinExeRadioButton.Size = new Size(250,20);
			m_CWinExeRadioButton.Text = "Windows application";
			m_CWinExeRadioButton.CheckedChanged+=new EventHandler(m_CWinExeRadioButton_Changed);

			m_CDllRadioButton.Location = new Point(10,84);
			m_CDllRadioButton.Size = new Size(250,20);
			m_CDllRadioButton.Text = "Dynamic Link Library";
			m_CDllRadioButton.CheckedChanged+=new EventHandler(m_CDllRadioButton_Changed);

			m_CAspNetRadioButton.Location = new Point(10,115);
			m_CAspNetRadioButton.Size = new Size(250,20);
			m_CAspNetRadioButton.Text = "ASP.NET application";
			m_CAspNetRadioButton.CheckedChanged+=new EventHandler(m_CAspNetRadioButton_Changed);
			//
			//RichTextBox
			//
			m_CProjectNameRichTextBox.Size = new Size(397,22);
			m_CProjectNameRichTextBox.Location = new Point(10,22);
			m_CProjectNameRichTextBox.Text = m_ProjectName;
			m_CProjectNameRichTextBox.Multiline = false;
			m_CProjectNameRichTextBox.TextChanged+=new EventHandler(m_CProjectNameRichTextBox_TextChanged);

			m_CProjectDirTextBox.Size = new Size(310,30);
			m_CProjectDirTextBox.Location = new Point(10,22);
			m_CProjectDirTextBox.Text = m_ProjectDir;
			m_CProjectDirButton.Text = "Browse";
			m_CProjectDirButton.Location = new Point(332,21);
			m_CProjectDirButton.Click+=new EventHandler(m_CProjectDirButton_Clicked);

			m_CProjectOutputDirTextBox.Size= new Size(310,30);
			m_CProjectOutputDirTextBox.Location= new Point(10,22);
			m_CProjectOutputDirTextBox.Text = m_ProjectOutputDir;
			m_CProjectOutputDirButton.Text = "Browse";
			m_CProjectOutputDirButton.Location= new Point(332,21);
			m_CProjectOutputDirButton.Click+=new EventHandler(m_CProjectOutputDirButton_Clicked);
			//
			//Icon PictureBox
			//
			m_CIconPictureBox.Size = new Size(32,32);
			m_CIconPictureBox.Location = new Point(10,17);
			m_CIconPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			// The default image comes from the executing assembly's resource set under the key
			// "exe". New reloads it the same way.
			ResourceManager resMgr =  new ResourceManager("C#Studio3Resources", Assembly.GetExecutingAssembly());
			m_CIconPictureBox.Image =  (Image) resMgr.GetObject("exe");
			m_CIconPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
			//
			//Buttons
			//
			m_CIconChangeButton.Location = new Point(66,22);
			m_CIconChangeButton.Text = "Change";
			m_CIconChangeButton.Click+=new EventHandler(m_CIconChangeButton_Clicked);

			m_COKButton.Text = "OK";
			m_COKButton.Location = new Point(344,435);
			m_COKButton.Click+=new EventHandler(m_COKButton_Clicked);
			//
			//Add Controls to their groupboxes
			//
			m_CProjectNameGroupBox.Controls.Add(m_CProjectNameRichTextBox);
			m_CProjectDirGroupBox.Controls.AddRange(new Control[] {m_CProjectDirTextBox, m_CProjectDirButton});
			m_CProjectOutputDirGroupBox.Controls.AddRange(new Control[] {m_CProjectOutputDirTextBox, m_CProjectOutputDirButton});
			m_CProjectIconGroupBox.Controls.AddRange(new Control[] {m_CIconPictureBox, m_CIconChangeButton});
			m_CProjectTypeGroupBox.Controls.AddRange(new Control[] {m_CDotNetExeRadioButton, m_CWinExeRadioButton, m_CDllRadioButton, m_CAspNetRadioButton});
			//
			//Add Controls to the form
			//
			this.Controls.AddRange(new Control[] {m_CCreateSubDirectoryCheckBox, m_CProjectTypeGroupBox, m_CProjectNameGroupBox, m_CProjectDirGroupBox, m_CProjectOutputDirGroupBox, m_CProjectIconGroupBox, m_COKButton });
		}


		private void m_COKButton_Clicked(object sender, EventArgs e)
		{
			this.Close();
		}	
		/// <summary>
		/// The selection is kept only when a non-empty path comes back from the picker. Otherwise
		/// the field and text box are left as they were.
		/// </summary>
		private void m_CProjectDirButton_Clicked(object sender, EventArgs e)
		{
			FolderBrowserDialog folderDlg = new FolderBrowserDialog();
			
			folderDlg.ShowDialog();
			if(folderDlg.SelectedPath != "")
			{
				m_ProjectDir = folderDlg.SelectedPath;
				m_CProjectDirTextBox.Text = m_ProjectDir;
			}
		}


		/// <summary>
		/// Only the caption follows typing. m_ProjectName itself is updated in OnClosing.
		/// </summary>
		private void m_CProjectNameRichTextBox_TextChanged(object sender, EventArgs e)
		{
			m_CCreateSubDirectoryCheckBox.Text = "Create subdir " + m_CProjectNameRichTextBox.Text;
		}

		private void m_CProjectOutputDirButton_Clicked(object sender, EventArgs e)
		{
			FolderBrowserDialog folderDlg = new FolderBrowserDialog();
			
			folderDlg.ShowDialog();
			if(folderDlg.SelectedPath != "")
			{
				m_ProjectOutputDir = folderDlg.SelectedPath;
				m_CProjectOutputDirTextBox.Text = m_ProjectOutputDir;
			}		
		}

		/// <summary>
		/// Sets the same three icon fields as the IconFileName setter, but only after the dialog
		/// returns OK.
		/// </summary>
		private void m_CIconChangeButton_Clicked(object sender, EventArgs e)
		{
			OpenFileDialog fileDlg = new OpenFileDialog();

			fileDlg.Filter = "Icon files (*.ico)|*.ico";
			if(fileDlg.ShowDialog() == DialogResult.OK)
			{
				m_ProjectIcon = "/win32icon:"+fileDlg.FileName;
				m_CIconPictureBox.Image = System.Drawing.Image.FromFile(fileDlg.FileName);
				m_IconFileName = fileDlg.FileName;
			}
		}

		/// <summary>
		/// Each handler fires on both check and uncheck and acts only for the button becoming
		/// checked. Console and Windows enable the icon and output groups, DLL disables only the
		/// icon group, and ASP.NET disables both.
		/// </summary>
		private void m_CDotNetExeRadioButton_Changed(object sender, EventArgs e)
		{
			if(m_CDotNetExeRadioButton.Checked)
			{
				m_CProjectIconGroupBox.Enabled = true;
				m_CProjectOutputDirGroupBox.Enabled = true;
			}
		}
		private void m_CWinExeRadioButton_Changed(object sender, EventArgs e)
		{
			if(m_CWinExeRadioButton.Checked)
			{
				m_CProjectIconGroupBox.Enabled = true;
				m_CProjectOutputDirGroupBox.Enabled = true;
			}
		}
		private void m_CAspNetRadioButton_Changed(object sender, EventArgs e)
		{
			if(m_CAspNetRadioButton.Checked)
			{
				m_CProjectIconGroupBox.Enabled = false;
				m_CProjectOutputDirGroupBox.Enabled = false;
			}
		}
		private void m_CDllRadioButton_Changed(object sender, EventArgs e)
		{
			if(m_CDllRadioButton.Checked)
			{
				m_CProjectIconGroupBox.Enabled = false;
				m_CProjectOutputDirGroupBox.Enabled = true;
			}
		}

		/// <summary>
		/// The name checks form one else-if chain, so at most one name message shows. The two
		/// directory checks then run regardless, so a rejected name can still be followed by
		/// directory prompts, and any of them can set Cancel.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
            // RichTextBox.Find with a char array returns the index of the first listed character,
            // or -1 if none is found. For example, "my:proj" returns 2 and cancels the close.
            if (m_CProjectNameRichTextBox.Find(new char[] { '/', '\\', '|', ':', '*', '<', '>', '?', '\"' }) != -1)
			{
				MessageBox.Show("Quotes and the following characters are invalid for file names:   / \\ * ? | < > ", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				e.Cancel = true;
			}
			else if (m_CProjectNameRichTextBox.Text == "")
			{
				MessageBox.Show("Please enter a name for your project.", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				e.Cancel = true;
			}
			else if (File.Exists(m_CProjectDirTextBox.Text + "\\" + m_CProjectNameRichTextBox.Text + ".prj") && m_ProjectName != m_CProjectNameRichTextBox.Text )
			{
				this.DialogResult = MessageBox.Show("This project already exists. Do you wish to continue?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
				if (this.DialogResult == DialogResult.No)
				{
					e.Cancel = true;
				}
				else
				{
					m_ProjectName = m_CProjectNameRichTextBox.Text;
				}
			}
			else
			{
				m_ProjectName = m_CProjectNameRichTextBox.Text;
			}
			
			// Only the base directory in the box is checked and created. The subdirectory appended
			// below is not created here. Declining, or a failed CreateDirectory, cancels the
			// close.
			if (!Directory.Exists(m_CProjectDirTextBox.Text))
			{
				DialogResult dr;

				dr = MessageBox.Show("Directory " + m_CProjectDirTextBox.Text + " does not exist. Do you wish to create?", "Query", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

				if(dr == DialogResult.Yes)
				{
					try
					{
						Directory.CreateDirectory(m_CProjectDirTextBox.Text);
					}
					catch
					{
						MessageBox.Show("Cannot create directory", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
						e.Cancel = true;
					}
				}
				else
					e.Cancel = true;
			}
		
			if (!Directory.Exists(m_CProjectOutputDirTextBox.Text))
			{
				DialogResult dr;

				dr = MessageBox.Show("Directory " + m_CProjectOutputDirTextBox.Text + " does not exist. Do you wish to create?", "Query", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

				if(dr == DialogResult.Yes)
				{
					try
					{
						Directory.CreateDirectory(m_CProjectOutputDirTextBox.Text);
					}
					catch
					{
						MessageBox.Show("Cannot create directory", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
						e.Cancel = true;
					}
				}
				else
					e.Cancel = true;
			}

			// Fields are committed only when nothing cancelled the close. For example, C:\Work and
			// C:\Out with name Demo and the option checked give C:\Work\Demo and C:\Out\Demo.
			if (!e.Cancel)
			{
				m_ProjectOutputDir = m_CProjectOutputDirTextBox.Text;
				m_ProjectDir = m_CProjectDirTextBox.Text;

				if (m_CCreateSubDirectoryCheckBox.Checked)
				{
					m_ProjectDir = m_ProjectDir + "\\" + m_ProjectName;
					m_ProjectOutputDir = m_ProjectOutputDir  + "\\" + m_ProjectName;
				}
			}
		}

		/// <summary>
		/// Resets the icon, type and subdirectory option but leaves the name and directories
		/// unchanged. The icon group is enabled directly rather than relying on the console handler
		/// firing.
		/// </summary>
		public void New()
		{
			
			ResourceManager resMgr =  new ResourceManager("C#Studio3Resources", Assembly.GetExecutingAssembly());
			m_ProjectIcon = "";
			m_IconFileName = "";
			m_CIconPictureBox.Image =  (Image) resMgr.GetObject("exe");
			m_CDotNetExeRadioButton.Checked = true;
			m_CProjectIconGroupBox.Enabled = true;
			m_CCreateSubDirectoryCheckBox.Checked = false;
		}
	}
}
