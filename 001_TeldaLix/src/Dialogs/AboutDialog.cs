using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace TeldaLix.Dialogs {

	/// <summary>
	/// Displays the information for the About dialog
	/// </summary>
	/// <remarks>
	/// No remarks apply
	/// </remarks>
	public class AboutDialog : Form {

#region UI Widgets
		/// <summary>
		/// Defines an horizontal line
		/// </summary>
		private GroupBox gbLine = new GroupBox();
		/// <summary>
		/// The OK Button
		/// </summary>
		private Button btnOK = new Button();
		/// <summary>
		/// Houses the banner of C#Studio
		/// </summary>
		private PictureBox pbTitle = new PictureBox();
		/// <summary>
		/// Displays the version number of C#Studio
		/// </summary>
		private Label lblVersion = new Label();
		/// <summary>
		/// Displays the copyright information of C#Studio
		/// </summary>
		private Label lblCopyright = new Label();
#endregion

		/// <summary>
		/// Form settings go first, then the child controls are built and added.
		/// </summary>
		public AboutDialog() {
			InitForm();
			InitControls();
		}

#region UI Events
		/// <summary>
		/// Closes the dialog
		/// </summary>
		/// <param name="sender">The sender of the event</param>
		/// <param name="e">The data of the event</param>
		/// <remarks>
		/// No remarks apply
		/// </remarks>
		private void m_btnOK_Clicked(object sender, EventArgs e) {
			Close();
		}
#endregion

		/// <summary>
		/// Initiailizes the dialog.
		/// </summary>
		/// <remarks>
		/// This method sets the initial size and other form values
		/// </remarks>
		private void InitForm() {

			// Resize the dialog
			this.Size = new Size(450, 300);

			// Centering on the parent applies only when the dialog is shown with an owner.
			this.StartPosition = FormStartPosition.CenterParent;

			// Set various properties of dialog
			this.FormBorderStyle = FormBorderStyle.Fixed3D;
			// With the size fixed, minimize and maximize are switched off so the fixed layout
			// stays as placed.
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			this.Text = "About C#Studio";
		}


		private void InitControls() 
		{
			// Looks up the named resource set in this assembly; the banner image comes from it
			// under the key AboutBanner.
			System.Resources.ResourceManager rm=new System.Resources.ResourceManager("C#Studio3Resources",Assembly.GetExecutingAssembly());

			// Set the location and size of the horizontal line
			gbLine.Size = new Size(260, 1);
			// A GroupBox one pixel high draws only its border, which shows as a horizontal rule.
			gbLine.Location = new Point(90, 195);


			// Set the location of the OK button
			btnOK.Location = new Point(180, 220);
			btnOK.Text = "OK";
			// The OK button closes the dialog directly instead of setting a DialogResult.
			btnOK.Click += new EventHandler(m_btnOK_Clicked);

			// Set the properties of the C#Studio banner
			pbTitle.SizeMode = PictureBoxSizeMode.AutoSize;
			// If the key is absent, GetObject returns null and the picture box stays empty.
			pbTitle.Image = (Image)rm.GetObject("AboutBanner");
			pbTitle.Location = new Point(22,30);

			// Set the properties of the version number
			lblVersion.Location = new Point(190, 130);
			// AutoSize lets each label grow to its text, so only the location is set.
			lblVersion.AutoSize = true;
			lblVersion.Text = "Version 7.2";

			// Set the properties of the copyright information
			lblCopyright.Location = new Point(130, 155);
			lblCopyright.AutoSize = true;
			lblCopyright.Text = "Copyright (c) 2006 Sample Author";

			// Add the controls to the dialog
			this.Controls.AddRange(new Control[] {
													 gbLine,
													 btnOK,
													 pbTitle,
													 lblVersion,
													 lblCopyright});
		}
	}
}
