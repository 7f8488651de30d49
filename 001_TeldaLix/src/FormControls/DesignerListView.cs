/*
 * Wraps ListView for a form design surface the same way as the other designer controls. A
 * left-button press becomes a MouseDown event without reaching the native list, double-clicks are
 * dropped, and properties hidden from the grid either pass through or ignore assignments. Columns
 * and Items are replaced by GenericCollection objects edited with the CollectionEditor. Whenever
 * one of them raises ObjectAdded, the matching handler clears the real ListView collection and
 * re-adds every entry, so after each add the base list mirrors the whole designer collection.
 * KillEvent detaches both handlers.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using TeldaLix.Collections;
using TeldaLix.Dialogs;
using TeldaLix.Enumerations;

namespace TeldaLix.FormControls
{
	public class DesignerListView : ListView
	{
		private const int WM_LMOUSEDOWN = 0x0201;
		private const int WM_LBUTTONDBLCLK = 0x0203;
		private bool m_CompositeControl = false;
		private Modifiers m_Modifier = Modifiers.Private;
		/// <summary>
		/// Entries must be DesignerColumnHeader objects, because the rebuild handler casts each one
		/// and throws InvalidCastException for any other type.
		/// </summary>
		private GenericCollection m_DesignerColumnHeaderCollection = new GenericCollection(new DesignerColumnHeader());
		/// <summary>
		/// Entries must be DesignerListViewItem objects, for the same reason as the column
		/// collection.
		/// </summary>
		private GenericCollection m_DesignerListViewItemCollection = new GenericCollection(new DesignerListViewItem());
		private bool m_Visible = true;
		private bool m_Enabled = true;

		
		private Label m_DummyProperties = new Label(); // used solely for providing browseable properties
		
		public DesignerListView()
		{
			// Handlers are attached in the constructor and move to any collection assigned later;
			// KillEvent removes them.
			m_DesignerColumnHeaderCollection.ObjectAdded += new TeldaLix.Collections.ObjectAddedEventHandler(m_DesignerColumnHeaderCollection_ObjectAdded);
			m_DesignerListViewItemCollection.ObjectAdded += new TeldaLix.Collections.ObjectAddedEventHandler(m_DesignerListViewItemCollection_ObjectAdded);
			// Child controls present right after the base constructor mark the control as
			// composite.
			if (Controls.Count > 0)
			{
				m_CompositeControl = true;
			}

		}
		
		/// <summary>
		/// Stores the designed cursor on the spare Label. The cursor actually shown is reset to the
		/// arrow in OnParentChanged.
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
		/// The setter only stores the value, and the real control stays visible. Enabled below is
		/// kept the same way in m_Enabled.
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
		/// An empty setter drops assignments, while the getter reports the base value. The hidden
		/// properties below that have empty setters behave alike.
		/// </summary>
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
		/// Hidden from the grid, but code can still resize and move the control through Size and
		/// Location.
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
		/// <summary>
		/// Always returns null and ignores assignments.
		/// </summary>
		[Browsable(false)]
		public new ListViewGroup Groups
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
		/// Always returns null, so a caller must not dereference it.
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
		/// Swapping the collection moves the ObjectAdded handler from the old collection to the new
		/// one, and null is accepted. Assigning does not rebuild base.Columns, so the real columns
		/// change only at the next ObjectAdded from the new collection.
		/// </summary>
		[Category("Appearance"), Description("The columns in the ListView"), Editor(typeof(CollectionEditor),typeof(UITypeEditor))]
		public new GenericCollection Columns
		{
			set
			{
				if (m_DesignerColumnHeaderCollection != null)
					m_DesignerColumnHeaderCollection.ObjectAdded -= new TeldaLix.Collections.ObjectAddedEventHandler(m_DesignerColumnHeaderCollection_ObjectAdded);
				m_DesignerColumnHeaderCollection = value;
				if (m_DesignerColumnHeaderCollection != null)
					m_DesignerColumnHeaderCollection.ObjectAdded += new TeldaLix.Collections.ObjectAddedEventHandler(m_DesignerColumnHeaderCollection_ObjectAdded);
			}
			get
			{
				return m_DesignerColumnHeaderCollection;
			}
		}
		/// <summary>
		/// Works like Columns. base.Items is refilled only when the assigned collection next raises
		/// ObjectAdded.
		/// </summary>
		[Category("Appearance"), Description("The Items in the ListView"), Editor(typeof(CollectionEditor),typeof(UITypeEditor))]
		public new GenericCollection Items
		{
			set
			{
				if (m_DesignerListViewItemCollection != null)
					m_DesignerListViewItemCollection.ObjectAdded -= new TeldaLix.Collections.ObjectAddedEventHandler(m_DesignerListViewItemCollection_ObjectAdded);
				m_DesignerListViewItemCollection = value;
				if (m_DesignerListViewItemCollection != null)
					m_DesignerListViewItemCollection.ObjectAdded += new TeldaLix.Collections.ObjectAddedEventHandler(m_DesignerListViewItemCollection_ObjectAdded);
			}
			get
			{
				return m_DesignerListViewItemCollection;
			}
		}
		/// <summary>
		/// The image lists are hidden from the grid but still reach the base ListView.
		/// </summary>
		[Browsable(false)]
		public new System.Windows.Forms.ImageList LargeImageList
		{
			set
			{
				base.LargeImageList = value;
			}
			get
			{
				return base.LargeImageList;
			}

		}
		[Browsable(false)]
		public new System.Windows.Forms.ImageList SmallImageList
		{
			set
			{
				base.SmallImageList = value;
			}
			get
			{
				return base.SmallImageList;
			}

		}
		[Browsable(false)]
		public new System.Windows.Forms.ImageList StateImageList
		{
			set
			{
				base.StateImageList = value;
			}
			get
			{
				return base.StateImageList;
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
		/// Resets the real cursor to the arrow whenever the control is reparented.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.Cursor = Cursors.Arrow;
			base.OnParentChanged (e);

		}
		/// <summary>
		/// A left-button press is turned into MouseDown and is kept from the native list, so the
		/// click does not reach the native list. Double-clicks are dropped, and other messages go
		/// to the base.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			switch(m.Msg)
			{	
				case WM_LMOUSEDOWN:
				{
					// The low word of LParam is x and the high word is y. For example, 0x00640005
					// gives x = 5 and y = 100.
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
		/// Returns "System.Windows.Forms.ListView", the base type's name.
		/// </summary>
		public override string ToString()
		{
			return this.GetType().BaseType.ToString();
		}
		#region Helpers
		
		/// <summary>
		/// Refills base.Columns from the whole designer collection instead of adding only the new
		/// entry, so order and content match it. With three headers present and a fourth added, the
		/// list is cleared and all four are added again.
		/// </summary>
		private void m_DesignerColumnHeaderCollection_ObjectAdded(System.Object Sender, System.EventArgs e)
		{
			base.Columns.Clear();
			foreach(Object l_Object in m_DesignerColumnHeaderCollection)
			{
				base.Columns.Add((DesignerColumnHeader)l_Object);
			}
		}
		/// <summary>
		/// Rebuilds base.Items in the same clear-and-refill way. A non-DesignerListViewItem entry
		/// throws InvalidCastException at the cast.
		/// </summary>
		private void m_DesignerListViewItemCollection_ObjectAdded(System.Object sender, System.EventArgs e)
		{
			base.Items.Clear();
			foreach(Object l_Object in m_DesignerListViewItemCollection)
			{
				base.Items.Add((DesignerListViewItem)l_Object);
			}
		}

		/// <summary>
		/// Detaches both ObjectAdded handlers, and any exception, such as one from a collection set
		/// to null, is swallowed. Afterwards adds no longer update the list until Columns or Items
		/// is assigned again, which reattaches the handler.
		/// </summary>
		public void KillEvent()
		{
			try
			{
				m_DesignerColumnHeaderCollection.ObjectAdded -= new TeldaLix.Collections.ObjectAddedEventHandler(m_DesignerColumnHeaderCollection_ObjectAdded);
				m_DesignerListViewItemCollection.ObjectAdded -= new TeldaLix.Collections.ObjectAddedEventHandler(m_DesignerListViewItemCollection_ObjectAdded);
			}
			catch {}
		}
		
		#endregion Helpers
	}
}
