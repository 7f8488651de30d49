/*
 * Delegate type for handlers that receive a sender and plain EventArgs.
 */
using System;

namespace TeldaLix.UserControls
{
	public delegate void UserChangedPinStatusEventHandler(Object sender, EventArgs e);
}
