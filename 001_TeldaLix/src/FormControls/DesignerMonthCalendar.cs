/*
 * Wraps MonthCalendar for a form design surface. A left-button press is raised as MouseDown
 * instead of reaching the native calendar, and double-clicks are dropped. Dock and several layout
 * properties ignore assignments. The date-related properties are hidden from the grid but still
 * pass to the calendar. Visible, Enabled, Cursor, Modifier and CompositeControl keep the designed
 * values apart from the live control, so the calendar stays shown, enabled and under the arrow
 * cursor while these values are edited.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using TeldaLix.Enumerations;


namespace TeldaLix.FormControls
{
	public class DesignerMonthCalendar : MonthCalendar
	{
		private const int WM_LMOUSEDOWN = 0x0201;
		private const int WM_LBUTTONDBLCLK = 0x0203;
		/// <summary>
		/// Becomes true when the base constructor has already created child controls, and can be
		/// overwritten through CompositeControl.
		/// </summary>
		private bool m_CompositeControl = false;
		private Modifiers m_Modifier = Modifiers.Private;
		private bool m_Visible = true;
		private bool m_Enabled = true;
		
		private Label m_DummyProperties = new Label(); // used solely for providing browseable properties
		
		public DesignerMonthCalendar()
		{
			if (Controls.Count > 0)
			{
				m_CompositeControl = true;
			}
		}
		/// <summary>
		/// Kept on the spare Label, so the designed cursor is not applied to this control.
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
		/// Assignments are dropped, so the calendar's docking cannot be changed through this
		/// property.
		/// </summary>
		[Browsable(false)]
		public new DockStyle Dock
		{
			set
			{
			}
			get
			{
				return base.Dock;
			}

		}
		/// <summary>
		/// Stored only in m_Visible, so the calendar stays shown. Enabled below is stored in
		/// m_Enabled in the same way.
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
		/// Hidden from the grid with an empty setter, so assignments are lost and the getter
		/// returns the base value. The other hidden properties with empty setters behave the same
		/// way.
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
		/// Hidden from the grid but passed through, so code can still resize and move the control.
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
		/// The bolded-date arrays, SelectionRange and TodayDate are hidden from the grid but still
		/// reach the calendar.
		/// </summary>
		[Browsable(false)]
		public new System.DateTime[] AnnuallyBoldedDates
		{
			set
			{
				base.AnnuallyBoldedDates = value;
			}
			get
			{
				return base.AnnuallyBoldedDates;
			}

		}
		[Browsable(false)]
		public new System.DateTime[] BoldedDates
		{
			set
			{
				base.BoldedDates = value;
			}
			get
			{
				return base.BoldedDates;
			}

		}
		[Browsable(false)]
		public new System.DateTime[] MonthlyBoldedDates
		{
			set
			{
				base.MonthlyBoldedDates = value;
			}
			get
			{
				return base.MonthlyBoldedDates;
			}

		}
		[Browsable(false)]
		public new System.Windows.Forms.SelectionRange SelectionRange
		{
			set
			{
				base.SelectionRange = value;
			}
			get
			{
				return base.SelectionRange;
			}

		}
		[Browsable(false)]
		public new System.DateTime TodayDate
		{
			set
			{
				base.TodayDate = value;
			}
			get
			{
				return base.TodayDate;
			}

		}
		/// <summary>
		/// MinDate and MaxDate pass through unchanged. MonthCalendar rejects a MinDate later than
		/// MaxDate, so the order of assignment matters when the range is narrowed.
		/// </summary>
		[Browsable(false)]
		public new System.DateTime MinDate
		{
			set
			{
				base.MinDate = value;
			}
			get
			{
				return base.MinDate;
			}

		}
		[Browsable(false)]
		public new System.DateTime MaxDate
		{
			set
			{
				base.MaxDate = value;
			}
			get
			{
				return base.MaxDate;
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
		/// Resets the real cursor to the arrow on every reparenting, before ParentChanged is
		/// raised.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.Cursor = Cursors.Arrow;
			base.OnParentChanged (e);

		}

		/// <summary>
		/// A left-button press is raised as MouseDown and kept from the native calendar, so the
		/// click does not reach the native calendar. Double-clicks are discarded, and all other
		/// messages reach the base.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			switch(m.Msg)
			{	
				case WM_LMOUSEDOWN:
				{
					// x is the low word of LParam and y is the high word. For 0x001E000A this
					// gives x = 10 and y = 30.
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
		/// Returns "System.Windows.Forms.MonthCalendar", the base type's name.
		/// </summary>
		public override string ToString()
		{
			return this.GetType().BaseType.ToString();
		}
	}
}
