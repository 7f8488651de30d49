/*
 * Delegate type for handlers that receive a sender and plain EventArgs.
 */
using System;

namespace TeldaLix.UserControls
{
	public delegate void SelectedIndexChangedEventHandler(Object sender, EventArgs e);
}
