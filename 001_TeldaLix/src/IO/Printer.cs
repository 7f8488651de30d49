using System;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing;
using FileIOLib = TeldaLix.IO;
using StringGenericMethods = TeldaLix.Strings.StringGenericMethods;

namespace TeldaLix.IO
{
	/// <summary>
	/// Summary description for Printer.
	/// </summary>
	public class Printer
	{
		/// <summary>
		/// The fixed-pitch font lets every character advance by the same width in PrintPage.
		/// </summary>
		private Font         m_Font       = new Font("Courier New", FONTSIZE, GraphicsUnit.Point);
		private int          m_FontSize   = FONTSIZE;
		private float        m_PageBodyBottom;
		
		private int          m_PageNumber;
		private int          m_CurrentLine;
		private int          m_CurrentCharPos;
		
		private bool         m_StillRemainingChars;		
		private bool         m_LineNumbers;
		private bool         m_AutoFontSize;

		private PrintDocument m_Document  = new PrintDocument();

		private string[]     m_Lines;

		private bool         m_PrintBoundary = true;
		private string       m_Header        = "";
		private string       m_Footer        = "";

		const int FONTSIZE = 9;

		public Printer()
		{
			InitDocumentAttributes();
		}

		public string Header
		{
			set {m_Header = value;}
		}

		public string Footer
		{
			set { m_Footer = value;}
		}

		public bool PrintBoundary
		{
			set { m_PrintBoundary = value;}
		}

		public bool LineNumbers
		{
			set {m_LineNumbers = value; }
		}

		public int FontSize
		{
			set 
			{
				// Only sizes 4 to 9 are accepted. Other values leave the current font unchanged.
				if (value > 3 && value < 10)
				{
					m_FontSize = value;
					m_Font.Dispose();
					m_Font = new Font("Courier New", m_FontSize, GraphicsUnit.Point);
				}
			}
		}

		public bool AutoFontSize
		{
			set { m_AutoFontSize = value; }
		}

		private void InitDocumentAttributes()
		{
			m_Document.BeginPrint +=new PrintEventHandler(m_Document_BeginPrint);
			m_Document.PrintPage  +=new PrintPageEventHandler(m_Document_PrintPage);
		}

		/// <summary>
		/// Space for one line of text is kept free above the bottom margin when a footer is set.
		/// The footer is drawn there.
		/// </summary>
		private void CalcPageBodyBottom(PrintPageEventArgs Print)
		{
			SizeF TextSize = Print.Graphics.MeasureString("X", m_Font);

			float FooterHeight = 0;
			if (m_Footer  != "") FooterHeight = TextSize.Height;

			m_PageBodyBottom = Print.MarginBounds.Bottom-FooterHeight;
		}

		/// <summary>
		/// The font size steps down from 9 until the longest line fits. For example, with a
		/// character advance of 7 and 100 columns, 7*100 = 700 fits a margin width of 750. If
		/// nothing fits, size 1 is kept.
		/// </summary>
		private void CalcFontSize(PrintPageEventArgs Print)
		{
			int MaxColumns = 0;
			float Width    = 0;

			foreach (string Line in m_Lines)
			{
				if (Line.Length > MaxColumns) MaxColumns = Line.Length;
			}
			
			m_FontSize = FONTSIZE; // set font to large

			while (m_FontSize > 0)
			{
				m_Font.Dispose();
				m_Font = new Font("Courier New", m_FontSize, GraphicsUnit.Point);

				SizeF TextSize = Print.Graphics.MeasureString("X", m_Font); 
				// The advance per character is what "XX" measures beyond "X", the same as in
				// PrintPage.
				Width      = (Print.Graphics.MeasureString("XX", m_Font).Width - TextSize.Width) * MaxColumns ; 

				if (Width < Print.MarginBounds.Width) return;  // Font fits

				m_FontSize = m_FontSize - 1; // Next smaller font;
			}
		}

		public void Print(string[] Lines, int TabSize)
		{
			if (Lines.Length > 0)
			{
				// The lines are copied, so tab replacement leaves the caller's array unchanged. An
				// empty array prints nothing.
				m_Lines = new string[Lines.Length];
				Lines.CopyTo(m_Lines, 0);
		
				for (int i = 0; i < m_Lines.Length; i++)
					m_Lines[i] = StringGenericMethods.ReplaceTabsWithSpaces(m_Lines[i], TabSize);

				try 
				{
					m_Document.Print();
				}
				catch
				{
					MessageBox.Show("An error occurred when attempting to print document", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Any failure, whether reading or printing, is reported as a missing or corrupt file. The
		/// file is closed in every case.
		/// </summary>
		public void Print(string FileName, int TabSize)
		{
			TeldaLix.IO.FileIO MyFile  = null;
			
			try
			{
				MyFile  = new FileIOLib.FileIO(FileName, Enumerations.Access.OpenTextRead);
				m_Lines = MyFile.ReadTextFileToArray();

				for (int i = 0; i < m_Lines.Length; i++)
					m_Lines[i] = StringGenericMethods.ReplaceTabsWithSpaces(m_Lines[i], TabSize);
						
				m_Document.Print();
			}
			catch
			{
				MessageBox.Show("The file " + FileName+" is either missing or corrupt. Print cancelled.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				if (MyFile != null) MyFile.CloseAll();
			}
		}

		public void PageSetup()
		{
			try
			{
				PageSetupDialog dialog = new PageSetupDialog();
				dialog.Document = m_Document;

				dialog.AllowOrientation = false;

				// Metric Settings: the dialog converts millimetres to and from hundredths of an inch
				// itself; scaling the margins by 2.54 here made them grow at every opening.
				dialog.EnableMetric = true;

				dialog.MinMargins = new Margins(100, 100, 100, 100);

				dialog.ShowDialog();
			}
			catch
			{
				MessageBox.Show("An error occurred when attempting to view page settings. Is a printer installed?", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);				
			}
		}

		/// <summary>
		/// The counters are reset, so every print job starts at the first line and page 1.
		/// </summary>
		private void m_Document_BeginPrint(object sender, PrintEventArgs Print)
		{
			m_PageNumber     = 0;
			m_CurrentLine    = 0;
			m_CurrentCharPos = 0;
		}

		private void m_Document_PrintPage(object sender, PrintPageEventArgs Print)
		{
			if (m_Lines == null) return;

			// libgdiplus places printed text in points whatever the page unit, so the page is
			// drawn in points scaled to hundredths of an inch, the unit of the margins.
			Print.Graphics.PageUnit  = GraphicsUnit.Point;
			Print.Graphics.Transform = new System.Drawing.Drawing2D.Matrix(0.72f, 0, 0, 0.72f, 0, 0);

			if (m_AutoFontSize) CalcFontSize(Print);
			
			CalcPageBodyBottom(Print);
			SizeF TextSize = Print.Graphics.MeasureString("X", m_Font);        
			// The width of the largest line number, such as "120: ", sets the indent for the body
			// on every page.
			SizeF LineNoSize = Print.Graphics.MeasureString(string.Format("{0}: ", m_Lines.Length), m_Font, Print.MarginBounds.Width);
	
			if (!m_LineNumbers)            // No Line numbers to print
				LineNoSize.Width = 0;

			float PageBodyX;
			float PageLine  = Print.MarginBounds.Top;
			PageBodyX       = Print.MarginBounds.Left + LineNoSize.Width;
			int  PageLineNo = 0;

			Pen MyPen       = new Pen(Color.Black, 1.0f);

			m_PageNumber++;
			string Header      = m_Header      + " - Page:" + m_PageNumber;
			string Footer      = m_Footer      + " - Page:" + m_PageNumber;

			// From here on, the width is the per-character advance used for layout: what "XX"
			// measures beyond "X", so the padding MeasureString may add cancels out.
			TextSize.Width     = Print.Graphics.MeasureString("XX", m_Font).Width - TextSize.Width;
			
			if (m_Header != "")         // Print header
			{
				Print.Graphics.DrawString(Header, m_Font,
					Brushes.Black, new PointF(Print.MarginBounds.Left+LineNoSize.Width, PageLine));
				
				PageLine += TextSize.Height;
				if (!m_PrintBoundary)
					{
						Print.Graphics.DrawLine(MyPen, Print.MarginBounds.Left, PageLine, Print.MarginBounds.Right, PageLine);
					}
			}

			if (m_PrintBoundary)
				Print.Graphics.DrawRectangle(MyPen, Print.MarginBounds.Left+LineNoSize.Width, PageLine, Print.MarginBounds.Right-(Print.MarginBounds.Left+LineNoSize.Width), m_PageBodyBottom-PageLine);
			
			while (true)
			{
				string Line = m_Lines[m_CurrentLine];

				// A wrapped continuation starts under the first non-space character of its line.
				if (m_StillRemainingChars)  // Indent a remaining line by the tabsize of the last line
				{
					int LeadingSpaces = 0;

					for (int i = 0; i < Line.Length; i++)
					{
						if (Line[i] != ' ') break;
						LeadingSpaces++;
					}

					PageBodyX +=  TextSize.Width * LeadingSpaces;
				}

				// PageLineNo > 0 forces at least one line onto each page, so a font taller than
				// the body cannot stall the job.
				if (PageLine+TextSize.Height > m_PageBodyBottom && PageLineNo > 0)
				{
					Print.HasMorePages = true;  // Go to new page
				}
				else
				{
					if (!m_StillRemainingChars && m_LineNumbers)
					{
						Print.Graphics.DrawString(string.Format("{0}: ", m_CurrentLine+1), m_Font,
							Brushes.Black, new PointF(Print.MarginBounds.Left, PageLine));
					}

					m_StillRemainingChars = false;
					while (m_CurrentCharPos < Line.Length)
					{
						Print.Graphics.DrawString(Line[m_CurrentCharPos].ToString(), m_Font,
							Brushes.Black, new PointF(PageBodyX, PageLine));
						
						PageBodyX += TextSize.Width;
						m_CurrentCharPos++;

						// The line wraps when fewer than two character widths remain before the
						// right margin. m_CurrentCharPos keeps the place, even across a page
						// break.
						if (PageBodyX > Print.MarginBounds.Right - (TextSize.Width*2))
						{
							m_StillRemainingChars = true;
							break;
						}
					}
					
					PageLine  += TextSize.Height;

					PageBodyX    = Print.MarginBounds.Left + LineNoSize.Width;
					PageLineNo++;
				}

				if (Print.HasMorePages)
				{
					break;
				}

				// The line advances only after all of its characters are drawn.
				if (!m_StillRemainingChars)
				{
					m_CurrentLine++;
					m_CurrentCharPos = 0;

					if (m_CurrentLine == m_Lines.Length)  // Ended
					{
						break;
					}
				}
			}

			if (m_Footer != "")         // Print Footer
			{
				if (!m_PrintBoundary)
					{
						Print.Graphics.DrawLine(MyPen, Print.MarginBounds.Left, m_PageBodyBottom, Print.MarginBounds.Right, m_PageBodyBottom);
						PageLine += TextSize.Height;
					}

				Print.Graphics.DrawString(Footer, m_Font,
					Brushes.Black, new PointF(Print.MarginBounds.Left+LineNoSize.Width, m_PageBodyBottom));
			}
		}
	}
}
