/*
 * Makes a ToolBar inert for editing and drives its native buttons from a separate
 * GenericCollection. Each ObjectAdded from that collection clears base.Buttons and re-adds every
 * entry, and KillEvent removes that handler. WndProc turns a left-button press into a plain
 * MouseDown, drops double-clicks and hands all else to the base control. Visible, Enabled and
 * Cursor are held away from the live control, layout properties mostly ignore writes, and the
 * constructor fixes the divider and button size.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TeldaLix.Dialogs;
using TeldaLix.Enumerations;
using TeldaLix.Collections;
using System.Drawing;

namespace TeldaLix.FormControls
{
	/// <summary>
	/// Summary description for DesignerToolBar.
	/// </summary>
	public class DesignerToolBar : System.Windows.Forms.ToolBar
	{
		#region Fields

		private const int	WM_LMOUSEDOWN		= 513;
		private const int	WM_LBUTTONDBLCLK	= 515;

		private bool						m_CompositeControl;
		private Modifiers					m_Modifier					= Modifiers.Private;
		/// <summary>
		/// Holds the buttons exposed through Buttons. Each addition to it is mirrored into
		/// base.Buttons by the ObjectAdded handler.
		/// </summary>
		private GenericCollection		m_DesignerToolBarButtonCollection	= new GenericCollection(new DesignerToolBarButton());
		private bool						m_Visible					= true;
		private bool						m_Enabled					= true;
		/// <summary>
		/// Only stores the Cursor value written through this class; the label is never placed on a
		/// form.
		/// </summary>
		private System.Windows.Forms.Label	m_DummyProperties					= new Label();

		#endregion

		#region Constructor

		public DesignerToolBar()
		{
			// The handler is attached once, before any buttons can be added through Buttons.
			m_DesignerToolBarButtonCollection.ObjectAdded+= new ObjectAddedEventHandler(m_DesignerToolBarButtonCollection_ObjectAdded);	
			
			// Set only when children are already present as the constructor runs.
			if( Controls.Count > 0)
			{
				m_CompositeControl = true;
			}

			// Removes the toolbar's divider line and sets each button to 16 by 15 pixels at
			// construction.
			Divider = false;
			ButtonSize = new Size(16,15);
		}
        
		#endregion
        
		#region HideProperties

		public Cursor Cursor
		{
			get { return m_DummyProperties.Cursor; }
			set { m_DummyProperties.Cursor = value; }
		}

		/// <summary>
		/// Held only in the field; base.Visible is never changed, and Enabled follows the same
		/// rule.
		/// </summary>
		[Category("Appearance")]
		[Description("Determines whether the control is visible")]
		public bool Visible
		{
			get { return m_Visible; }
			set { m_Visible = value; }
		}

		[Category("Appearance")]
		[Description("Determines whether the control is visible")]
		public bool Enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		[Browsable(false)]
		public new bool UseWaitCursor
		{
			get { return base.UseWaitCursor; }
			// Writes are ignored; reads return base.UseWaitCursor.
			set { }
		}

		[Browsable(false)]
		public new System.Drawing.Size Size
		{
			get { return base.Size; }
			set { base.Size = value; }
		}

		[Browsable(false)]
		public new System.Drawing.Point Location
		{
			get { return base.Location; }
			set { base.Location = value; }
		}

		[Browsable(false)]
		public new ContextMenuStrip ContextMenuStrip
		{
			get { return base.ContextMenuStrip; }
			set { }
		}

		[Browsable(false)]
		public new System.Windows.Forms.Padding Margin
		{
			get { return base.Margin; }
			set { }
		}

		[Browsable(false)]
		public new System.Drawing.Size MaximumSize
		{
			get { return base.MaximumSize; }
			set { }
		}

		[Browsable(false)]
		public new System.Drawing.Size MinimumSize
		{
			get { return base.MinimumSize; }
			set { }
		}

		[Browsable(false)]
		public new System.Windows.Forms.Padding Padding
		{
			get { return base.Padding; }
			set { }
		}

		[Browsable(false)]
		public new bool AutoSize
		{
			get { return base.AutoSize; }
			set { }
		}

		[Browsable(false)]
		public bool CompositeControl
		{
			get { return m_CompositeControl; }
			set { m_CompositeControl = value; }
		}

		[Browsable(false)]
		public new ControlBindingsCollection DataBindings
		{
			get { return null; }
			set { }
		}
        
		/// <summary>
		/// Hides ToolBar.Buttons and returns the GenericCollection instead. Assigning a new
		/// collection does not attach the ObjectAdded handler to it, so its additions never reach
		/// base.Buttons.
		/// </summary>
		[Category("Appearance")]
		[Description("The panels in the status bar")]
		[Editor(typeof(CollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public new GenericCollection Buttons
		{
			get { return m_DesignerToolBarButtonCollection; }
			set { m_DesignerToolBarButtonCollection = value; }
		}

		[Browsable(false)]
		public new ContextMenu ContextMenu
		{
			get { return base.ContextMenu; }
			set { base.ContextMenu = value; }
		}

		[Browsable(false)]
		public new System.Windows.Forms.ImageList ImageList
		{
			// Hidden from the property grid, but unlike most hidden members it still forwards
			// writes to the base ImageList.
			get { return base.ImageList; }
			set { base.ImageList = value; }
		}

		[Category("Design")]
		[Description("The name of your tool")]
		public String ToolName
		{
			// Maps straight onto Name.
			get { return Name; }
			set { Name = value; }
		}

		[Category("Design")]
		[Description("Your required modifier")]
		public Modifiers Modifier
		{
			get { return m_Modifier; }
			set { m_Modifier = value; }
		}
		#endregion

		#region Overides

		protected override void OnParentChanged(EventArgs e)
		{
			// Resets the real cursor to Arrow each time the parent changes.
			base.Cursor = System.Windows.Forms.Cursors.Arrow;
			
			base.OnParentChanged(e);
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{

			switch (m.Msg)
			{
				case WM_LMOUSEDOWN:

					// get x and y coordinates as 32bit IntPtr
					Int32 xy = (Int32)m.LParam;

					// convert IntPtr to x and y coordinates  
					int y = (int)((xy & 0xFFFF0000) >> 16); 
					// x is taken from the low 16 bits and y from the high 16 bits. For LParam
					// 0x00030010, this gives x = 16 and y = 3.
					int x = xy & 0xFFFF;

					// fire onmousedown. This example assumes left button is pressed.
					OnMouseDown(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 0, x, y, 0));
					// base.WndProc never receives the press, so the native toolbar does not act on
					// it; handlers see only MouseDown with Left, zero clicks and zero delta.
					return;
				case WM_LBUTTONDBLCLK:
					// Double-clicks are consumed with no further handling.
					break;
				default:

					// just proceed with base class method
					base.WndProc(ref m);
					break;
			}
	    
		}

		public override string ToString()
		{
			// Produces "System.Windows.Forms.ToolBar" for a DesignerToolBar.
			return this.GetType().BaseType.ToString();
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Every addition rebuilds base.Buttons completely, so it always matches the collection's
		/// order and count. Adding a fourth entry clears three buttons and re-adds four. An entry
		/// of any type other than DesignerToolBarButton makes the cast throw InvalidCastException.
		/// </summary>
		private void m_DesignerToolBarButtonCollection_ObjectAdded(Object Sender, EventArgs e)
		{
			base.Buttons.Clear();
			
			foreach(Object ToolBarButton in m_DesignerToolBarButtonCollection)
			{
				base.Buttons.Add((DesignerToolBarButton)ToolBarButton);
			}
		}
        
		#endregion

		#region Public Methods

		public void KillEvent()
		{
			try
			{
				// Delegate equality by target and method lets this new instance remove the handler
				// attached in the constructor. A second call, or a call after Buttons was
				// replaced, removes nothing, and the empty catch swallows any exception.
				m_DesignerToolBarButtonCollection.ObjectAdded -= new ObjectAddedEventHandler(m_DesignerToolBarButtonCollection_ObjectAdded);
			}
			catch{}
		}
		#endregion
	}
}
