/*
 * Handler type for NowEmpty, which UnpinnedDockIndicator raises with null event arguments.
 */
using System;

namespace TeldaLix.UserControls
{
	public delegate void NowEmptyEventHandler(Object sender, EventArgs e);
}
