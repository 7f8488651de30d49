/*
 * Delegate type for handlers that receive a sender and MouseEventArgs.
 */
using System;
using System.Windows.Forms;

namespace TeldaLix.UserControls
{
	public delegate void UserFinishedSizingUnpinnedEventHandler(Object sender, MouseEventArgs e);
}
