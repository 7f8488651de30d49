/*
 * Delegate type for handlers that receive a sender and plain EventArgs.
 */
using System;

namespace TeldaLix.Managers
{
	public delegate void BusyEventHandler(Object sender, EventArgs e);
}
