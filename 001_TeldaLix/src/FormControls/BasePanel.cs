using System;
using System.Windows.Forms;
using TeldaLix.Enumerations;

namespace TeldaLix.FormControls
{
	/// <summary>
	/// A standard panel
	/// </summary>
	public class BasePanel : Panel
	{
		/// <summary>
		/// A running count that only increases while console logging is on. It numbers the logged
		/// messages in order.
		/// </summary>
		private int		m_MessageNumber;
		/// <summary>
		/// Off by default. The setter is the only way to turn message logging on.
		/// </summary>
		private bool	m_OutputMessagesToConsole = false;

		/// <summary>
		/// Constructor
		/// </summary>
		public BasePanel() : base()
		{}

		/// <summary>
		/// Determines whether message traffic should be written to the console
		/// </summary>
		public bool OutputMessagesToConsole
		{
			set
			{
				this.m_OutputMessagesToConsole = value;
			}
		}

		/// <summary>
		/// Handles Window events
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref Message m)
		{
			// Logging does not change the message; it is always passed on to the base class
			// afterwards.
			if(this.m_OutputMessagesToConsole==true)
			{
				Console.WriteLine("--------------------------------------------");
				Console.WriteLine("MESSAGE NUMBER: " + this.m_MessageNumber);
				Console.WriteLine(m.ToString());
				this.m_MessageNumber ++;
			}
			// Must always run, or the panel would stop painting, sizing and responding to input.
			base.WndProc (ref m);
		}
	}
}
