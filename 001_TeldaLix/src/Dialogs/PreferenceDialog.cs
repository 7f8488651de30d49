/*
 * Builds a fixed-size preferences window whose checkboxes and two numeric text boxes hold the
 * general, editor, printing and compiler settings. Each public property reads or writes its
 * control directly, with no separate backing field. The caller sets properties before showing the
 * form and reads them back afterwards. The OK button only calls Close, so closing through it or
 * through the window's close box passes through OnClosing, which keeps the form open until tab
 * size is 2 to 8 and font size is 4 to 9.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

namespace TeldaLix.Dialogs
{
	public class PreferenceDialog : Form
	{
		/// <summary>
		/// Every control is created at field initialization, so the properties can be read or set
		/// as soon as the constructor has returned.
		/// </summary>
		private GroupBox m_CGeneralOptionsGroupBox			= new GroupBox();
		private GroupBox m_CEditorOptionsGroupBox			= new GroupBox();
		private GroupBox m_CPrintingOptionsGroupBox			= new GroupBox();
		private GroupBox m_CCompilerOptionsGroupBox			= new GroupBox();
		private CheckBox m_CCodeCompletionCheckBox				= new CheckBox();
		private CheckBox m_CLineNumbersCheckBox				= new CheckBox();
		private CheckBox m_CSyntaxHighlightCheckBox			= new CheckBox();
		private CheckBox m_CTipsOfTheDayCheckBox			= new CheckBox();
		private CheckBox m_CUnsafeCheckBox					= new CheckBox();
		private CheckBox m_CDebugCheckBox					= new CheckBox();
		private TextBox  m_CTabSizeTextBox					= new TextBox();
		private TextBox  m_CFontSizeTextBox					= new TextBox();
		private Button	 m_COKButton						= new Button();
		private Label    m_CTabSizeLabel					= new Label();
		private Label    m_CFontSizeLabel					= new Label();
		
		public PreferenceDialog()
		{
			InitForm();
			InitControls();
		}

		/// <summary>
		/// Parses the text on each read, with no range check here. Non-integer text such as "" or
		/// "6pt" makes Convert.ToInt32 throw FormatException.
		/// </summary>
		public int FontSize
		{
			get
			{
				return Convert.ToInt32(m_CFontSizeTextBox.Text);
			}
			set
			{
				m_CFontSizeTextBox.Text = value.ToString();
			}
		}

		public bool SyntaxHighlight
		{
			get
			{
				return m_CSyntaxHighlightCheckBox.Checked;
			}
			set
			{
				m_CSyntaxHighlightCheckBox.Checked = value;
			}
		}

		/// <summary>
		/// Backed by m_CCodeCompletionCheckBox, whose caption reads "Code Completion".
		/// </summary>
		public bool CodeCompletion
		{
			get
			{
				return m_CCodeCompletionCheckBox.Checked;
			}
			set
			{
				m_CCodeCompletionCheckBox.Checked = value;
			}
		}

		/// <summary>
		/// Uses the same parsing as FontSize. The setter accepts any integer, including values such
		/// as 12 that OnClosing would reject.
		/// </summary>
		public int TabSize
		{
			get
			{
				return Convert.ToInt32(m_CTabSizeTextBox.Text);
			}
			set
			{
				m_CTabSizeTextBox.Text = value.ToString();
			}
		}

		public bool LineNumbers
		{
			get
			{
				return m_CLineNumbersCheckBox.Checked;
			}
			set
			{
				m_CLineNumbersCheckBox.Checked = value;
			}
		}

		public bool TipsOfTheDay
		{
			get
			{
				return m_CTipsOfTheDayCheckBox.Checked;
			}
			set
			{
				m_CTipsOfTheDayCheckBox.Checked = value;
			}
		}

		public bool UnsafeKeyword
		{
			get
			{
				return m_CUnsafeCheckBox.Checked;
			}
			set
			{
				m_CUnsafeCheckBox.Checked = value;
			}
		}

		public bool DebugSwitch
		{
			get
			{
				return m_CDebugCheckBox.Checked;
			}
			set
			{
				m_CDebugCheckBox.Checked = value;
			}
		}
		private void InitForm()
		{
			this.Size = new Size(288,475);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.ShowInTaskbar = false;
			this.MinimizeBox = false;
			this.MaximizeBox = false;

            this.Text = "Preferences";
		}
		/// <summary>
		/// Locations inside a group box are relative to that box, so checkboxes can share (10,22)
		/// or (10,20) because each sits in a different group. The defaults set here are tab 2 and
		/// font 6, with highlighting, completion, tips and line numbers on and unsafe and debug
		/// off.
		/// </summary>
		private void InitControls()
		{
			m_CGeneralOptionsGroupBox.Size = new Size(250,58);
			m_CGeneralOptionsGroupBox.Location =  new Point(15,10);
			m_CGeneralOptionsGroupBox.Text = "General Options";

			m_CEditorOptionsGroupBox.Size = new Size(250,115);
			m_CEditorOptionsGroupBox.Location =  new Point(15,81);
			m_CEditorOptionsGroupBox.Text = "Editor Options";

			m_CPrintingOptionsGroupBox.Size = new Size(250,85);
			m_CPrintingOptionsGroupBox.Location =  new Point(15,211);
			m_CPrintingOptionsGroupBox.Text = "Printing Options";
		
			m_CCompilerOptionsGroupBox.Size = new Size(250,70);
			m_CCompilerOptionsGroupBox.Location =  new Point(15,311);
			m_CCompilerOptionsGroupBox.Text = "Compiler Options";

			m_CTabSizeLabel.AutoSize = true;
			m_CTabSizeLabel.Location = new Point(25,81);
			m_CTabSizeLabel.Text = "Tab size";

			m_CTabSizeTextBox.AutoSize = true;
			m_CTabSizeTextBox.Text = "2";
			m_CTabSizeTextBox.Location = new Point(10,78);
			m_CTabSizeTextBox.Width = 13;

			m_CSyntaxHighlightCheckBox.Location = new Point(10,22);
			m_CSyntaxHighlightCheckBox.Size = new Size(200,20);
			m_CSyntaxHighlightCheckBox.Text = "Syntax Highlighting";
			m_CSyntaxHighlightCheckBox.Checked = true;

			m_CTipsOfTheDayCheckBox.Location = new Point(10,22);
			m_CTipsOfTheDayCheckBox.Size = new Size(200,20);
			m_CTipsOfTheDayCheckBox.Text = "Display Tips";
			m_CTipsOfTheDayCheckBox.Checked = true;

			m_CCodeCompletionCheckBox.Location = new Point(10,50);
			m_CCodeCompletionCheckBox.Size = new Size(200,20);
			m_CCodeCompletionCheckBox.Text = "Code Completion";
			m_CCodeCompletionCheckBox.Checked = true;

			m_CLineNumbersCheckBox.Location = new Point(10,20);
			m_CLineNumbersCheckBox.Size = new Size(200,20);
			m_CLineNumbersCheckBox.Text = "Line numbers";
			m_CLineNumbersCheckBox.Checked = true;

			m_CUnsafeCheckBox.Location = new Point(10,20);
			m_CUnsafeCheckBox.Size = new Size(200,20);
			m_CUnsafeCheckBox.Text = "Allow use of unsafe keyword";
			m_CUnsafeCheckBox.Checked = false;

			m_CDebugCheckBox.Location = new Point(10,45);
			m_CDebugCheckBox.Size = new Size(200,20);
			m_CDebugCheckBox.Text = "Create debug info";
			m_CDebugCheckBox.Checked = false;

			m_CFontSizeTextBox.AutoSize = true;
			m_CFontSizeTextBox.Text = "6";
			m_CFontSizeTextBox.Location = new Point(10,48);
			m_CFontSizeTextBox.Width = 13;

			m_CFontSizeLabel.AutoSize = true;
			m_CFontSizeLabel.Text = "Font size";
			m_CFontSizeLabel.Location = new Point(25,51);


			// A control appears only after it is added to a group's Controls collection. The
			// groups themselves join the form on the last line.
			m_CEditorOptionsGroupBox.Controls.AddRange(new Control[] {m_CSyntaxHighlightCheckBox,m_CCodeCompletionCheckBox
																	 ,m_CTabSizeTextBox,m_CTabSizeLabel});
			m_CPrintingOptionsGroupBox.Controls.AddRange(new Control[] {
																		m_CLineNumbersCheckBox,m_CFontSizeTextBox,m_CFontSizeLabel
																	   });

			m_CGeneralOptionsGroupBox.Controls.AddRange(new Control[] {m_CTipsOfTheDayCheckBox});

			m_CCompilerOptionsGroupBox.Controls.AddRange(new Control[] {m_CUnsafeCheckBox, m_CDebugCheckBox});

			m_COKButton.Location = new Point(100,398);
			m_COKButton.Text = "OK";
			m_COKButton.Click+=new EventHandler(m_COKButton_Clicked);

			this.Controls.AddRange(new Control[] {m_CGeneralOptionsGroupBox, m_CEditorOptionsGroupBox, m_CPrintingOptionsGroupBox, m_CCompilerOptionsGroupBox, m_COKButton});
		}


		/// <summary>
		/// A failed parse leaves the value at 0, so bad text fails the range test below instead of
		/// throwing.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);
			
			int iTabSize = 0;
			int iFontSize = 0;

			try
			{
				iTabSize = Convert.ToInt32(this.m_CTabSizeTextBox.Text);
			}
			catch {}

			try
			{
				iFontSize = Convert.ToInt32(this.m_CFontSizeTextBox.Text);
			}
			catch {}

			// For example, "10" parses to 10, which is above 8, so the message shows and Cancel
			// keeps the form open.
			if(iTabSize > 8 || iTabSize < 2)
			{
				MessageBox.Show("Please enter a valid tab size ( 2 - 8 )", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				e.Cancel = true;
			}

			// This check runs independently of the tab check, so when both values are invalid two
			// message boxes appear in turn.
			if(iFontSize > 9 || iFontSize < 4)
			{
				MessageBox.Show("Please enter a valid font size ( 4 - 9 )", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				e.Cancel = true;
			}
		}


		
		/// <summary>
		/// Close raises OnClosing, which may cancel it, so clicking OK does not always close the
		/// form.
		/// </summary>
		private void m_COKButton_Clicked(object sender, EventArgs e)
		{
			this.Close();
		}
	}
}
