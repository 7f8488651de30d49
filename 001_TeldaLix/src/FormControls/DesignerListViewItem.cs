/*
 * Wraps a list-view item for the form designer. Its sub-item collection, group and image key are
 * hidden from the property grid, and assignments to them are dropped. The item's Name is exposed
 * as ToolName, and a Modifier value is stored next to it.
 */
namespace TeldaLix.FormControls
{
	using System.ComponentModel;
	using System.Windows.Forms;
	using TeldaLix.Enumerations;

	/// <summary>
	/// A ListViewItem designer component that will be encapsulated into the designer classes.
	/// </summary>
	internal class DesignerListViewItem : System.Windows.Forms.ListViewItem
	{	
		#region Variable Declarations
		private Modifiers m_Modifier = Modifiers.Private;
		#endregion

		#region Constructor
		public DesignerListViewItem() : base ()
		{
		}
		#endregion

		#region Properties  Properties added in the Extension belongs to the encapsulated tool
		/// <summary>
		/// The setter is empty, so sub-items can only be changed through the collection the getter
		/// returns.
		/// </summary>
		[Browsable(false)]
		public new ListViewItem.ListViewSubItemCollection SubItems
		{
			get
			{
				return base.SubItems;
			}
			set 
			{ 
			}
		}
		/// <summary>
		/// Assignments are ignored, so the item's group can only be changed through the base
		/// ListViewItem.
		/// </summary>
		[Browsable(false)]
		public new ListViewGroup Group
		{
			get
			{
				return base.Group;
			}
			set
			{
			}
		}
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
		/// Reads and writes the base item's Name, the same value used as the item's key in its list
		/// view.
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
		/// Returns the base type name, for example "System.Windows.Forms.ListViewItem", instead of
		/// the item text that ListViewItem normally shows.
		/// </summary>
		public override string ToString()
		{
			return this.GetType().BaseType.ToString();
		}
	}
}
