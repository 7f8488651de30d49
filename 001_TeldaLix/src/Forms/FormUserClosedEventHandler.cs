/*
 * Handler signature taking a sender object and plain EventArgs arguments.
 */
using System;

namespace TeldaLix.Forms
{
	public delegate void FormUserClosedEventHandler(Object sender, EventArgs e);
}
