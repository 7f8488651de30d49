/*
 * Handler signature taking a sender object and mouse event arguments.
 */
using System;
using System.Windows.Forms;

namespace TeldaLix.Forms
{
	public 	delegate void FormUserDraggingEventHandler(Object sender , MouseEventArgs e);
}
