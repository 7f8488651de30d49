using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
namespace TeldaLix.Dialogs
{
	/// <summary>
	/// Dialog that asks for a line number to go to.
	/// </summary>
	public class GotoLineDialog : Form
	{
    private Button m_COKButton;
    private Button m_CCancelButton;
    private GroupBox m_CLineNumberGroupBox;
    private TextBox m_CLineNumberTextBox;
    private int m_LineNumber;
    private int m_MaxLine;
    private bool m_Cancelled;

    /// <summary>
    /// Constructor
    /// </summary>
    public GotoLineDialog(int MaxLineNumber)
    {
        InitializeComponent();
        // This is the inclusive upper bound that OnClosing checks.
        m_MaxLine=MaxLineNumber;
    }
    /// <summary>
    /// The line number entered by the user.
    /// </summary>
    public int Line
    {
        get
        {
            // Holds a valid line only after the dialog closes without being cancelled.
            return m_LineNumber;
        }
    }
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
    }

    /// <summary>
    /// Handles the Closing event for GotoLineDialog.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
        // Mono closes the dialog for the Cancel button's DialogResult before its Click handler
        // sets m_Cancelled, so a Cancel result skips the check too.
        if (!m_Cancelled && DialogResult != DialogResult.Cancel)
        {
            try
            {
                // An empty or non-numeric entry, or one beyond the Int32 range, throws here and is
                // handled by the catch below.
                m_LineNumber = Convert.ToInt32(m_CLineNumberTextBox.Text);
                // Accept only 1 to m_MaxLine inclusive. For example, with m_MaxLine 50, the value
                // 50 passes, while 0 and 51 are rejected.
                if ((m_LineNumber > m_MaxLine) || (m_LineNumber <= 0))
                {
                    MessageBox.Show("Line number out of range", 
                                    "Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    // Cancelling the close keeps the dialog open so the user can correct the
                    // entry.
                    e.Cancel = true;
                }
            }
            catch
            {
                MessageBox.Show("Please enter a valid value",
                                "Error",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                e.Cancel = true;
            }
        }
    }

    /// <summary>
    /// This method is required for Windows Forms designer support.
    /// Do not change the method contents inside the source code editor.
    /// The Forms designer might need to load this method.
    /// </summary>
    private void InitializeComponent()
    {
        this.m_COKButton = new System.Windows.Forms.Button();
        this.m_CCancelButton = new System.Windows.Forms.Button();
        this.m_CLineNumberGroupBox = new System.Windows.Forms.GroupBox();
        this.m_CLineNumberTextBox = new System.Windows.Forms.TextBox();
        this.SuspendLayout();
        //
        // m_COKButton
        //
        this.m_COKButton.Name = "m_COKButton";
        this.m_COKButton.TabIndex = 1;
        this.m_COKButton.Text = "OK";
        this.m_COKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.m_COKButton.Size = new System.Drawing.Size(72, 24);
        this.m_COKButton.Location = new System.Drawing.Point(140, 96);
        this.m_COKButton.Click += new System.EventHandler(m_COKButton_Clicked);
        //
        // m_CCancelButton
        //
        this.m_CCancelButton.Name = "m_CCancelButton";
        this.m_CCancelButton.TabIndex = 3;
        this.m_CCancelButton.Text = "Cancel";
        this.m_CCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.m_CCancelButton.Size = new System.Drawing.Size(72, 24);
        this.m_CCancelButton.Location = new System.Drawing.Point(50, 96);
        this.m_CCancelButton.Click += new System.EventHandler(m_CCancelButton_Clicked);
        //
        // m_CLineNumberGroupBox
        //
        this.m_CLineNumberGroupBox.Name = "m_CLineNumberGroupBox";
        this.m_CLineNumberGroupBox.Location = new System.Drawing.Point(32, 24);
        this.m_CLineNumberGroupBox.Size = new System.Drawing.Size(200, 56);
        this.m_CLineNumberGroupBox.TabIndex = 2;
        this.m_CLineNumberGroupBox.Text = "Please Enter Line Number";
        this.m_CLineNumberGroupBox.Controls.AddRange(new Control[] {
                                                                    this.m_CLineNumberTextBox});
        //
        // m_CLineNumberTextBox
        //
        this.m_CLineNumberTextBox.Cursor = System.Windows.Forms.Cursors.Default;
        this.m_CLineNumberTextBox.Name = "m_CLineNumberTextBox";
        this.m_CLineNumberTextBox.Location = new System.Drawing.Point(8, 24);
        this.m_CLineNumberTextBox.Size = new System.Drawing.Size(184, 20);
        //
        // GotoLineDialog
        //
        this.Text = "Goto Line";
        this.MaximizeBox = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Size = new System.Drawing.Size(268, 172);
        this.MinimizeBox = false;
        this.Name = "GotoLineDialog";
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Controls.AddRange(new Control[] {
                                             this.m_COKButton,
                                             this.m_CCancelButton,
                                             this.m_CLineNumberGroupBox});
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Handles the Click event for m_COKButton.
    /// </summary>
    private void m_COKButton_Clicked(object sender, EventArgs e)
    {
        // The button's DialogResult closes the dialog, so OnClosing checks the entry once; a
        // Close here made Mono check it, and tell a wrong entry, twice.
    }

    /// <summary>
    /// Handles the Click event for m_CCancelButton.
    /// </summary>
    private void m_CCancelButton_Clicked(object sender, EventArgs e)
    {
        // Set the flag before Close so OnClosing skips validation and Cancel always closes the
        // dialog.
        m_Cancelled = true;
        Close();
    }
	}
}
