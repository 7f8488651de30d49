/*
 * Handler signature taking a sender object and plain EventArgs arguments.
 */
using System;

namespace TeldaLix.UserControls
{
	public delegate void UserClosedEventHandler(Object sender, EventArgs e);
}
