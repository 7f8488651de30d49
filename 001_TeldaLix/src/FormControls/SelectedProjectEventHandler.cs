/*
 * Handler signature taking a sender object and plain EventArgs arguments.
 */
using System;

namespace TeldaLix.FormControls
{
	public delegate void SelectedProjectEventHandler(Object Sender, EventArgs e);
}
