/*
 * Wraps a data-grid table style for the form designer. Its column collection and mapping name are
 * hidden from the property grid. ToolName and Modifier are plain stored values that sit next to
 * the base style without changing it.
 */
namespace TeldaLix.FormControls
{
	using System.ComponentModel;
	using System.Windows.Forms;
	using TeldaLix.Enumerations;

	/// <summary>
	/// A DataGridTableStyle designer component that will be encapsulated into the designer classes.
	/// </summary>
	internal class DesignerDataGridTableStyle : System.Windows.Forms.DataGridTableStyle
	{
		#region Variable Declarations
		private Modifiers m_Modifier = Modifiers.Private;
		/// <summary>
		/// Backs ToolName. It starts empty and is separate from any naming held by the base style.
		/// </summary>
		string m_Name = "";
		#endregion

		#region Constructor
		public DesignerDataGridTableStyle() : base ()
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// The setter is empty, so the column collection can only be read and filled through the
		/// base style.
		/// </summary>
		[Browsable(false)]
		public new GridColumnStylesCollection GridColumnStyles
		{
			get
			{
				return base.GridColumnStyles;
			}
			set
			{
			}
		}
		/// <summary>
		/// Hidden from the property grid but still writable, since it passes straight through to
		/// the base MappingName.
		/// </summary>
		[Browsable(false)]
		public new string MappingName
		{
			get
			{
				return base.MappingName ;
			}
			set
			{
				base.MappingName = value;
			}
		}
		[Category("Design"),
		Description("The name of your tool")]
		public string ToolName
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
		/// Returns the base type's full name, so every instance shows the same text whatever its
		/// ToolName.
		/// </summary>
		public override string ToString()
		{
			return this.GetType().BaseType.ToString();
		}
	}
}
