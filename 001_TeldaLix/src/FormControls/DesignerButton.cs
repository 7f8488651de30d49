using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using TeldaLix.Dialogs;
using TeldaLix.Enumerations;
using System.Drawing.Design;

namespace TeldaLix.FormControls
{
	/// <summary>
	/// DesignerButton is a wrapper control that inherits Button. This control hides standard properties of Button and provides custom properties that relate to Button.
	/// </summary>
	public class DesignerButton : Button
	{
		/// <summary>
		/// Stays false unless the button has child controls at construction.
		/// </summary>
		private bool			m_CompositeControl;
		/// <summary>
		/// Windows message codes for the left button being pressed and being double-clicked.
		/// </summary>
		private const int		WM_LMOUSEDOWN = 0x201;
		private const int		WM_LBUTTONDBLCLK = 0x203;
		private Modifiers		m_Modifier = Modifiers.Private;

		/// <summary>
		/// Visible and Enabled are stored here only as designer values. The real button stays
		/// visible and enabled on the design surface.
		/// </summary>
		private bool			m_Visible = true;
		private bool			m_Enabled = true;
		/// <summary>
		/// An unparented Label used only to hold the Cursor value, so that the user's chosen cursor
		/// does not change the designer's cursor.
		/// </summary>
		private Label				m_DummyProperties = new Label();
		private Point			m_Location = new Point(0,0);

		/// <summary>
		/// Constructor
		/// </summary>
		public DesignerButton()
		{
			// Default size of a newly placed button on the design surface.
			this.Height = 24;
			this.Width = 85;

            // must always have this for correct functioning
            if(this.Controls.Count > 0)
            {
                // A new button normally has no child controls, so this only applies if a child is
                // present at construction.
                this.m_CompositeControl = true;
            }
		}

		/// <summary>
		/// Determines the cursor shown over this control
		/// </summary>
		public new Cursor Cursor
		{
			get
			{
				return this.m_DummyProperties.Cursor;
			}
			set
			{
				this.m_DummyProperties.Cursor = value;
			}
		}

		/// <summary>
		/// Determines the image for this control
		/// </summary>
		[
		Editor(typeof(ImageLoadDialog), typeof(UITypeEditor)), 
		Category("Appearance"), 
		Description("The image for your control")
		]
		public new Image Image
		{
			get
			{
				return base.Image;
			}
			set
			{
				base.Image = value;
			}
		}

		/// <summary>
		/// Determines the background image for this control
		/// </summary>
		[
		Editor(typeof(ImageLoadDialog), typeof(UITypeEditor)), 
		Category("Appearance"), 
		Description("The background image for your form")
		]
		public new Image BackgroundImage
		{
			get
			{
				return base.BackgroundImage;
			}
			set
			{
				base.BackgroundImage = value;
			}
		}

		/// <summary>
		/// Determines that value of Visible
		/// </summary>
		[
		Category("Appearance"), 
		Description("Determines whether the control is visible")
		]
		public new bool Visible
		{
			get
			{
				// Returns the designer value, not the real visibility of the control.
				return m_Visible;
			}
			set
			{
				m_Visible = value;
			}
		}

		/// <summary>
		/// Determines whether this control is enabled or not
		/// </summary>
		[
		Category("Appearance"), 
		Description("Determines whether the control is visible")
		]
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

		/// <summary>
		/// Hides this property
		/// </summary>
		[
		Browsable(false)
		]
		public new bool UseWaitCursor
		{
			get
			{
				return base.UseWaitCursor;
			}
			// Empty setters make these properties read-only for the designer while still showing
			// the inherited value.
			set
			{
			}
		}

		/// <summary>
		/// Hides this property
		/// </summary>
		[
		Browsable(false)
		]
		public new Size Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				// Size and Location still pass through, so the designer can move and resize the
				// button even though the property grid hides them.
				base.Size = value;
			}
		}

		/// <summary>
		/// Hides the location of this control
		/// </summary>
		[
		Browsable(false)
		]
		public new Point Location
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

		/// <summary>
		/// Hides this property
		/// </summary>
		[
		Browsable(false)
		]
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

		/// <summary>
		/// Hides this property
		/// </summary>
		[
		Browsable(false)
		]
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
		/// Hides this property
		/// </summary>
		[
		Browsable(false)
		]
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

		/// <summary>
		/// Hides this property
		/// </summary>
		[
		Browsable(false)
		]
		public new Size MaximumSize
		{
			get
			{
				return base.MaximumSize;
			}
			set
			{
			}
		}

		/// <summary>
		/// Hides this property
		/// </summary>
		[
		Browsable(false)
		]
		public new Size MinimumSize
		{
			get
			{
				return base.MinimumSize;
			}
			set
			{
			}
		}

		/// <summary>
		/// Hides this property
		/// </summary>
		[
		Browsable(false)
		]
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

		/// <summary>
		/// Hides this property
		/// </summary>
		[
		Browsable(false)
		]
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

		/// <summary>
		/// Hides this property
		/// </summary>
		[
		Browsable(false)
		]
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

		/// <summary>
		/// Hides this property
		/// </summary>
		[
		Browsable(false)
		]
		public new FlatButtonAppearance FlatAppearance
		{
			get
			{
				return base.FlatAppearance;
			}
			set
			{
			}
		}
		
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
		/// Hides this property
		/// </summary>
		[
		Browsable(false)
		]
		public new ControlBindingsCollection DataBindings
		{
			get
			{
				// Always returns null, so nothing can bind to this control through this property.
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// Hides this property
		/// </summary>
		[
		Browsable(false)
		]
		public new ContextMenu ContextMenu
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

		/// <summary>
		/// Retrieves the image list
		/// </summary>
		[
		Browsable(false)
		]
		public new ImageList ImageList
		{
			get
			{
				return base.ImageList;
			}
			set
			{
				base.ImageList = value;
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
		/// Sets the cursor
		/// </summary>
		/// <param name="e"></param>
		protected override void OnParentChanged(EventArgs e)
		{
			// Forces the arrow cursor whenever the button is placed in a new parent. This writes
			// the real cursor, not the designer value.
			base.Cursor = Cursors.Arrow;
			base.OnParentChanged(e);
		}

		/// <summary>
		///  Handle all windows messages
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref Message m)
		{
			// Messages handled here never reach the base Button, so the button does not press down
			// or fire Click on the design surface.
			switch(m.Msg)
			{
				case WM_LMOUSEDOWN:
					int lparam = (int)m.LParam;              
					int y = (int)((lparam & 0xFFFF0000) >> 16);
					int x = lparam & 0x0000FFFF;
					this.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0));
					break;
				case WM_LBUTTONDBLCLK:
					// Double-clicks are dropped completely.
					break;

				default:
					// All other messages, including painting, follow normal Button behaviour.
					base.WndProc(ref m);
					break;
			}
		}

		/// <summary>
		/// Returns the control name
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Shows the standard control type name in the designer instead of the wrapper's name.
			return this.GetType().BaseType.ToString();
		}
	}
}
