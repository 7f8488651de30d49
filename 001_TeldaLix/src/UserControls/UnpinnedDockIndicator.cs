/*
 * Shows a 20-pixel-wide strip of bordered labels, one for each registered DockableControl, stacked
 * 80 pixels apart. Hovering a label highlights it and starts a 290 ms timer, and when the timer
 * ticks, UnpinnedItemSelected is raised only if the hovered title differs from the last one
 * reported. The host then calls SetNewSelection, which moves that control's content into the
 * shared sliding control and places it mostly off one edge of the main form. Controls are found by
 * Title, so titles act as keys, and Reset or removing the last control raises NowEmpty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using TeldaLix.Enumerations;

namespace TeldaLix.UserControls
{
	public class UnpinnedDockIndicator:UserControl
	{
		private Form m_MainApplicationForm;
		private DockableControl m_SlidingControl;
		private bool m_IsMouseOver;
		/// <summary>
		/// Holds DockableControl items in the order they were added, and each item's label position
		/// is derived from its place in that order.
		/// </summary>
		private ArrayList m_DockControls = new ArrayList();
		/// <summary>
		/// The title last reported through UnpinnedItemSelected; clearing it lets hovering the same
		/// title fire the event again.
		/// </summary>
		private string m_LastDockControlSelected =  "";
		private string m_CurrentDockControlSelected =  "";
		private System.Windows.Forms.Timer m_DelayTimer = new System.Windows.Forms.Timer();
		private UnpinnedItemSelectedEventHandler UnpinnedItemSelectedEvent;
		private EnteredEventHandler EnteredEvent;
		private NowEmptyEventHandler NowEmptyEvent;
		
		public UnpinnedDockIndicator(Form MainApplicationForm, DockableControl SlidingControl)
		{
			m_MainApplicationForm =  MainApplicationForm;
			m_SlidingControl =  SlidingControl;
			InitializeComponent();
		}
		
		public ArrayList DockControls
		{
			get
			{
				return m_DockControls;
			}
			
			set
			{
				m_DockControls =  value;
			}
		}

		public bool IsMouseOver
		{
			get
			{
				return m_IsMouseOver;
			}
			
			set
			{
				m_IsMouseOver =  value;
				
				// Entered is raised only on entering, never when the flag is set to false.
				if(m_IsMouseOver && EnteredEvent != null) 	EnteredEvent(this, null);		// Triggers the Unpinned list entered event
			}
		}
		
		public event UnpinnedItemSelectedEventHandler UnpinnedItemSelected
		{
			add
			{
				lock(this)
				{
					UnpinnedItemSelectedEvent += value;
				}
			}
		
			remove
			{
				lock(this)
				{
					UnpinnedItemSelectedEvent -= value;
				}
			}
		}
		
		public event EnteredEventHandler Entered
		{
			add
			{
				lock(this)
				{
					EnteredEvent += value;
				}
			}
		
			remove
			{
				lock(this)
				{
					EnteredEvent -= value;
				}
			}
		}
		
		public event NowEmptyEventHandler NowEmpty
		{
			add
			{
				lock(this)
				{
					NowEmptyEvent += value;
				}
			}
		
			remove
			{
				lock(this)
				{
					NowEmptyEvent -= value;
				}
			}
		}
		
		protected override void OnMouseEnter(EventArgs e)
		{
			this.IsMouseOver =  true;
			base.OnMouseEnter(e);
		}
		
		protected override void OnMouseLeave(EventArgs e)
		{
			this.IsMouseOver =  false;
			base.OnMouseLeave(e);
		}
		
		private void InitializeComponent()
		{
			this.Width =  20;
			m_DelayTimer.Interval =  290;
			m_DelayTimer.Tick += new EventHandler(this.DelayTimerExpired);
		}
		
		/// <summary>
		/// Acts as a one-shot delay, because leaving a label stops the timer, so only a hover
		/// lasting one full interval reaches this point and the tick stops the timer again.
		/// </summary>
		private void DelayTimerExpired(object sender, System.EventArgs e)
		{
			if(m_LastDockControlSelected != m_CurrentDockControlSelected && UnpinnedItemSelectedEvent != null)  UnpinnedItemSelectedEvent(this,  null);
			m_LastDockControlSelected =  m_CurrentDockControlSelected;
			m_DelayTimer.Stop();
		}	
		
		private void HighlightDockName(object sender, EventArgs e)
		{
			// Only the labels created in AddDockControl have this handler attached, so the sender
			// is always one of them.
			DerivedLabel cur= (DerivedLabel)sender;
			cur.BackColor =  SystemColors.Info;
			m_CurrentDockControlSelected =  cur.Text;
			IsMouseOver =  true;
			m_DelayTimer.Start();
		}
		
		private void UnHighlightDockName(object sender, EventArgs e)
		{
			Control cur= (Control)sender;
			cur.BackColor =  SystemColors.Control;
			IsMouseOver =  false;
			m_DelayTimer.Stop();
		}
		
		private DockableControl RetrieveSelectedDockControl(string TitleText)
		{
			for(int i =0;i<m_DockControls.Count;i++)
			{
				DockableControl  cur= (DockableControl)m_DockControls[i];
				
				if(cur.Title == TitleText)
				{
					return cur;
				}
			}
			
			return null;
		}
		
		public void AddDockControl(DockableControl DockCtrl)
		{
			// A new control starts at a third of the main form's width, so a 900-pixel form gives
			// 300.
			DockCtrl.Width =  m_MainApplicationForm.Width / 3;
			m_DockControls.Add(DockCtrl);
			
			DerivedLabel tmpLabel = new DerivedLabel();
			tmpLabel.Height = 80;
			tmpLabel.BorderStyle = BorderStyle.FixedSingle;
			tmpLabel.MouseEnter += new EventHandler(this.HighlightDockName);
			tmpLabel.MouseLeave += new EventHandler(this.UnHighlightDockName);
			tmpLabel.Width =  20;
			tmpLabel.Text = DockCtrl.Title;
			// The count is read after the Add, so the first label sits at 0 and the third at 160.
			tmpLabel.Top =  tmpLabel.Height * (m_DockControls.Count - 1);
			this.Controls.Add(tmpLabel);
		}
		
		public void RemoveDockControl(string Title)
		{
			int iTop;
			
			m_DockControls.Remove(RetrieveSelectedDockControl(Title));
			
			foreach(DerivedLabel TitleLabel in this.Controls)
			{
				if(TitleLabel.Text == Title)
				{
					this.Controls.Remove(TitleLabel);
					break;
				}
			}
			
			
			// Restacks the remaining labels at 0, 80, 160 and so on to close the gap left by the
			// removed one.
			iTop =  0;
			foreach(DerivedLabel cur in this.Controls)
			{
				cur.Top =  iTop;
				iTop+=80;
			}
			
			// If nothing left in dock trigger event so outside host controller can remove me
			if(m_DockControls.Count == 0 && NowEmptyEvent != null)
			{
				NowEmptyEvent(this, null);
			}
		}
		
		public void UpdateNewSize(string Title)
		{
			// Stores the sliding control's current width on the named control, so the next
			// SetNewSelection restores that size.
			RetrieveSelectedDockControl(Title).Width =  m_SlidingControl.Width;
		}
		
		public void SetNewSelection()
		{
			// The old content is removed before the chosen control's content is added at the end
			// of this method.
			m_SlidingControl.Title =  m_CurrentDockControlSelected;
			m_SlidingControl.RemoveControl();
			
			DockableControl tmpCtrl = RetrieveSelectedDockControl(m_CurrentDockControlSelected);
			m_SlidingControl.Width =  tmpCtrl.Width;
			
			if(m_SlidingControl.UnpinnedDockStatus == UnpinnedDockIndicatorSelected.Left)
			{
				// With a width of 300, Left becomes -280, leaving 20 pixels inside the left edge;
				// the right-side branch likewise leaves 20 pixels inside the form.
				m_SlidingControl.Left =  -(m_SlidingControl.Width  - 20);
			}
			else
			{
				m_SlidingControl.Left =  m_MainApplicationForm.Width - 20;
			}
			
			m_SlidingControl.AddControl(tmpCtrl.AddedControl);
		}
		
		public void AddControlToDockControl(string Title, Control Ctrl)
		{
			RetrieveSelectedDockControl(Title).AddControl(Ctrl);
		}
		
		public void Reset()
		{
			m_DockControls.Clear();
			Controls.Clear();
			
			m_LastDockControlSelected =  "";
			
			// Unlike RemoveDockControl, this raises NowEmpty without checking the count, whenever
			// a handler is attached.
			if(NowEmptyEvent   != null)   NowEmptyEvent(this,  null);
		}
		
		public void ClearLastSelectedControlReference()
		{
			m_LastDockControlSelected =  "";
		}
	}
}
