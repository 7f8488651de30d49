/*
 * Delegate type for handlers that receive a sender and MouseEventArgs.
 */
using System;
using System.Windows.Forms;

namespace TeldaLix.Forms
{
	public 	delegate void FormUserDragReleaseEventHandler(Object sender , MouseEventArgs e); 
}
