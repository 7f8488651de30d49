/*
 * Handler signature taking a sender object and plain EventArgs arguments.
 */
using System;

namespace TeldaLix.Managers
{
	public delegate void DockControlClosedEventHandler(Object sender, EventArgs e);
}
