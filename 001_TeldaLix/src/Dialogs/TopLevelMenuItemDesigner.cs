/*
 * Holds the name and text of one top-level menu node for the property grid; unlike the drop-down
 * holder it has no image or shortcut, and the editor reads only Name and Text from it.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using TeldaLix;
using TeldaLix.Dialogs;

namespace TeldaLix.Dialogs
{
	/// <summary>
	/// Summary description for TopLevelMenuItemDesigner.
	/// </summary>
	public class TopLevelMenuItemDesigner
	{
		private string m_Text = "";
		private string m_Name = "";
		public TopLevelMenuItemDesigner()
		{
		}

		[Category("Appearance"),
		Description("The text of the MenuItem.")]
		public string Text
		{
			get
			{
				return m_Text;
			}
			set
			{
				m_Text = value;
			}
		}

		[Category("Designer"),
		Description("The name for the MenuItem.")]
		public string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				m_Name = value;
			}
		}

	}
}
