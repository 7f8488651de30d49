using System;
using System.Drawing;
using System.Windows.Forms;

namespace TeldaLix.FormControls {
	internal class Welcome : Panel {

		#region Data Members

		private const int TOP_PADDING = 30;
		private const int BOTTOM_PADDING = 100;
		private const int BUTTON_SPACE_PADDING = 15;
		/// <summary>
		/// Padding changes take effect only on the next resize.
		/// </summary>
		private int m_LeftPadding = 5, m_RightPadding = 5;
		private PictureBox m_Header = new PictureBox();
		private PictureBox m_Footer = new PictureBox();
		private PictureBox m_Welcome = new PictureBox();
		private Button m_NewBtn = new Button();
		private Button m_OpenBtn = new Button();
		private Button m_ClearBtn = new Button();
		private ListGrid m_ListGrid = new ListGrid();
		private string m_File = "";

		#endregion

		#region Event Hookups

		public event FileSelectedEventHandler FileSelected;

		#endregion

		#region Public Props

		/// <summary>
		/// Get and sets the selected file path
		/// </summary>
		public string File{
			get{
				return m_File;
			}
			set{
				m_File = value;
			}
		}

		/// <summary>
		/// Get and sets the open project button
		/// </summary>
		public Button OpenProject{
			get{
				return m_OpenBtn;
			}
			// Replacing the button does not add the new one to Controls or move the old one out,
			// so layout keeps using whichever is stored.
			set{
				m_OpenBtn = value;
			}
		}

		/// <summary>
		/// Get and sets the new project button
		/// </summary>
		public Button NewProject{
			get{
				return m_NewBtn;
			}
			set{
				m_NewBtn = value;
			}
		}

		/// <summary>
		/// Gets and sets the left padding
		/// </summary>
		public int LeftPadding{
			get{
				return m_LeftPadding;
			}
			set{
				m_LeftPadding = value;
			}
		}

		/// <summary>
		/// Gets and sets the right padding
		/// </summary>
		public int RightPadding{
			get{
				return m_RightPadding;
			}
			set{
				m_RightPadding = value;
			}
		}

		/// <summary>
		/// Gets and sets the header image
		/// </summary>
		public Image HeaderImage{
			get{
				return m_Header.Image;
			}
			set{
				m_Header.Image = value;
			}
		}

		/// <summary>
		/// Gets and sets the footer image
		/// </summary>
		public Image FooterImage{
			get{
				return m_Footer.Image;
			}
			set{
				m_Footer.Image = value;
			}
		}

		/// <summary>
		/// Gets and sets the top image
		/// </summary>
		public Image WelcomeImage{
			get{
				return m_Welcome.Image;
			}
			set{
				m_Welcome.Image = value;
			}
		}

		/// <summary>
		/// Gets and sets the list
		/// </summary>
		public string[] Items{
			get{
				return m_ListGrid.Items;
			}
			set{
				m_ListGrid.Items = value;
			}
		}

		#endregion

		#region Init Controls

		public Welcome(){

			this.Dock = DockStyle.Fill;
			this.BackColor = Color.White;

			InitControls();

		}

		/// <summary>
		/// Initializes all child controls
		/// </summary>
		private void InitControls(){

			#region Init All Controls

			//Welcome Header
			m_Header.Location = new Point(0, 0);
			m_Header.SizeMode = PictureBoxSizeMode.StretchImage;
			// The panel's width here is its size before docking fills the parent; OnSizeChanged
			// sets the real widths later.
			m_Header.Width = this.Width;

			m_Footer.SizeMode = PictureBoxSizeMode.StretchImage;
			m_Footer.Width = this.Width;

			//Welcome
			m_Welcome.Location = new Point(0, m_Header.Height);
			m_Welcome.SizeMode = PictureBoxSizeMode.AutoSize;

			//New Project Btn
			m_NewBtn.BackColor = Color.Silver;
			m_NewBtn.Text = "New Project";
			// Button widths reuse BOTTOM_PADDING (100) rather than a width constant.
			m_NewBtn.Width = BOTTOM_PADDING;

			//Open Project Btn
			m_OpenBtn.BackColor = Color.Silver;
			m_OpenBtn.Text = "Open Project";
			m_OpenBtn.Width = BOTTOM_PADDING;

			//Clear List
			m_ClearBtn.BackColor = Color.Silver;
			m_ClearBtn.Text = "Clear Project List";
			m_ClearBtn.Width = BOTTOM_PADDING;
			m_ClearBtn.Click += new EventHandler(m_ClearBtn_Clicked);

			m_ListGrid.SelectedProject += new SelectedProjectEventHandler(m_ListGrid_ProjectSelected);

			this.Controls.AddRange(new Control[] {m_Header, m_Footer, m_Welcome, m_NewBtn, m_OpenBtn, m_ClearBtn, m_ListGrid});

			#endregion

		}

		#endregion

		#region Events

		/// <summary>
		/// Re-sizes all virtual panels
		/// </summary>
		protected override void OnSizeChanged(EventArgs e) {

			// Footer is pinned to the bottom edge on every resize; its height comes from its image
			// settings, so the top is recomputed from the current panel height.
			m_Footer.Top = this.Height - m_Footer.Height;
			m_Footer.Left = 0;
			m_Footer.Width = this.Width;

			m_Header.Width = this.Width;

			// All three buttons share one row, TOP_PADDING below the welcome picture, so the
			// picture must be sized before the first resize.
			m_NewBtn.Location = new Point(m_LeftPadding, m_Welcome.Top + m_Welcome.Height + TOP_PADDING);
			// Each button is placed from the previous one's right edge, so their order here
			// matters.
			m_OpenBtn.Location = new Point(m_NewBtn.Left + m_NewBtn.Width + BUTTON_SPACE_PADDING, m_Welcome.Top + m_Welcome.Height + TOP_PADDING);

			m_ClearBtn.Location = new Point(m_OpenBtn.Left + m_OpenBtn.Width + BUTTON_SPACE_PADDING, m_Welcome.Top + m_Welcome.Height + TOP_PADDING);

			m_ListGrid.Location = new Point(m_LeftPadding, m_NewBtn.Top + m_NewBtn.Height + TOP_PADDING);
			// List height leaves BOTTOM_PADDING below the button row. Example: panel 600 high,
			// buttons ending at 200 gives 600 - 300 = 300. A panel shorter than that yields a
			// negative height.
			m_ListGrid.Size = new Size((this.Width - m_LeftPadding- m_RightPadding), this.Height - (m_NewBtn.Top + m_NewBtn.Height + BOTTOM_PADDING));

			// Layout is done before the base call so SizeChanged subscribers see the new
			// positions.
			base.OnSizeChanged(e);
		}

		/// <summary>
		/// Handles the Project Selected event
		/// </summary>
		/// <param name="Sender"></param>
		/// <param name="e"></param>
		private void m_ListGrid_ProjectSelected(object Sender, EventArgs e) {

			m_File = m_ListGrid.ProjectSelected;

			// Raised with null event args; handlers read the path from File instead.
			if(FileSelected != null)
				FileSelected(this, null);

		}

		/// <summary>
		/// Handles the Clear List event
		/// </summary>
		/// <param name="Sender"></param>
		/// <param name="e"></param>
		private void m_ClearBtn_Clicked(object Sender, EventArgs e) {

			// Passes true from the button and false from ClearList; the flag's meaning is decided
			// by ListGrid.
			m_ListGrid.ClearList(true);
		
		}

		#endregion

		#region Methods

		/// <summary>
		/// Refreshes the list
		/// </summary>
		public void RefreshList(){
			m_ListGrid.RefreshList();
		}

		/// <summary>
		/// Clears the list
		/// </summary>
		public void ClearList() {

			m_ListGrid.ClearList(false);
		
		}

		#endregion

	}

}
