/*
 * Delegate type for handlers that receive a sender and plain EventArgs.
 */
using System;

namespace TeldaLix.Collections
{
	public delegate void ObjectAddedEventHandler(Object Sender, EventArgs e); 
}
