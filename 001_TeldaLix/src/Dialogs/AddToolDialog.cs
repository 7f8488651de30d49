/*
 * Lets the user choose tool types from an assembly. The constructor stores the assembly and
 * candidate types, builds the layout, and then fills a checked list with only those types that can
 * be created and added to a form as a Control. The OK and Cancel buttons close the dialog through
 * their DialogResult values, and the caller then reads the checked type names through
 * CheckedItems.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TeldaLix.Dialogs
{
	/// <summary>
	/// Summary description for AddToolDialog.
	/// </summary>
	public class AddToolDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button m_CCancelButton;
		private System.Windows.Forms.Button m_COKButton;
		private System.Windows.Forms.Label m_CInstructionLabel;

		private System.Windows.Forms.CheckedListBox m_CControlsCheckedListBox;

		private System.Reflection.Assembly m_MyAssembly;
		private System.Type[] m_MyTypes;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AddToolDialog(Assembly MyAssembly, Type[] MyTypes)
		{
			m_MyTypes = MyTypes;
			m_MyAssembly = MyAssembly;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must run after InitializeComponent, because the list box is created there.
			InitListBox();
		}

		//
		//Controls must be public access
		//
		public System.Windows.Forms.CheckedListBox.CheckedItemCollection CheckedItems
		{
			get
			{
				// Holds the full type-name strings added in InitListBox, not types or instances.
				return m_CControlsCheckedListBox.CheckedItems;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_CCancelButton = new System.Windows.Forms.Button();
			this.m_COKButton = new System.Windows.Forms.Button();
			this.m_CInstructionLabel = new System.Windows.Forms.Label();
			this.m_CControlsCheckedListBox = new System.Windows.Forms.CheckedListBox();
			this.SuspendLayout();
			// 
			// m_CCancelButton
			// 
			this.m_CCancelButton.Name = "m_CCancelButton";
			this.m_CCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_CCancelButton.TabIndex = 1;
			this.m_CCancelButton.Text = "Cancel";
			this.m_CCancelButton.Size = new Size(80,24);
			this.m_CCancelButton.Location = new System.Drawing.Point(160, 264);
			// 
			// m_COKButton
			// 
			this.m_COKButton.Name = "m_COKButton";
			this.m_COKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_COKButton.TabIndex = 2;		
			this.m_COKButton.Text = "Ok";
			this.m_COKButton.Size = new Size(80, 24);
			this.m_COKButton.Location = new System.Drawing.Point(48, 264);
			// 
			// m_CInstructionLabel
			// 
			this.m_CInstructionLabel.Name = "m_CInstructionLabel";
			this.m_CInstructionLabel.Location = new System.Drawing.Point(16, 16);
			this.m_CInstructionLabel.Size = new System.Drawing.Size(248, 16);
			this.m_CInstructionLabel.TabIndex = 3;
			this.m_CInstructionLabel.Text = "Select tools from assembly that you wish to add.";
			// 
			// m_CControlsCheckedListBox
			// 
			this.m_CControlsCheckedListBox.Name = "m_CControlsCheckedListBox";
			this.m_CControlsCheckedListBox.Location = new System.Drawing.Point(16, 56);
			this.m_CControlsCheckedListBox.Size = new System.Drawing.Size(256, 182);
			this.m_CControlsCheckedListBox.CheckOnClick = true;
			this.m_CControlsCheckedListBox.TabIndex = 4;
			this.m_CControlsCheckedListBox.IntegralHeight = false;
			this.m_CControlsCheckedListBox.HorizontalScrollbar = true;
			// 
			// AddToolDialog
			// 
			this.Text = "Add Tools";
			this.MaximizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Size = new System.Drawing.Size(300, 348);
			this.MinimizeBox = false;
			this.Name = "AddToolDialog";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.ShowInTaskbar = false;
			this.Controls.AddRange(new Control[] {
													 this.m_CCancelButton,
													 this.m_COKButton,
													 this.m_CInstructionLabel,
													 this.m_CControlsCheckedListBox});
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Populates the ListBox control.
		/// </summary>
		private void InitListBox()
		{
			Form MyForm = new Form();
			//
			//Add a test control to check if its a designer control
			//
			foreach(System.Type MyType in m_MyTypes)
			{
				try
				{
					// The type's full name is passed to CreateInstance, so a public parameterless
					// constructor is needed, and the cast throws for non-Control types. Any
					// exception skips the type, so it is left out of the list.
					MyForm.Controls.Add((Control)m_MyAssembly.CreateInstance(MyType.ToString()));
					m_CControlsCheckedListBox.Items.Add(MyType.ToString());
				}
				catch{}
			}
			// Disposing the scratch form also disposes the test controls added to it.
			MyForm.Dispose();
		}
	}
}
