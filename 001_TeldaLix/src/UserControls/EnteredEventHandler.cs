/*
 * Handler type for the Entered event, which UnpinnedDockIndicator raises with null arguments.
 */
using System;

namespace TeldaLix.UserControls
{
	public delegate void EnteredEventHandler(Object sender, EventArgs e);
}
