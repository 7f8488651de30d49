/*
 * Delegate type for handlers that receive a sender and plain EventArgs.
 */
using System;

namespace TeldaLix.Managers
{
	public delegate void FinishedEventHandler(Object sender, EventArgs e);
}
