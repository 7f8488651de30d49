using System;
using System.Reflection;
using System.Resources;
using System.Drawing;
using System.Windows.Forms;

namespace TeldaLix.Dialogs
{
	/// <summary>
	/// This dialog shows the tips for today
	/// </summary>
	public class TipsDialog : Form
	{
		/// <summary>
		/// Always kept in the range 0 to m_Tips.Length - 1 so it can index m_Tips directly. It
		/// starts at 0, the first tip.
		/// </summary>
		private int m_TipNumber;
		private Button m_CNextTipButton = new Button();
		private Button m_CPreviousTipButton = new Button();
		private Button m_CCloseButton = new Button();
		private Panel m_CPanel = new Panel();
		private PictureBox m_CPictureBox = new PictureBox();
		private CheckBox m_CShowTipsCheckBox = new CheckBox();
		private Label m_CTipsLabel = new Label();
		/// <summary>
		/// The order here is the display order. Next and Previous wrap around at both ends of this
		/// array.
		/// </summary>
		private string[] m_Tips = new string[]{  "To assist in navigating large program listings, highlight a line that you wish to bookmark, and then select ADD TO FIND from the EDIT menu. You can now use find to quickly go to your bookmark.", 
												 "You can clear entries within the FIND and REPLACE boxes by right mouse clicking over the box and selecting your required option.",
												 "You do not need to save a source file before compiling, as C#Studio does this automatically.",
												 "Click on an error message to highlight its associated line.",
												 "The compile option will not be available until a file has been added to the project.",
												 "Only binary resource files can be added to the resource files folder.",
												 "A copy of your last compiler output messages can be found in C#Studio's application folder." };

		/// <summary>
		/// InitDialog must run before AddControls, because AddControls reads m_TipNumber and m_Tips
		/// to fill the label.
		/// </summary>
		public TipsDialog()
		{
			InitDialog();
			AddControls();
		}

		/// <summary>
		/// Determines the current tip number
		/// </summary>
		public int TipNumber
		{
			// standard property accessors
			get
			{
				return m_TipNumber;
			}
			// Out-of-range values wrap to the opposite end rather than throwing. With 7 tips, 7 or
			// more becomes 0 and any negative value becomes 6. Jumps larger than one step are not
			// taken modulo.
			set
			{
				// if tip number is out of range, then loop around
				if(value >= m_Tips.Length)
				{
					value = 0;
				}
				else if(value < 0)
				{
					value = m_Tips.Length - 1;
				}
                // Assigning the number also refreshes the label, so callers do not need to update
                // the text separately.
                m_TipNumber = value;

				// display required tip
				m_CTipsLabel.Text = m_Tips[m_TipNumber];
			}
		}

		/// <summary>
		/// Determines whether to display tips at startup or not
		/// </summary>
		public bool DisplayTips
		{
			// standard property accessors
			get
			{
				// The checkbox itself stores the setting; there is no separate field for it.
				return m_CShowTipsCheckBox.Checked;
			}
			set
			{
				m_CShowTipsCheckBox.Checked = value;
			}
		}

		/// <summary>
		/// Initializes the dialog
		/// </summary>
		private void InitDialog()
		{
			// set the size of the dialog
			Size = new Size(400,230);

			// set the start position
			StartPosition = FormStartPosition.CenterParent;

			// set the border to fixed 3D
			FormBorderStyle = FormBorderStyle.Fixed3D;

			// hide the minimise box
			MinimizeBox = false;

			// hide the maximise box
			MaximizeBox = false;

			// hide this form from the task bar
			ShowInTaskbar = false;

			// set the title
			Text = "Tips of the Day";
		}
		
		/// <summary>
		/// Adds the controls to the panel
		/// </summary>
		private void AddControls()
		{
			// create the resource manager for extracting the image
			ResourceManager Manager = new ResourceManager("C#Studio3Resources", Assembly.GetExecutingAssembly());

			// add the controls to the dialog
			m_CNextTipButton.Location = new Point(302,15);
			m_CNextTipButton.Text = "Next Tip";
			m_CNextTipButton.Click += new System.EventHandler(this.m_CNextTipButton_Clicked);

			m_CPreviousTipButton.Location = new Point(302,45);
			m_CPreviousTipButton.Text = "Previous Tip";
			m_CPreviousTipButton.Click += new System.EventHandler(this.m_CPreviousTipButton_Clicked);

			m_CCloseButton.Location = new Point(302,75);
			m_CCloseButton.Text = "Close";
			m_CCloseButton.Click += new System.EventHandler(this.m_CCloseButton_Clicked);

			// setup the tips
			m_CTipsLabel.Size = new Size(236,80);
			m_CTipsLabel.Location = new Point(15,64);
			m_CTipsLabel.AutoSize = false;
			// Shows the tip for the current number, which is 0 at construction. Set TipNumber
			// afterwards to start on a different tip.
			m_CTipsLabel.Text = this.m_Tips[m_TipNumber];

			// setup the check box
			m_CShowTipsCheckBox.Text = "Show tips on startup";
			m_CShowTipsCheckBox.Location = new Point(15,163);
			m_CShowTipsCheckBox.Size = new Size(200,20);
			// The default is on; the caller overrides it through DisplayTips from the saved
			// setting.
			m_CShowTipsCheckBox.Checked = true;

			// setup the panel
			m_CPanel.Size = new Size(270,135);
			m_CPanel.BackColor = Color.White;
			m_CPanel.BorderStyle = BorderStyle.Fixed3D;
			m_CPanel.Location = new Point(15,15);
			// The label is a child of the panel, so its location (15,64) is measured from the
			// panel, not from the form.
			m_CPanel.Controls.AddRange(new Control[]{m_CPictureBox,m_CTipsLabel});

			// setup the image
			m_CPictureBox.Image = (Image)Manager.GetObject("TipsOfTheDay");
			m_CPictureBox.Location = new Point(10,5);
			// AutoSize makes the picture box take the size of the resource image, so the label is
			// placed below it at y = 64.
			m_CPictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
			m_CPictureBox.BackColor = Color.White;
			
			// add controls to form
			this.Controls.AddRange(new Control[]{m_CNextTipButton,m_CPreviousTipButton,m_CCloseButton,m_CPanel,m_CShowTipsCheckBox});
		}

		/// <summary>
		/// Handles button click event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_CCloseButton_Clicked(object sender, System.EventArgs e)
		{
			// close this form
			Close();
		}

		/// <summary>
		/// Handles button click event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_CPreviousTipButton_Clicked(object sender, System.EventArgs e)
		{
			// select the previous entry
			if((m_TipNumber = m_TipNumber - 1) < 0)
			{
				// Steps backwards from the first tip to the last one. With 7 tips, index 0 becomes
				// 6.
				m_TipNumber = m_Tips.Length - 1;
			}

			// display required tip
			m_CTipsLabel.Text = m_Tips[m_TipNumber];
		}
		
		/// <summary>
		/// Handles button click event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_CNextTipButton_Clicked(object sender, System.EventArgs e)
		{
			// select the next entry
			if((m_TipNumber = m_TipNumber + 1) == m_Tips.Length)
			{
				// Steps forwards from the last tip back to the first. This relies on the index
				// never being above Length - 1 before the increment.
				m_TipNumber = 0;
			}

			// display required tip
			m_CTipsLabel.Text = m_Tips[m_TipNumber];
		}
	}
}
