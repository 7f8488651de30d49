/*
 * Wraps a toolbar button for the form designer. ImageKey, Rectangle and DropDownMenu are hidden
 * from the property grid and their setters do nothing. The button's Name is exposed as ToolName,
 * and a Modifier value is stored next to it.
 */
namespace TeldaLix.FormControls
{
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using TeldaLix.Enumerations;

	/// <summary>
	/// A ToolBarButton designer component that will be encapsulated into the designer classes.
	/// </summary>
	internal class DesignerToolBarButton : System.Windows.Forms.ToolBarButton
	{
		#region Variable Declarations
		private Modifiers m_Modifier = Modifiers.Private;
		#endregion

		#region Constructor
		public DesignerToolBarButton() : base ()
		{
		}
		#endregion

		#region Properties  Properties added in the Extension belongs to the encapsulated tool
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
		/// The base Rectangle is read-only. The empty setter only lets this hiding property appear
		/// settable while leaving the bounds unchanged.
		/// </summary>
		[Browsable(false)]
		public new Rectangle Rectangle
		{
			get
			{
				return base.Rectangle;
			}
			set
			{
			}
		}
		/// <summary>
		/// Reads and writes the base button's Name directly.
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
		/// <summary>
		/// Always reads as null, even when the base button has a drop-down menu, and assignments
		/// are discarded.
		/// </summary>
		[Browsable(false)]
		public new ContextMenu DropDownMenu
		{
			get
			{
				return null;
			}
			set
			{ 
			}
		}
		#endregion

		/// <summary>
		/// Returns the base type name, for example "System.Windows.Forms.ToolBarButton", instead of
		/// the button's own text.
		/// </summary>
		public override string ToString()
		{
			return this.GetType().BaseType.ToString();
		}
	}
}
