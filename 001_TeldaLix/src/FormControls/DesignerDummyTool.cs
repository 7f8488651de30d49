/*
 * Stands in for a tool on the design surface as a plain user control that offers a chosen set of
 * properties to the property grid. Browsable(false) hides most inherited members. Many of the
 * hiding setters are empty, so assignments through this type are ignored while reads still return
 * the base values. Visible and Enabled are kept only in fields, and Cursor is kept on a private
 * label, so the placeholder itself stays shown, enabled and showing an arrow cursor. The
 * design-only values DummyToolType, AssemblyPath, CompositeControl and Modifier are stored without
 * touching the control, and ToString returns DummyToolType.
 */
namespace TeldaLix.FormControls
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using Microsoft.Win32;
	using TeldaLix.Enumerations;


	/// <summary>
	/// A user control that acts as a dummy component of the .Net Compact Framework.
	/// </summary>
	public class DesignerDummyTool : System.Windows.Forms.UserControl
	{
		#region Variable Declarations

		private TeldaLix.Enumerations.Modifiers m_Modifier = TeldaLix.Enumerations.Modifiers.Private;
		/// <summary>
		/// Default text for AssemblyPath. It is stored and returned unchanged.
		/// </summary>
		private string m_AssemblyPath = "This Assembly";
		/// <summary>
		/// Backs both DummyToolType and ToString, so an instance whose type has not been set prints
		/// as an empty string.
		/// </summary>
		private string m_DummyToolTypeStr = "";
		private bool m_CompositeControl = true;
		/// <summary>
		/// Holds the Visible value shown in the grid. The base Visible is never set from here, so
		/// hiding the tool in the grid leaves the placeholder on screen.
		/// </summary>
		private bool m_Visible = true;
		/// <summary>
		/// Holds the Enabled value shown in the grid, kept apart from the base Enabled so the
		/// placeholder stays usable on the design surface.
		/// </summary>
		private bool m_Enabled = true;
		/// <summary>
		/// A private label that is never shown. It only carries the Cursor value chosen in the
		/// grid, so that choice does not change the placeholder's own cursor.
		/// </summary>
		private System.Windows.Forms.Label m_DummyProperties = new Label();

		#endregion

		public DesignerDummyTool()
		{
		}

		#region Properties

		[Description("Determines whether the control is visible"),
		Category("Appearance")]
		public new bool Visible
		{
			get
			{
				return m_Visible;
			}
			set
			{
				m_Visible = value;
			}
		}

		/// <summary>
		/// Only the stored flag changes. The base control's Enabled state is left as it was.
		/// </summary>
		[Description("Determines whether the control is visible"),
		Category("Appearance")]
		public new bool Enabled
		{
			get
			{
				return m_Enabled;
			}
			set
			{
				m_Enabled = value;
			}
		}

		[Browsable(false)]
		public new bool UseWaitCursor
		{
			get
			{
				return base.UseWaitCursor;
			}
			// Empty setters like this one drop the assignment, so the getter keeps returning the
			// base value.
			set
			{
			}
		}

		/// <summary>
		/// Hidden from the grid but writable, so layout code can still move and size the
		/// placeholder through Size and Location.
		/// </summary>
		[Browsable(false)]
		public new System.Drawing.Size Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				base.Size = value;
			}
		}

		[Browsable(false)]
		public new System.Drawing.Point Location
		{
			get
			{
				return base.Location;
			}
			set
			{
				base.Location = value;
			}
		}

		[Browsable(false)]
		public new ContextMenuStrip ContextMenuStrip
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
		public new System.Drawing.Size MaximumSize
		{
			get
			{
				return base.MaximumSize;
			}
			set
			{
			}
		}

		[Browsable(false)]
		public new System.Drawing.Size MinimumSize
		{
			get
			{
				return base.MinimumSize;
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
		public new bool AutoSize
		{
			get
			{
				return base.AutoSize;
			}
			set
			{
			}
		}
	
		[Browsable(false)]
		public new AutoSizeMode AutoSizeMode
		{
			get
			{
				return base.AutoSizeMode;
			}
			set
			{
			}
		}

		[Browsable(false)]
		public new AutoValidate AutoValidate
		{
			get
			{
				return base.AutoValidate;
			}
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
		public bool CompositeControl
		{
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
		/// Always returns null and ignores assignments, so bindings cannot be reached through this
		/// type.
		/// </summary>
		[Browsable(false)]
		public new ControlBindingsCollection DataBindings
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		[Browsable(false)]
		public string AssemblyPath
		{
			get
			{
				return m_AssemblyPath;
			}
			set 
			{
				m_AssemblyPath = value;
			}
		}

		/// <summary>
		/// Always reads as null, and assignments are ignored.
		/// </summary>
		[Browsable(false)]
		public new Control WrappedTool
		{
			get
			{
				return null;
			}
			set 
			{
			}
		}

		/// <summary>
		/// The getter-only hides from here to AutoScrollMargin make these members read-only when
		/// reached through this type. Through a base-class reference they can still be written.
		/// </summary>
		[Browsable(false)]
		public new bool CausesValidation
		{
			get
			{
				return base.CausesValidation;
			}
		}

		[Browsable(false)]
		public new bool TabStop
		{
			get
			{
				return base.TabStop;
			}
		}

		[Browsable(false)]
		public new bool AllowDrop
		{
			get
			{
				return base.AllowDrop;
			}
		}

		[Browsable(false)]
		public new ImeMode ImeMode
		{
			get
			{
				return base.ImeMode;
			}
		}

		/// <summary>
		/// One of the few appearance values passed on to the base, so a colour set in the grid
		/// shows on the placeholder.
		/// </summary>
		[Category("Appearance"),
		Description("The background color of this control")]
		public new Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
			}
		}

		[Browsable(false)]
		public new Font Font
		{
			get
			{
				return base.Font;
			}
		}

		[Browsable(false)]
		public new Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
			}
		}

		[Browsable(false)]
		public new System.Windows.Forms.RightToLeft RightToLeft
		{
			get
			{
				return base.RightToLeft;
			}
		}

		[Browsable(false)]
		public new Image BackgroundImage
		{
			get
			{
				return base.BackgroundImage;
			}
		}

		/// <summary>
		/// Always null, so callers that read DockPadding through this type must handle a null
		/// value.
		/// </summary>
		[Browsable(false)]
		public new DockPaddingEdges DockPadding
		{
			get
			{
				return null;
			}
		}

		[Browsable(false)]
		public new System.Drawing.Size AutoScrollMinSize
		{
			get
			{
				return base.AutoScrollMinSize;
			}
		}

		[Browsable(false)]
		public new bool AutoScroll
		{
			get
			{
				return base.AutoScroll;
			}
		}

		[Browsable(false)]
		public new System.Drawing.Size AutoScrollMargin
		{
			get
			{
				return base.AutoScrollMargin;
			}
		}

		[Category("Accessibility"),
		Description("The description that will be reported to accessibility clients")]
		public new string AccessibleDescription
		{
			get
			{
				return base.AccessibleDescription;
			}
			set
			{
				base.AccessibleDescription = value;
			}
		}

		[Category("Accessibility"),
		Description("The name that will be reported to accessibility clients")]
		public new string AccessibleName
		{
			get
			{
				return base.AccessibleName;
			}
			set
			{
				base.AccessibleName = value;
			}
		}

		[Category("Accessibility"),
		Description("The role that will be reported to accessibility clients")]
		public new AccessibleRole AccessibleRole
		{
			get
			{
				return base.AccessibleRole;
			}
			set
			{
				base.AccessibleRole = value;
			}
		}

		/// <summary>
		/// Reads and writes the hidden label's cursor, not the placeholder's. The placeholder's
		/// real cursor is set only in OnParentChanged.
		/// </summary>
		[Category("Appearance"),
		Description("The cursor that appears when the mouse passes over the control")]
		public new Cursor Cursor
		{
			get
			{
				return m_DummyProperties.Cursor;
			}
			set
			{
				m_DummyProperties.Cursor = value;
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
				base.ContextMenu = value;
			}
		}

		[Category("Behavior"),
		Description("Determines the index in the TAB order that this control will occupy")]
		public new int TabIndex
		{
			get
			{
				return base.TabIndex;
			}
			set
			{
				base.TabIndex = value;
			}
		}

		[Category("Layout"),
		Description("The Anchor of a control")]
		public new AnchorStyles Anchor
		{
			get
			{
				return base.Anchor;
			}
			set
			{
				base.Anchor = value;
			}
		}
		
		[Category("Layout"),
		Description("The docking location of the control, indicating which borders are docked to the container")]
		public new DockStyle Dock
		{
			get
			{
				return base.Dock;
			}
			set
			{
				base.Dock = value;
			}
		}

		/// <summary>
		/// Maps straight onto the control's Name, so renaming the tool renames the control.
		/// </summary>
		[Description("The name of your tool"),
		Category("Design")]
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

		[Description("Your required modifier"),
		Category("Design")]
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

		[Browsable(false)]
		public string DummyToolType
		{
			get
			{
				return m_DummyToolTypeStr;
			}
			set
			{
				m_DummyToolTypeStr = value;
			}
		}
		#endregion

		protected override void OnParentChanged(EventArgs e)
		{
			// Sets the real cursor to Arrow before the base raises ParentChanged, so the
			// placeholder shows an arrow in every container it is placed into.
			base.Cursor = Cursors.Arrow;
			base.OnParentChanged(e);
		}

		/// <summary>
		/// Returns the stored tool type string rather than the base type name that the other
		/// designer wrappers return.
		/// </summary>
		public override string ToString()
		{
			return m_DummyToolTypeStr;
		}

		#region dummy methods
		private void GenerateMouseDownEvent(object sender, MouseEventArgs e)
		{
			this.OnMouseDown(e);
		}
		#endregion
	}
}
