/*
 * Delegate type for handlers that receive a sender and MouseEventArgs.
 */
using System;
using System.Windows.Forms;

namespace TeldaLix.UserControls
{
	public delegate void UserDragReleaseEventHandler(Object sender, MouseEventArgs e);
}
