using TeldaLix.Enumerations;
using TeldaLix.Dialogs;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

namespace TeldaLix.FormControls
{
	/// <summary>
	/// This control is used within the menu strip designer
	/// </summary>
	public class DesignerMenuStrip : MenuStrip
	{
		/// <summary>
		/// Starts true for every instance. The designer reads it, and it is hidden from the
		/// property grid.
		/// </summary>
		private bool m_CompositeControl = true;
		private Modifiers m_Modifier = Modifiers.Private;

		/// <summary>
		/// Carries only designer metadata (tool name and modifier) on top of a normal MenuStrip.
		/// </summary>
		public DesignerMenuStrip()
		{}

		/// <summary>
		/// Determines that this instance is a composite control
		/// </summary>
		[
		Browsable(false)
		]
		public bool CompositeControl
		{
			// standard property accessors
			get
			{
				return m_CompositeControl;
			}
			set
			{
				m_CompositeControl = value;
			}
		}

		/// <summary>
		/// Name of tool provided by user
		/// </summary>
		[
		Category("Design"),
		Description("The name of your tool")
		]
		public string ToolName
		{
			// standard property accessors
			get
			{
				// ToolName is an alias for the control's Name, so renaming the tool renames the
				// control.
				return this.Name;
			}
			set
			{
				this.Name = value;
			}
		}

		/// <summary>
		/// The tools modifier
		/// </summary>
		[
		Category("Design"),
		Description("Your required modifier")
		]
		public Modifiers Modifier
		{
			get
			{
				return this.m_Modifier;
			}
			set
			{
				this.m_Modifier = value;
			}
		}

		/// <summary>
		/// Returns the control name
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Returns the Windows Forms base type name, so the designer shows the standard control
			// type instead of this wrapper.
			return this.GetType().BaseType.ToString();
		}
	}
}
