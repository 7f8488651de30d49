/*
 * Holds a parent name, a dock status string and a panel number, all freely settable; a default
 * instance has null strings and Panel zero.
 */
namespace TeldaLix.Managers
{
	internal struct RestoreDockControlExtraInfo
	{
		private string m_ParentName;
		private string m_DockStatus;
		private int m_Panel;

		public string ParentName
		{
			get { return m_ParentName; }
			set { m_ParentName = value; }
		}
		public int Panel
		{
			get { return m_Panel; }
			set { m_Panel = value; }
		}
		public string DockStatus
		{
			get { return m_DockStatus; }
			set { m_DockStatus = value; }
		}
	}
}
