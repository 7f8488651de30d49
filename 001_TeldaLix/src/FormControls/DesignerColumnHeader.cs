/*
 * Wraps a list-view column header for the form designer. It hides ImageKey from the property grid
 * and exposes the header's Name as ToolName. It also keeps a Modifier value, which defaults to
 * Private and does not affect the header.
 */
namespace TeldaLix.FormControls
{
	using System.ComponentModel;
	using TeldaLix.Enumerations;

	/// <summary>
	/// A ColumnHeader designer component that will be encapsulated into the designer classes.
	/// </summary>
	internal class DesignerColumnHeader: System.Windows.Forms.ColumnHeader
	{
		#region Variable Declarations
		private Modifiers m_Modifier = Modifiers.Private;
		#endregion

		#region Constructor
		public DesignerColumnHeader() : base ()
		{
		}
		#endregion

		#region Properties  Properties added in the Extension belongs to the encapsulated tool
		/// <summary>
		/// Hidden from the property grid. The setter discards any value, so ImageKey always reads
		/// back whatever the base header holds.
		/// </summary>
		[Browsable(false)]
		public new string ImageKey
		{
			get
			{
				return base.ImageKey;
			}
			set
			{
			}
		}

		/// <summary>
		/// Reads and writes the base Name directly, so renaming the tool renames the header.
		/// </summary>
		[Category("Design"),
		Description("The name of your tool")]
		public string ToolName
		{
			get
			{
				return Name;
			}
			set
			{
				Name = value;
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
		/// Returns the full name of the base type, for example "System.Windows.Forms.ColumnHeader",
		/// rather than the header text.
		/// </summary>
		public override string ToString()
		{
			return this.GetType().BaseType.ToString();
		}
	}
}
