/*
 * Wraps a tab page for the form designer. The property grid shows AutoScroll and its two size
 * settings from the wrapper's own fields, so editing them never changes how the page scrolls. Many
 * other inherited members are hidden with empty setters that drop assignments while reads pass
 * through to the base. ToolName maps onto the page's Name, and Modifier is a stored value that
 * defaults to Private.
 */
namespace TeldaLix.FormControls
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using TeldaLix.Enumerations;

	/// <summary>
	/// A designer-tab-page component of the .Net Compact Framework.
	/// </summary>
	internal class DesignerTabPage : System.Windows.Forms.TabPage
	{
		#region Variable Declarations
		/// <summary>
		/// Backs the AutoScroll shown in the grid. The base AutoScroll is never set from here, so
		/// the page's real scrolling stays as it was.
		/// </summary>
		private bool m_AutoScroll = false;
		private Modifiers m_Modifier = Modifiers.Private;
		/// <summary>
		/// Starts at 0 by 0 and is only stored and returned. The base AutoScrollMargin is not
		/// touched.
		/// </summary>
		private Size m_AutoScrollMargin = new Size(0, 0);
		/// <summary>
		/// Starts at 0 by 0, like the margin. It is kept here so the grid value never resizes the
		/// base scroll region.
		/// </summary>
		private Size m_AutoScrollMinSize = new Size(0, 0);
		#endregion

		#region Constructor
		public DesignerTabPage() : base ()
		{
		}
		#endregion

		#region Properties
		[Category("Layout"),
		Description("Determines whether scrollbars will automatically appear if controls are placed outside the control's client area")]
		public new bool AutoScroll
		{
			get
			{
				return m_AutoScroll;
			}
			// Only the field changes, so switching this on in the grid adds no scrollbars to the
			// page on the design surface.
			set
			{
				m_AutoScroll = value;
			}
		}

		[Category("Layout"),
		Description("The margin around controls during auto scroll")]
		public new Size AutoScrollMargin
		{
			get
			{
				return m_AutoScrollMargin;
			}
			set
			{
				m_AutoScrollMargin = value;
			}
		}

		[Category("Layout"),
		Description("The minimum logical size for the auto scroll region")]
		public new Size AutoScrollMinSize
		{
			get
			{
				return m_AutoScrollMinSize;
			}
			set
			{
				m_AutoScrollMinSize = value;
			}
		}

		[Browsable(false)]
		public new Image BackgroundImage
		{
			get
			{
				return base.BackgroundImage;
			}
			// Assignment is dropped, so the page's background image stays whatever the base holds.
			set
			{
			}
		}

		[Browsable(false)]
		public new ImageLayout BackgroundImageLayout
		{
			get
			{
				return base.BackgroundImageLayout;
			}
			set
			{
			}
		}

		[Browsable(false)]
		public new bool UseWaitCursor
		{
			get
			{
				return base.UseWaitCursor;
			}
			set
			{
			}
		}
		[Browsable(false)]
		public new System.Windows.Forms.ContextMenuStrip ContextMenuStrip
		{
			get
			{
				return base.ContextMenuStrip;
			}
			set
			{
			}
		}

		[Browsable(false)]
		public new Padding Margin
		{
			get
			{
				return base.Margin;
			}
			set
			{
			}
		}
		[Browsable(false)]
		public new Padding Padding
		{
			get
			{
				return base.Padding;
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
		/// Reads and writes the page's Name, so renaming the tool renames the page.
		/// </summary>
		[Category("Design"),
		Description("The name of your tool")]
		public string ToolName
		{
			get
			{
				return this.Name;
			}
			set
			{
				this.Name = value;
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
		/// Reads return the base bindings collection, but assignments are dropped, so bindings can
		/// only be added through that collection.
		/// </summary>
		[Browsable(false)]
		public new ControlBindingsCollection DataBindings
		{
			get
			{
				return base.DataBindings;
			}
			set
			{
			}
		}
		[Browsable(false)]
		public new System.Windows.Forms.Cursor Cursor
		{
			get
			{
				return base.Cursor;
			}
			// Assignment is ignored, so the page keeps its base cursor whatever value is set here.
			set
			{
			}
		}
		[Browsable(false)]
		public new System.Windows.Forms.ScrollableControl.DockPaddingEdges DockPadding
		{
			get
			{
				return base.DockPadding;
			}
			set
			{
			}
		}
		[Browsable(false)]
		public new System.Windows.Forms.ContextMenu ContextMenu
		{
			get
			{
				return base.ContextMenu;
			}
			set
			{
			}
		}
		#endregion

		/// <summary>
		/// Returns the base type's full name, "System.Windows.Forms.TabPage", not the page's
		/// caption.
		/// </summary>
		public override string ToString()
		{
			return this.GetType().BaseType.ToString();
		}
	}
}
