/*
 * Wraps TreeView for a form design surface. A left-button press is raised as MouseDown instead of
 * reaching the native tree, and double-clicks are dropped. Properties hidden from the grid either
 * pass to the base tree or ignore assignments, and these include StateImageList, ImageKey,
 * SelectedImageKey and Nodes. Visible, Enabled, Cursor, Modifier and CompositeControl hold
 * designed values apart from the live control, so editing them leaves the tree shown, enabled and
 * under the arrow cursor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using TeldaLix.Enumerations;

namespace TeldaLix.FormControls
{
	public class DesignerTreeView : TreeView
	{
		private const int WM_LMOUSEDOWN = 0x0201;
		private const int WM_LBUTTONDBLCLK = 0x0203;
		private bool m_CompositeControl = false;
		private Modifiers m_Modifier = Modifiers.Private;
		private bool m_Visible = true;
		private bool m_Enabled = true;
		
		private Label m_DummyProperties = new Label(); // used solely for providing browseable properties
		
		public DesignerTreeView()
		{	
			// Becomes composite only if the base constructor already created child controls.
			if (Controls.Count > 0)
			{
				m_CompositeControl = true;
			}

		}
		/// <summary>
		/// Stored on the spare Label, so the designed cursor is not applied to the tree.
		/// </summary>
		public Cursor Cursor
		{
			set
			{
				m_DummyProperties.Cursor = value;
			}
			get
			{
				return m_DummyProperties.Cursor;
			}
		}
		
		/// <summary>
		/// Stored only in m_Visible, so the tree stays shown. Enabled below is held in m_Enabled in
		/// the same way.
		/// </summary>
		[Category("Appearance"), Description("Determines whether the control is visible")]
		public bool Visible
		{
			set
			{
				m_Visible = value;
			}
			get
			{
				return m_Visible;
			}

		}
		[Category("Appearance"), Description("Determines whether the control is visible")]
		public bool Enabled
		{
			set
			{
				m_Enabled = value;
			}
			get
			{
				return m_Enabled;
			}

		}
		/// <summary>
		/// Assignments are dropped, and the getter returns the base value. UseWaitCursor, ImageKey,
		/// SelectedImageKey and the layout properties below behave the same way.
		/// </summary>
		[Browsable(false)]
		public new ImageList StateImageList
		{
			set
			{
			}
			get
			{
				return base.StateImageList;
			}

		}
		[Browsable(false)]
		public new bool UseWaitCursor
		{
			set
			{
			}
			get
			{
				return base.UseWaitCursor;
			}

		}
		/// <summary>
		/// Hidden from the grid but passed through, so code can still resize and move the tree.
		/// </summary>
		[Browsable(false)]
		public new Size Size
		{
			set
			{
				base.Size = value;
			}
			get
			{
				return base.Size;
			}

		}
		[Browsable(false)]
		public new Point Location
		{
			set
			{
				base.Location = value;
			}
			get
			{
				return base.Location;
			}

		}
		[Browsable(false)]
		public new ContextMenuStrip ContextMenuStrip
		{
			set
			{
			}
			get
			{
				return base.ContextMenuStrip;
			}

		}
		[Browsable(false)]
		public new string ImageKey
		{
			set
			{
			}
			get
			{
				return base.ImageKey;
			}

		}
		[Browsable(false)]
		public new Padding Margin
		{
			set
			{
			}
			get
			{
				return base.Margin;
			}

		}
		[Browsable(false)]
		public new Size MaximumSize
		{
			set
			{
			}
			get
			{
				return base.MaximumSize;
			}

		}
		[Browsable(false)]
		public new Size MinimumSize
		{
			set
			{
			}
			get
			{
				return base.MinimumSize;
			}

		}
		[Browsable(false)]
		public new Padding Padding
		{
			set
			{
			}
			get
			{
				return base.Padding;
			}

		}
		[Browsable(false)]
		public new bool AutoSize
		{
			set
			{
			}
			get
			{
				return base.AutoSize;
			}

		}
		[Browsable(false)]
		public new string SelectedImageKey
		{
			set
			{
			}
			get
			{
				return base.SelectedImageKey;
			}

		}
		[Browsable(false)]
		public bool CompositeControl
		{
			set
			{
				m_CompositeControl = value;
			}
			get
			{
				return m_CompositeControl;
			}

		}
		/// <summary>
		/// Always returns null, and assignments are dropped.
		/// </summary>
		[Browsable(false)]
		public new ControlBindingsCollection DataBindings
		{
			set
			{
			}
			get
			{
				return null;
			}

		}
		[Browsable(false)]
		public new ContextMenu ContextMenu
		{
			set
			{
				base.ContextMenu = value;
			}
			get
			{
				return base.ContextMenu;
			}

		}

		/// <summary>
		/// ImageList, ImageIndex and SelectedImageIndex are hidden from the grid but still reach
		/// the base tree.
		/// </summary>
		[Browsable(false)]
		public new System.Windows.Forms.ImageList ImageList
		{
			set
			{
				base.ImageList = value;
			}
			get
			{
				return base.ImageList;
			}

		}
		[Browsable(false)]
		public new System.Int32 ImageIndex
		{
			set
			{
				base.ImageIndex = value;
			}
			get
			{
				return base.ImageIndex;
			}

		}
		/// <summary>
		/// The collection cannot be replaced, but the getter returns the live base collection, so
		/// nodes can still be added through it.
		/// </summary>
		[Browsable(false)]
		public new TreeNodeCollection Nodes
		{
			set
			{
			}
			get
			{
				return base.Nodes;
			}
		}
		[Browsable(false)]
		public new System.Int32 SelectedImageIndex
		{
			set
			{
				base.SelectedImageIndex = value;
			}
			get
			{
				return base.SelectedImageIndex;
			}

		}
		/// <summary>
		/// Maps to the control's Name, so renaming the tool renames the control.
		/// </summary>
		[Category("Design"), Description("The name of your tool")]
		public string ToolName
		{
			set
			{
				this.Name = value;
			}
			get
			{
				return this.Name;
			}
		}
		[Category("Design"), Description("Your required modifier")]
		public Modifiers Modifier
		{
			set
			{
				m_Modifier = value;
			}
			get
			{
				return m_Modifier;
			}
		}

		/// <summary>
		/// Resets the real cursor to the arrow whenever the tree is reparented.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.Cursor = Cursors.Arrow;
			base.OnParentChanged (e);

		}

		/// <summary>
		/// A left-button press is raised as MouseDown and kept from the native tree, so the click
		/// does not reach the native tree. Double-clicks are discarded, and other messages go to
		/// the base.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			switch(m.Msg)
			{	
				case WM_LMOUSEDOWN:
				{
					// x comes from the low word of LParam and y from the high word. For 0x000C0028
					// this gives x = 40 and y = 12.
					int t_I = (int)m.LParam;
					int yPos = (int)((t_I & 0xffff0000)>>16);
					int xPos = t_I & 0x0000ffff;
					OnMouseDown(new MouseEventArgs(MouseButtons.Left,0,xPos,yPos,0));
					break;
				}
				case WM_LBUTTONDBLCLK:
				{
					break;
				}
				default:
				{
					base.WndProc(ref m);
					break;
				}
			}			
		}
		/// <summary>
		/// Returns "System.Windows.Forms.TreeView", the base type's name.
		/// </summary>
		public override string ToString()
		{
			return this.GetType().BaseType.ToString();
		}

	}
}
