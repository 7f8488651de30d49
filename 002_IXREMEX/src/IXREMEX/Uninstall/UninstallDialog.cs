using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;

namespace IXREMEX.Uninstall
{
	/// <summary>
	/// Progress window shown by the relocated copy. Main changes the title, bar maximum and label
	/// from another thread, on the thread of StartForm's loop, which owns the form.
	/// </summary>
	public class UninstallDialog : System.Windows.Forms.Form
	{
		#region Variables
	
        private GroupBox m_gbFileInfo;
        private Label m_lblFileInfo;
        private GroupBox m_gbProgress;
        private ProgressBar m_prbProgress;
        private Panel m_pnlTitle;
        private PictureBox m_pbTitle;
        private Label m_lblTitle;
		private System.ComponentModel.Container components = null;
		
		#endregion
		#region Construction

		public UninstallDialog()
		{
			InitializeComponent();
		}

		#endregion 		

		#region Public properties

		/// <summary>
		/// Waits until StartForm's thread has created the window, and changes the label on that
		/// thread: the caller sets it from another one.
		/// </summary>
		public string Title
		{
			set
			{
				while(!IsHandleCreated)
				{
					System.Threading.Thread.Sleep(10);
				}
				EndInvoke(BeginInvoke(new MethodInvoker(delegate { m_lblTitle.Text = value; })));
			}
		}
		
		public Label FileInfo
		{
			get
			{
				return m_lblFileInfo;
			}
		}
		
		/// <summary>
		/// Main sets Maximum to the count from GetNumberOfFiles, and DeleteAllFiles steps this bar
		/// once per directory and per file.
		/// </summary>
		public ProgressBar ProgressValue
		{
			get
			{
				return m_prbProgress;
			}
			set
			{
				m_prbProgress = value;
			}
		}
		#endregion
		#region Overriden methods

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
		}

		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            this.m_gbFileInfo = new System.Windows.Forms.GroupBox();
            this.m_lblFileInfo = new System.Windows.Forms.Label();
            this.m_gbProgress = new System.Windows.Forms.GroupBox();
            this.m_prbProgress = new System.Windows.Forms.ProgressBar();
            this.m_pnlTitle = new System.Windows.Forms.Panel();
            this.m_pbTitle = new System.Windows.Forms.PictureBox();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager("GalsaVoProgressDialog" , Assembly.GetExecutingAssembly());
            this.m_lblTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_gbFileInfo
            // 
            this.m_gbFileInfo.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                       this.m_lblFileInfo});
            this.m_gbFileInfo.Location = new System.Drawing.Point(16, 260);
            this.m_gbFileInfo.Name = "m_gbFileInfo";
            this.m_gbFileInfo.Size = new System.Drawing.Size(600, 72);
            this.m_gbFileInfo.TabIndex = 1;
            this.m_gbFileInfo.Text = "Deleting File";
            // 
            // m_lblFileInfo
            // 
            this.m_lblFileInfo.AutoEllipsis = true;
            this.m_lblFileInfo.Location = new System.Drawing.Point(16, 32);
            this.m_lblFileInfo.Name = "m_lblFileInfo";
            this.m_lblFileInfo.Size = new System.Drawing.Size(568, 16);
            // 
            // m_gbProgress
            // 
            this.m_gbProgress.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                       this.m_prbProgress});
            this.m_gbProgress.Location = new System.Drawing.Point(16, 155);
            this.m_gbProgress.Name = "m_gbProgress";
            this.m_gbProgress.Size = new System.Drawing.Size(600, 72);
            this.m_gbProgress.TabIndex = 2;
            this.m_gbProgress.Text = "Uninstall Progress";
            // 
            // m_prbProgress
            // 
            this.m_prbProgress.Location = new System.Drawing.Point(16, 28);
            this.m_prbProgress.Name = "m_prbProgress";
            this.m_prbProgress.Size = new System.Drawing.Size(568, 24);
            // 
            // m_pnlTitle
            // 
            this.m_pnlTitle.BackColor = System.Drawing.Color.White;
            this.m_pnlTitle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_pnlTitle.Controls.Add(this.m_pbTitle);
            this.m_pnlTitle.Controls.Add(this.m_lblTitle);
            this.m_pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_pnlTitle.Name = "m_pnlTitle";
            this.m_pnlTitle.Size = new System.Drawing.Size(630, 108);
            this.m_pnlTitle.TabIndex = 3;
            // 
            // m_pbTitle
            // 
            this.m_pbTitle.BackColor = System.Drawing.Color.White;
            this.m_pbTitle.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$m_pbTitle.BackgroundImage")));
            this.m_pbTitle.Location = new System.Drawing.Point(472, 5);
            this.m_pbTitle.Name = "m_pbTitle";
            this.m_pbTitle.Size = new System.Drawing.Size(96, 96);
            this.m_pbTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // m_lblTitle
            // 
            this.m_lblTitle.BackColor = System.Drawing.Color.White;
            this.m_lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_lblTitle.Location = new System.Drawing.Point(24, 40);
            this.m_lblTitle.Name = "m_lblTitle";
            this.m_lblTitle.Size = new System.Drawing.Size(264, 32);
            this.m_lblTitle.TabIndex = 1;
            this.m_lblTitle.Text = "Please Wait...";
            // 
            // UninstallDialog
            // 
            this.ControlBox = false;
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.m_gbFileInfo,
                                                                          this.m_gbProgress,
                                                                          this.m_pnlTitle});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UninstallDialog";
            this.Size = new System.Drawing.Size(636, 402);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "C#Studio";
            this.ResumeLayout(false);

        }		
		#endregion
		#region Public methods

		/// <summary>
		/// This method is called by the delegate from the uninstall.exe 
		/// </summary>
		public void StartForm()
		{
			// Blocks the calling thread until the form closes, so it must run on its own thread
			// while the work continues elsewhere.
			Application.Run(this);
		}
		
		/// <summary>
		/// Called by the main program when the uninstall has completed. Waits until StartForm's
		/// thread has created the window, then closes it on that thread and returns once it is
		/// closed. Under Mono a Close from another thread disposes the form before its window
		/// exists, and afterwards only posts WM_CLOSE, which the form ignores once the caller's
		/// MessageBox is up; Invoke would run here, on the thread that constructed the form.
		/// </summary>
		public void KillForm()
		{
			while(!IsHandleCreated)
			{
				System.Threading.Thread.Sleep(10);
			}
			EndInvoke(BeginInvoke(new MethodInvoker(Close)));
		}

		#endregion
	}
}
