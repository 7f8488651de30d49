using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using TeldaLix.Enumerations;

namespace TeldaLix.UserControls
{
	/// <summary>
	/// The overload label shown beside the code completion list: one line per entry, sized to its
	/// entries and wrapped so that it stays inside its parent.
	/// </summary>
	public class CodeCompletionLabel : Label
	{
		private StringCollection m_Entries = new StringCollection();

		public CodeCompletionLabel() : base()
		{
			this.BorderStyle = BorderStyle.FixedSingle;
			this.BackColor = SystemColors.Info;
			this.ForeColor = SystemColors.InfoText;
			this.Visible = false;
		}

		/// <summary>
		/// An empty label takes no room, so showing it with the list shows nothing.
		/// </summary>
		public void ClearEntries()
		{
			m_Entries.Clear();
			this.Text = "";
			this.Size = Size.Empty;
		}

		public void AddEntry(string Entry)
		{
			m_Entries.Add(Entry);
		}

		/// <summary>
		/// Sizes the label to its widest entry, with no limit on the width.
		/// </summary>
		public void CalcHeight()
		{
			FitEntries(30000);
		}

		/// <summary>
		/// A position in the right half of the parent is taken as the label's right edge, any
		/// other as its left edge.
		/// </summary>
		public void CalcHeight(int ScreenX)
		{
			CalcHeight(ScreenX, ScreenX > ParentWidth / 2 ? ScreenQuadrant.TopRight : ScreenQuadrant.TopLeft);
		}

		/// <summary>
		/// In a right quadrant ScreenX is the label's right edge, otherwise its left edge. The
		/// entries wrap to the width left between that edge and the parent's side, so the height
		/// can grow.
		/// </summary>
		public void CalcHeight(int ScreenX, ScreenQuadrant Quadrant)
		{
			if (Quadrant == ScreenQuadrant.TopRight || Quadrant == ScreenQuadrant.BottomRight)
			{
				FitEntries(ScreenX);
				this.Left = ScreenX - this.Width;
			}
			else
			{
				FitEntries(ParentWidth - ScreenX);
				this.Left = ScreenX;
			}
		}

		private int ParentWidth
		{
			get
			{
				return (this.Parent != null) ? this.Parent.ClientSize.Width : Screen.PrimaryScreen.WorkingArea.Width;
			}
		}

		private void FitEntries(int MaxWidth)
		{
			string[] Lines = new string[m_Entries.Count];
			m_Entries.CopyTo(Lines, 0);
			this.Text = String.Join("\n", Lines);

			using (Graphics g = this.CreateGraphics())
			{
				SizeF TextSize = g.MeasureString(this.Text, this.Font, Math.Max(MaxWidth - 8, 20));
				this.Width = (int)Math.Ceiling(TextSize.Width) + 8;
				this.Height = (int)Math.Ceiling(TextSize.Height) + 6;
			}
		}
	}
}
