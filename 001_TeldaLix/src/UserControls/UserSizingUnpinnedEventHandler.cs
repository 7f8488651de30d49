/*
 * Handler signature taking a sender object and mouse event arguments.
 */
using System;
using System.Windows.Forms;

namespace TeldaLix.UserControls
{
	public delegate void UserSizingUnpinnedEventHandler(Object sender, MouseEventArgs e); 
}
