namespace TeldaLix.FormControls
{
	using System.Windows.Forms;
	
	/// <summary>
	/// A simple panel to embed other controls as part of the .Net Compact Framework.
	/// </summary>
	public class DummyPanel : Panel
	{
		/// <summary>
		/// Fills its container as soon as it is added.
		/// </summary>
		public DummyPanel()
		{
			Dock = DockStyle.Fill;
		}

		public override string ToString()
		{
			return "Dummy Panel";
		}
	}
}
