/*
 * Wraps a status-bar panel for the form designer. Name is hidden from the property grid and the
 * same value is shown as ToolName, so the grid offers one name entry. Modifier is stored
 * separately and defaults to Private.
 */
namespace TeldaLix.FormControls
{
	using System.ComponentModel;
	using System.Windows.Forms;
	using TeldaLix.Enumerations;

	/// <summary>
	/// A StatusBarPanel designer component that will be encapsulated into the designer classes.
	/// </summary>
	internal class DesignerStatusBarPanel : System.Windows.Forms.StatusBarPanel
	{
		#region Variable Declarations
		private Modifiers m_Modifier = Modifiers.Private;
		#endregion

		#region Constructor
		public DesignerStatusBarPanel() : base ()
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Hidden from the property grid, but both this property and ToolName read and write
		/// base.Name, so the two always agree.
		/// </summary>
		[Browsable(false)]
		public new string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				base.Name = value;
			}
		}

		[Category("Design"),
		Description("The name of your tool")]
		public string ToolName
		{
			get
			{
				return base.Name;
			}
			set
			{
				base.Name = value;
			}
		}

		[Category("Design"),
		Description("Your required modifier")]
		public Modifiers Modifier
		{
			get
			{
				return m_Modifier;
			}
			set
			{
				m_Modifier = value;
			}
		}
		#endregion

		/// <summary>
		/// Returns the base type's full name, for example "System.Windows.Forms.StatusBarPanel".
		/// </summary>
		public override string ToString()
		{
			return this.GetType().BaseType.ToString();
		}
	}
}
