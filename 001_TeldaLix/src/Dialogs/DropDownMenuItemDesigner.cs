/*
 * Holds the editable settings of one drop-down menu node in the menu strip editor; instances sit
 * in tree-node tags, are shown in a property grid, and are read back into ToolStripMenuItem
 * objects. Setting Image or Name also recomputes the hidden ImageName key.
 */
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using TeldaLix;
using TeldaLix.Dialogs;
using TeldaLix.Enumerations;

namespace TeldaLix.Dialogs
{
	/// <summary>
	/// Summary description for DropDownMenuItemDesigner.
	/// </summary>
	public class DropDownMenuItemDesigner
	{
		private System.Drawing.Image	m_Image;
		private string					m_ImageName;
		private MenuShortcut			m_Shortcut;
		private string					m_Text = "";
		private string					m_Name = "";
		private Color					m_ImageTransparentColor = Color.Transparent;

		public DropDownMenuItemDesigner()
		{
		}

		/// <summary>
		/// Hidden from the property grid; it is derived from Name by the Image and Name setters, so
		/// a value written here directly is replaced by the next such set.
		/// </summary>
		[Browsable(false)]
		public string ImageName
		{
			get
			{
				return m_ImageName;
			}
			set
			{
				m_ImageName = value;
			}
		}

		[Category("Appearance"),
		Description("The image displayed for the MenuItem."),		
		Editor(typeof(ImageLoadDialog), typeof(UITypeEditor))]
		public Image Image
		{
			get
			{
				return m_Image;
			}
			// A non-null image derives the key from the current Name, e.g. Name "Open" gives
			// "$OpenMenuImage"; clearing the image empties the key.
			set
			{
				m_Image = value;

				if (value != null)
					m_ImageName = "$" + m_Name + "MenuImage";
				else
					m_ImageName = "";
			}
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

		[Category("Appearance"),
		Description("The transparency of any images for the drop down menu items")]
		public System.Drawing.Color ImageTransparentColor
		{
			get
			{
				return m_ImageTransparentColor;
			}
			set
			{
				m_ImageTransparentColor = value;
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
			// Recomputes the key even when Image is null, so after a rename ImageName is non-empty
			// whether or not an image is set.
			set
			{
				m_Name = value;

				// Update the cached image name
				m_ImageName = "$" + m_Name + "MenuImage";
			}
		}

		[Category("Misc"),
		Description("The keyboard shortcut for the MenuItem.")]
		public MenuShortcut Shortcut
		{
			get
			{
				return m_Shortcut;
			}
			set
			{
				m_Shortcut = value;
			}
		}


	}
}
