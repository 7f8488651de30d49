using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;

using IXREMEX.FileInputOutput;
using IXREMEX.Uninstall;

namespace GalsaVo
{
	class Core
	{
		[STAThread]
		public static void Main(string[] Args)
		{
			// get the directory that holds this executable
			string InstallDirectory   = Application.StartupPath;
			
			// check whether the application's path was passed as an argument - as passed from the copied exe file
			if(Args.Length == 0)
			{
				// display the confirmation dialog
				DialogResult result = MessageBox.Show("Are you sure you wish to uninstall C#Studio?" , 
					"Query", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				
				// check the result
				if(result == DialogResult.Yes)
				{
					// Running from a copy outside the install folder lets that copy delete the
					// folder this executable lives in.
					try
					{
						// copy the file to the windows directory
                        File.Copy(InstallDirectory + "\\Uninstall.exe" , Environment.ExpandEnvironmentVariables("%SystemRoot%") +
							"\\Uninxy123.exe" , true);
				
						// create a new process so that we can launch the file - (indepentantly)
						Process newProcess = new Process();
					
						// set the filename to be the newly copied exefile
                        newProcess.StartInfo.FileName  = Environment.ExpandEnvironmentVariables("%SystemRoot%") + "\\Uninxy123.exe";

						// pass the install directory as an argument - for the previously copied exe file
						// enclosed in double quotes
						newProcess.StartInfo.Arguments = '"'.ToString() + InstallDirectory + '"'.ToString();
	
						// start the process
						newProcess.Start();
					}
					catch
					{
						// display a message to the user indicating the error
						MessageBox.Show("An error occurred when trying to remove C#Studio and has not been removed.", "Error",
							MessageBoxButtons.OK, MessageBoxIcon.Stop);
					}
				}
			}
			else
			{
				// create a new uninstall dialog 
                UninstallDialog MyDialog = new IXREMEX.Uninstall.UninstallDialog();

				// On a normal run DeleteAllFiles always ends by throwing, so the final folder
				// removal and the completion message are reached only through this catch.
				try
				{
                    // create a new thread, and pass it a delegate to the dialog's StartForm
                    Thread NewThread = new Thread(new ThreadStart(MyDialog.StartForm));
                    
                    // start the dialog
                    NewThread.Start();
				
					// get the number of files of the directory so that a progress bar
					// can be generated
					int NumberOfFiles = FileIO.GetNumberOfFiles(Args[0]);

					// show the user what is being removed (this waits for the dialog's window)
					MyDialog.Title = "Removing C#Studio";

					// set the bar's maximum on the dialog's thread
					MyDialog.Invoke(new MethodInvoker(delegate { MyDialog.ProgressValue.Maximum = NumberOfFiles; }));
					
					// delete the files in the application's program group
                    System.IO.Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) + "\\Programs\\CSharpStudio" , true);
					
					// delete all the files in the application's directory
					FileIO.DeleteAllFiles(Args[0], MyDialog.FileInfo, MyDialog.ProgressValue);

					// delete the remaining files in the program directory
					Directory.Delete(Args[0] , true);
				}
				catch
				{
					bool Removed = true;

					// make sure the directoy is deleted - last ditch effort
					try
					{
						// Any failure above also lands here; what could not be deleted then is
						// still there, and the user is told so.
						Directory.Delete(Args[0] , true);
					}
					catch
					{
						Removed = false;
					}
				
					// kill the current dialog so that we can display a message
					MyDialog.KillForm();
					
					// tell the user that the the uninstall has finished, or that files remain
					if(Removed)
					{
						MessageBox.Show("C#Studio has been removed.", "Information" ,
							MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					else
					{
						MessageBox.Show("An error occurred when trying to remove C#Studio and it has not been removed completely.", "Error",
							MessageBoxButtons.OK, MessageBoxIcon.Stop);
					}
				}
			}
		}
	}
}
