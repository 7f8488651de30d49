/*
 * Runs the main form only for a member of the built-in Administrators role whose runtime version
 * string passes a check and whose registration flag is set, showing an error box when the role or
 * version check fails.
 */
using System;
using System.Windows.Forms;
using System.Security.Principal;
using System.Runtime.InteropServices;
using TeldaLix.Forms;
using TeldaLix.Managers;

class Core
{
	[STAThread]
	public static void Main()
	{
		// create WindowsPrincipal instance for the current thread
		WindowsPrincipal MyUser = new WindowsPrincipal(WindowsIdentity.GetCurrent());
		
		// determine if user is in Adminsitrators Group
		if(MyUser.IsInRole(WindowsBuiltInRole.Administrator))
		{
			// create registration objects
			CheckRegistrationManager Registration = new CheckRegistrationManager();

			string s = RuntimeEnvironment.GetSystemVersion();
			// Reads the single major-version digit after the leading "v", so "v2.0.50727" passes
			// while "v4.0.30319" is rejected.
			if (s[1] != '2')
			{
				MessageBox.Show("This version is designed for use with Framework version 2.0. Please download the version of C#Studio that is compatible with your installed Framework.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// Clearing the flag skips Application.Run below, so Main returns after the
				// message.
				Registration.Success = false; 
			}
			
			// if successful, then start the app
			if(Registration.Success == true)
			{
				try
				{
					Application.Run(new CSharpStudio());
				}
				catch(Exception e)
				{
					// Any exception escaping the main form's message loop is shown here, and then
					// the program ends.
					MessageBox.Show(e.Message);
				}
			}
		}
		else
		{
			MessageBox.Show("C#Studio requires an account of Administrator to run correctly. This program will now exit.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
