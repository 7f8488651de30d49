using System;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.ComponentModel;

namespace TeldaLix.Dialogs
{
	/// <summary>
	/// This class is the class for the option message dialog, which allows
	/// the user to specify if they would like to view this message
	/// the next time it is brought up
	/// </summary>
	public class OptionMessageDialog : Form
	{
		private System.Windows.Forms.Button m_COKButton;
		private System.Windows.Forms.CheckBox m_CViewCheckBox;
		private System.Windows.Forms.Label m_CMessageLabel;




		/// <summary>
		/// Initializes a new instance of the OptionMessageDialog
		/// </summary>
		public OptionMessageDialog()
		{
			this.InitializeComponent();
			this.AdditionalInitialization();

		}

		/// <summary>
		/// Initializes a new instance of the OptionMessageDialog, specifying the text
		/// of the m_CMessageLabel
		/// </summary>
		public OptionMessageDialog(string Text)
		{
			this.InitializeComponent();
			this.AdditionalInitialization();
			// Set after InitializeComponent because the label exists only then. The parameter
			// hides Form.Text, so this sets the message, and the caption stays "Information".
			this.m_CMessageLabel.Text = Text;
		}

		#region Public Properties
		/// <summary>
		/// Determines the mode of the check box. True if the dialog needs to display,
		/// false if the user does not want to see the dialog again
		/// </summary>
		/// <value>A boolean value</value>
		public bool Display
		{
			get
			{
				// Display is the inverse of the "Do not show this message again" box. Ticking the
				// box makes Display false.
				return !this.m_CViewCheckBox.Checked;
			}
			set
			{
				this.m_CViewCheckBox.Checked = !value;
			}
		}
		#endregion

		/// <summary>
		/// Cleans up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Creates the controls manually, without the aid of the designer
		/// </summary>
		private void InitializeComponent()
		{
			this.m_COKButton = new System.Windows.Forms.Button();
			this.m_CViewCheckBox = new System.Windows.Forms.CheckBox();
			this.m_CMessageLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//m_COKButton
			this.m_COKButton.Name = "m_COKButton";
			this.m_COKButton.TabIndex = 2;
			this.m_COKButton.Text = "OK";
			this.m_COKButton.Size = new Size(72,24);
			this.m_COKButton.Location = new Point(248,88);
			//m_CViewCheckBox
			this.m_CViewCheckBox.Name = "m_CViewCheckBox";
			this.m_CViewCheckBox.TabIndex = 1;
			this.m_CViewCheckBox.Text = "Do not show this message again";
			this.m_CViewCheckBox.Size = new Size(192,16);
			this.m_CViewCheckBox.Checked = false;
			this.m_CViewCheckBox.Location = new Point(16,88);
			//m_CMessageLabel
			this.m_CMessageLabel.Name = "m_CMessageLabel";
			this.m_CMessageLabel.Location = new Point(16,16);
			this.m_CMessageLabel.Size = new Size(304,55);
			this.m_CMessageLabel.TabIndex = 3;
			//OptionMessageDialog
			this.Text = "Information";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Size = new Size(345,156);
			this.ShowInTaskbar = false;
			this.Name = "OptionMessageDialog";
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.Controls.AddRange(new Control[] {this.m_COKButton,this.m_CViewCheckBox,this.m_CMessageLabel});
			this.ResumeLayout(false);
		}
		#endregion

		private void AdditionalInitialization()
		{
			//Hookup event handlers
			this.m_COKButton.Click += new EventHandler(this.m_COKButton_Clicked);
		}//AdditionalInitialization

		private void m_COKButton_Clicked(Object sender, EventArgs e)
		{
			// OK only closes and sets no DialogResult, so the user's choice is carried by Display.
			this.Close();
		}//m_COKButton_Clicked
	}
}
