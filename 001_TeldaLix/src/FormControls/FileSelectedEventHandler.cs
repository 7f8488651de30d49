/*
 * Delegate type for handlers that receive a sender and plain EventArgs.
 */
using System;

namespace TeldaLix.FormControls
{
	public delegate void FileSelectedEventHandler(Object Sender, EventArgs e);
}
