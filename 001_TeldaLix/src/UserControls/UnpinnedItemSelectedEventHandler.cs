using System;

namespace TeldaLix.UserControls
{
	/// <summary>
	/// Handler type for UnpinnedItemSelected, raised by UnpinnedDockIndicator with null arguments.
	/// </summary>
	public delegate void UnpinnedItemSelectedEventHandler(Object sender, EventArgs e);
}
