/*
 * Delegate type for handlers that receive a sender and MouseEventArgs.
 */
using System;
using System.Windows.Forms;

namespace TeldaLix.Forms
{
	public 	delegate void FormTitleBarSelectedEventHandler(Object sender, MouseEventArgs e);
}
