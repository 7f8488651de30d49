using System.Windows.Forms;

namespace TeldaLix.FormControls
{
	// splitter class
	internal class BaseSplitter: Splitter
	{
		/// <summary>
		/// Position as a percentage of the parent's width or height. For example, Left = 200 in a
		/// parent 800 wide gives 25.0.
		/// </summary>
		private float m_LocationPercentage;
		/// <summary>
		/// On by default. When off, the percentage keeps its last value while the splitter moves.
		/// </summary>
		private bool m_CalcPercentage = true;

		public BaseSplitter() : base()
		{}

		/// <summary>
		/// Sets whether the location percentage is to be calculated or not
		/// </summary>
		public bool CalcPercentage
		{
			set
			{
				this.m_CalcPercentage = value;
			}
		}

		/// <summary>
		/// Gets the location percentage in 1.0 -> 100.0
		/// </summary>
		public float LocationPercentage
		{
			get
			{
				return this.m_LocationPercentage;
			}
		}

		/// <summary>
		/// Handles splitter moved
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSplitterMoved(SplitterEventArgs e)
		{
			// Without a parent there is no width or height to divide by. Docking values not listed
			// below leave the percentage unchanged.
			if((this.Parent != null) && (this.m_CalcPercentage == true))
			{
				switch(this.Dock)
				{
					case DockStyle.Left:
						this.m_LocationPercentage = (float)this.Left / ((float)this.Parent.Width * 0.01f);
						break;
					case DockStyle.Right:
						// Right and Bottom measure from the far edge. For example, a parent 800
						// wide with Left = 600 gives 25.0.
						this.m_LocationPercentage = (float)(this.Parent.Width - this.Left) / ((float)this.Parent.Width * 0.01f);
						break;
					case DockStyle.Top:
						this.m_LocationPercentage = (float)this.Top / ((float)this.Parent.Height * 0.01f);
						break;
					case DockStyle.Bottom:
						this.m_LocationPercentage = (float)(this.Parent.Height - this.Top) / ((float)this.Parent.Height * 0.01f);
						break;
				}
			}

			// call the base class method
			base.OnSplitterMoved (e);
		}

		/// <summary>
		/// Calculates the location percentage
		/// </summary>
		public void CalcLocationPercentage()
		{
			// Passes null event arguments, so base.OnSplitterMoved and any SplitterMoved handlers
			// must accept a null argument.
			this.OnSplitterMoved(null);
		}
	}
}
