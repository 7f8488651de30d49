/*
 * Holds a parent name, a panel number and a distance, all settable with no range checks; a default
 * instance has a null name and zeros.
 */
namespace TeldaLix.Managers
{
	internal struct RestoreSplitContainerExtraInfo
	{
		private string m_ParentName;
		private int m_Panel;
		private int m_Distance;

		public int Distance
		{
			get { return m_Distance; }
			set { m_Distance = value; }
		}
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
	}
}
