/*
 * A self-drawn text editor: the document is one string per line in m_LinesOfText, and key and
 * mouse handlers edit those strings and move the caret m_Location, then resize the virtual area,
 * scroll the caret into view and Invalidate, so OnPaint redraws text, caret, selection and popups
 * from that shared state. Selections are SelectedLineInfo records rebuilt from a mouse anchor and
 * the caret, and Delete, Cut and Copy consume them. Undo restores either one line's earlier text
 * or a whole-document snapshot taken before Cut, Paste and Delete. Typing '.' or '(' in source
 * files fills the completion popups, so TypeInfo and MainForm must be assigned before input
 * arrives.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using TeldaLix.UserControls;
using TeldaLix.FormControls;
using TeldaLix.Enumerations;
using TeldaLix.IO;
using TeldaLix.Strings;
using TeldaLix.Managers;
using TeldaLix.Structures;

namespace TeldaLix.UserControls
{
	/// <summary>
	/// The caret m_Location holds X as a character index into its line, where a tab counts as one
	/// character, and Y as a line index; both are floats and every use casts them to int, so a
	/// fractional Y left by CalcLineColumn still addresses a whole line.
	/// </summary>
	public class EditBox : UserControl
	{
				
		#region Delegates

		/// <summary>
		/// Raised at the end of DisplaySelectedLines, which runs on every paint, so handlers are
		/// called once per paint whose selection pass finishes without an exception, whether or not
		/// the selection changed.
		/// </summary>
		public event SelectionStatusEventHandler SelectionChanged;				
		
		#endregion
		
		#region Constant Fields		
		
		private const char CLOSE_BRACE						= '}';
		private const char OPEN_BRACKET						= '(';
		private const char CLOSE_BRACKET					= ')';
		private const char PERIOD							= '.';
		/// <summary>
		/// Enter arrives in OnKeyPress as this character, and that case splits the caret line and
		/// applies auto-indent.
		/// </summary>
		private const char CARRIAGE_RETURN						= '\r';

		#endregion
		
		#region Fields		

		#region CodeCompletion/TypeInfo variables
		/// <summary>
		/// Gates the '.' and '(' lookups in OnKeyPress; when false no completion list or overload
		/// tip is requested.
		/// </summary>
		private bool				m_CodeCompletion			= true;
		private bool				m_SyntaxHighlight			= true;
		/// <summary>
		/// Read by the '}' and Enter cases of OnKeyPress; the FileType setter overwrites it, so a
		/// value set before FileType is lost.
		/// </summary>
		private bool				m_AutoIndent				= true;
		#endregion
		
		#region ScrollBar variables
		/// <summary>
		/// Set by Tick while a drag scrolls past an edge and reset to None on mouse up;
		/// AddSelectedLines reads it to decide whether the caret line of a downward drag is taken
		/// whole.
		/// </summary>
		private ScrollingDirection	m_ScrollingDirection;
		/// <summary>
		/// First and last visible line as fractional indexes, computed at each paint from the
		/// vertical scroll value and client height; CalcLineColumn and the drag code clamp the
		/// caret between them.
		/// </summary>
		private float				m_VisibleStartLine			= 0;
		private float				m_VisibleEndLine			= 0;
		#endregion
		
		#region Fonts, int fields
		/// <summary>
		/// A monospaced font is assumed: every column, caret and selection calculation multiplies a
		/// character count by the single advance width measured from this font.
		/// </summary>
		private Font				m_Font						= new Font("Courier New", 10);
		/// <summary>
		/// Tab width in characters; the tab stop in m_StringFormat is this times the character
		/// width, for example 3 × 8 px = 24 px.
		/// </summary>
		private int					m_TabSize					= 3;
		#endregion
		
		#region Point fields
		/// <summary>
		/// Caret position at the moment '(' requested overloads, which is the index where '(' was
		/// inserted; the tip closes when the caret leaves that line or moves left of it.
		/// </summary>
		private PointF				m_BracketLocation			= new PointF(0, 0);
		/// <summary>
		/// Index of the '.' that started capture; the text typed after it filters the completion
		/// list.
		/// </summary>
		private PointF				m_PeriodLocation			= new PointF(0, 0);
		/// <summary>
		/// Pen position while painting lines; DisplayVisibleLines sets Y per row and
		/// ApplySyntaxHighlight advances X token by token.
		/// </summary>
		private PointF				m_CharPos					= new PointF(0, 0);
		private PointF				m_Location					= new PointF(0, 0);
		/// <summary>
		/// Anchor of a mouse selection, set from the caret on left mouse down; AddSelectedLines
		/// spans from here to the caret.
		/// </summary>
		private PointF				m_SelectionStartLocation	= new PointF(0, 0);
		/// <summary>
		/// Caret restored by the snapshot form of Undo; Cut and Delete move it to the start of the
		/// removed text.
		/// </summary>
		private PointF				m_UndoStartLocation			= new PointF(0, 0);
		/// <summary>
		/// Last mouse position in client coordinates; during a drag it can lie outside the client
		/// area, which is what starts timer scrolling.
		/// </summary>
		private Point				m_MousePos					= new Point(0, 0);
		#endregion
		
			
		#region Size fields
		/// <summary>
		/// Width is the per-character advance and height the line height; both are measured once at
		/// construction.
		/// </summary>
		private SizeF				m_CharacterSize				= new SizeF(0, 0);
		/// <summary>
		/// Size of the whole document in pixels: height is line count × line height, width is the
		/// longest line's measured width plus one character.
		/// </summary>
		private SizeF				m_VirtualClientSize			= new SizeF(0, 0);
		/// <summary>
		/// Client size minus the scroll bars, refreshed by UpdateMeasurements at each paint.
		/// </summary>
		private Size				m_ControlClientSize			= new Size(0, 0);
		#endregion
						
		#region Collection fields
		/// <summary>
		/// SelectedLineInfo entries in ascending line order, one per touched line; Delete and Cut
		/// walk it backwards so removing text from later lines keeps earlier indexes valid.
		/// </summary>
		private ArrayList			m_SelectedLines				= new ArrayList();
		private ArrayList			m_CodeBlockCollection		= new ArrayList();
		#endregion
		
		#region StringCollection fields
		/// <summary>
		/// The document itself. The instance is never replaced, only cleared and refilled, and is
		/// the one passed to the completion manager at construction; handlers that index it by the
		/// caret add an empty line first when it is empty.
		/// </summary>
		private StringCollection	m_LinesOfText				= new StringCollection();
		/// <summary>
		/// Whole-document snapshot taken before Cut, Paste and Delete; Undo swaps it with the
		/// current text, so a second Undo brings the edit back.
		/// </summary>
		private StringCollection	m_UndoLinesOfText			= new StringCollection();
		private StringCollection	m_UsingCollection			= new StringCollection();
		#endregion
		
		#region Other Controls
		private VScrollBar			m_CVScrollBar				= new VScrollBar();
		private HScrollBar			m_CHScrollBar				= new HScrollBar();
		#endregion
		
		#region Regex's
		// The C# split of the default FileType, as Mono may paint the editor before FileType is set.
		private Regex			m_TokenSplitter							= new Regex("([ \\t.!,{}():;[])");
		#endregion
		
		#region Strings
		/// <summary>
		/// Forwarded to the completion manager by the property setter; the field only serves the
		/// getter.
		/// </summary>
		private string				m_AutoCompleteDirectory		= "";
		private string				m_AutoCompleteProjectDirectory	= "";
		#endregion
		
		#region String Arrays		
		/// <summary>
		/// Compared exactly in ApplySyntaxHighlight, and only for tokens whose first character is a
		/// lowercase letter, outside comments and tags.
		/// </summary>
		private string[]		m_Keywords = {"abstract", "case", "continue", "else", "finally", "if", 
											  "is", "object", "protected", "sealed", "struct", "typeof", "using",
											  "as", "catch", "decimal", "enum", "fixed", "implicit", "lock", "operator",
											  "public", "short", "switch", "uint", "virtual", "base", "char", "default",
											  "event", "float", "in", "long", "out", "readonly", "sizeof", "this", "ulong", 
											  "void", "bool", "checked", "delegate", "explicit", "for", "int", "namespace",
						                      "override", "ref", "stackalloc", "throw", "unchecked", "while", "break", "class",
						                      "do", "extern", "foreach", "interface", "new", "params", "return", "static",
						                      "true", "unsafe", "byte", "const", "double", "false", "goto", "internal", "null",
								              "private", "sbyte", "string", "try", "ushort"};
		#endregion
		
		#region Controls
		/// <summary>
		/// Host-supplied controls: the message list is searched when lines are removed, the panel
		/// shows line and column, and the completion popup must be set before any key or click.
		/// </summary>
		private ListView			m_CMessageListView			= null;
		private StatusBarPanel		m_CLineColumnPanel			= null;
		private CodeCompletionListView m_CTypeInfo				= null;
		#endregion
		
		#region Rectangles
		/// <summary>
		/// Primary screen working area captured once at construction; popups are flipped left or up
		/// when the caret lies past half its width or height.
		/// </summary>
		private Rectangle			m_ScreenWorkingArea;
		#endregion
		
		#region Forms
		/// <summary>
		/// DisplayTypeInfo and DisplayOverloads subtract its Left, Top and border height to turn
		/// screen coordinates into the popup locations.
		/// </summary>
		private Form			m_FMainForm					= null;
		#endregion
		
		#region Graphics
		/// <summary>
		/// Graphics created once from the control and used for measuring outside paint, such as in
		/// CalcVirtualWidth, AutoScrolling and CalcLineColumn.
		/// </summary>
		private Graphics			m_GDI						= null;
		#endregion
		
		#region Booleans fields
		/// <summary>
		/// Set by SelectAll so that Cut clears the whole document instead of removing entry by
		/// entry; a left mouse down clears it.
		/// </summary>
		private bool				m_SelectAll					= false;
		/// <summary>
		/// m_Paste or m_Cut makes Undo use the whole-document snapshot; UpdateUndoLine clears both,
		/// so after any typed character Undo reverts a single line again.
		/// </summary>
		private bool				m_Paste						= false;	
		private bool				m_Cut						= false;
		private bool				m_CaretVisible				= false;
		/// <summary>
		/// Set by GotoLine so the caret line is framed in red; the next key down, left click or
		/// Undo clears it.
		/// </summary>
		private bool				m_ErrorHighlight			= false;
		private bool				m_CanCut					= false;
		private bool				m_CanCopy					= false;
		private bool				m_CanUndo					= false;
		private bool				m_CanPaste					= false;
		private bool				m_Modified					= false;
		/// <summary>
		/// True between a left mouse down and the matching mouse up; mouse moves extend the
		/// selection only while it is set.
		/// </summary>
		private bool				m_CanSelect					= false;
		
		/// <summary>
		/// True while the pointer is outside the client area during a drag and m_Timer drives
		/// scrolling; OnMouseMove stops extending directly while it is set.
		/// </summary>
		private	bool				m_TimerScroll				= false;
		/// <summary>
		/// Parse states carried from line to line while painting: inside an unclosed block comment,
		/// inside an unclosed markup tag, and inside a script block.
		/// </summary>
		private	bool				m_LastLineOpenComment		= false;
		private	bool				m_LastLineOpenTag			= false;
		private	bool				m_LastLineScript			= false;

		/// <summary>
		/// Set when the vertical scroll value changes and cleared after each paint; while set, the
		/// paint rescans every line above the first visible one to recover the three carried
		/// states.
		/// </summary>
		private	bool				m_CalcOpenCommentTagLines	= true;

		#endregion
		
		#region Enumerations
		private	FileType			m_FileType					= FileType.Source;
		#endregion
		
		#region Timers
		private Timer				m_Timer						= null;
		private Timer				m_CaretTimer				= null;
		#endregion
		
		#region UndoLine
		/// <summary>
		/// Single-line undo record: the line number, that line's text before the current run of
		/// edits, and whether the record is live.
		/// </summary>
		private UndoLineInfo		UndoLine = new UndoLineInfo();
		#endregion
		
		//Other declarations
		private StringFormat		m_StringFormat				= new StringFormat();			
		private CodeCompletionManager m_CodeCompletionManager	= new CodeCompletionManager();
		
		#endregion
		
		#region Constructor and Initializers

		/// <summary>
		/// InitThisControl must run first, since it adds the first empty line and hands the
		/// collection to the completion manager; InitGraphicsAndMeasurements measures the character
		/// size that tab stops and all later layout depend on.
		/// </summary>
		public EditBox()
		{
			InitThisControl();
			AddControls();
			InitGraphicsAndMeasurements();
		}
		
		#endregion
		
		#region Properties			
		
		//Object declarations

		public bool CodeCompletion
		{
			get
			{
				return m_CodeCompletion;
			}
			set
			{
				m_CodeCompletion = value;
			}			
		}
		
		public Form MainForm
		{
			get
			{
				return m_FMainForm;
			}
			set
			{
				m_FMainForm = value;			
			}
		}

		/// <summary>
		/// The setter links the popup back to this editor and so throws for null; TurnOffTypeInfo
		/// and the key handlers use the popup without a null check.
		/// </summary>
		public CodeCompletionListView TypeInfo
		{
			get
			{
				return m_CTypeInfo;
			}
			set
			{
				m_CTypeInfo = value;
				m_CTypeInfo.EditBox = this;			
			}
		}
	
		public string AutoCompleteDirectory
		{
			get
			{
				return m_AutoCompleteDirectory;
			}
			set
			{
				m_AutoCompleteDirectory = value;
				m_CodeCompletionManager.AutoCompleteDirectory = value;			
			}
		}
		
		public string AutoCompleteProjectDirectory
		{
			get
			{
				return m_AutoCompleteProjectDirectory;
			}
			set
			{
				m_AutoCompleteProjectDirectory = value;
				m_CodeCompletionManager.ProjectAutoCompleteDirectory = value;	
			}
		}
				
		/// <summary>
		/// Besides storing the type, the setter turns auto-indent off only for plain text and, for
		/// ASP.NET and XML, adds '&lt;' and '&gt;' to the splitter so tags become separate tokens
		/// for tag colouring.
		/// </summary>
		public FileType FileType
		{
			get
			{
				return m_FileType;
			}
			set
			{
				m_FileType = value;
			
				if (m_FileType == FileType.Text)
				{
					m_AutoIndent = false;
				}
				else
				{
					m_AutoIndent = true;
				}
			
				if ( (m_FileType == FileType.AspNet) ||
					 (m_FileType == FileType.Xml) )
				{
					m_TokenSplitter		= new Regex("([ \\t.!,{}<>():;[])");
				}
				else
				{
					m_TokenSplitter		= new Regex("([ \\t.!,{}():;[])");
				}
			}
		}
		
		public SizeF VirtualClientSize
		{
			get
			{
				return m_VirtualClientSize;
			}
			set
			{
				m_VirtualClientSize = value;			
			}
		}

		/// <summary>
		/// Joins the entries with no separator, unlike Copy, which ends each one with '\n'; "ab" at
		/// the end of one line and "cd" at the start of the next give "abcd".
		/// </summary>
		public string SelectedText
		{
			get
			{
				string SelectedText = "";
				foreach (SelectedLineInfo SelectedLine in m_SelectedLines)
				{
					SelectedText += SelectedLine.Text;
				}
				return SelectedText;
			}
		}
		
		/// <summary>
		/// The getter returns a copy; the setter refills the shared collection, then recomputes the
		/// virtual height, width and scroll bar ranges.
		/// </summary>
		public string[] Lines
		{
			get
			{
				string[] Lines = new string[m_LinesOfText.Count];
			
				m_LinesOfText.CopyTo(Lines, 0);
			
				return Lines;			
			}
			set
			{
				m_LinesOfText.Clear();
				m_LinesOfText.AddRange(value);
				// For example 40 lines at a 16-pixel line height give a virtual height of 640.
				m_VirtualClientSize.Height = m_LinesOfText.Count * m_CharacterSize.Height;
				this.CalcVirtualWidth();
				this.UpdateMeasurements();
			}
		}
		
		public bool CanUndo
		{
			get
			{
				return m_CanUndo;
			}
			set
			{
				m_CanUndo = value;
			}
		}
		
		public bool CanCut
		{
			get
			{
				return m_CanCut;			
			} 
		}

		public bool CanCopy
		{
			get
			{
				return m_CanCopy;
			}
		}

		/// <summary>
		/// Reads the clipboard on every get and caches the answer; a value assigned through the
		/// setter is replaced at the next read.
		/// </summary>
		public bool CanPaste
		{
			get
			{
				IDataObject clipboard = Clipboard.GetDataObject();
				// Mono gives null for an empty clipboard.
				if (clipboard != null && clipboard.GetDataPresent(DataFormats.Text))
				{
					m_CanPaste = true;
					return m_CanPaste;
				}
				else
				{
					m_CanPaste = false;
					return m_CanPaste;				
				}
			}
			set
			{
				m_CanPaste = value;
			}
		}
		
		/// <summary>
		/// A click without a drag leaves one entry with empty text, which this treats as no
		/// selection.
		/// </summary>
		public bool Selection
		{
			get
			{
				if (m_SelectedLines.Count > 0)
				{
					SelectedLineInfo SelectedLine = (SelectedLineInfo)m_SelectedLines[0];
				
					if (m_SelectedLines.Count == 1 && SelectedLine.Text == "")
					{
						return false;
					}
					return true;
				}
				return false;
			}
		}
		
		public int TabSize
		{
			get
			{
				return m_TabSize;	
			}
			set
			{
				m_TabSize = value;
				// The stop is recomputed from the measured width so drawn tabs stay on the column
				// grid the painting code assumes.
				m_StringFormat.SetTabStops(0, new float[] {m_CharacterSize.Width * (float)m_TabSize } );
				CalcVirtualWidth();
				this.Invalidate();
			}
		}
		
		public StatusBarPanel LineColumnPanel
		{
			get
			{
				return m_CLineColumnPanel;
			}
			set
			{
				m_CLineColumnPanel = value;
			}
		}
		
		/// <summary>
		/// CheckErrorMessageRemoval reads subitem 1 as a file name compared with Parent.Text and
		/// subitem 2 as a line number, so it must be set before a line can be removed.
		/// </summary>
		public ListView MessageListView
		{
			set
			{
				m_CMessageListView = value;
			}
		}
		
		public bool SyntaxHighlight
		{
			get
			{
				return m_SyntaxHighlight;			
			}
			set
			{
				m_SyntaxHighlight = value;			
			}		
		}
		
		public bool AutoIndent
		{
			get
			{
				return m_AutoIndent;
			}
			set
			{
				m_AutoIndent = value;
			}
		}
		
		public bool Modified
		{
			get
			{
				return m_Modified;
			}
			set
			{
				m_Modified = value;
			}
		}
		#endregion

		#region Overriden Methods (Events and Notifications)

		/// <summary>
		/// DisplayVisibleLines applies the scroll translation to e.Graphics, and the later drawing
		/// keeps it, so the caret, selection and error line are drawn in document coordinates; the
		/// selection is drawn after the caret and covers it.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			
			UpdateMeasurements();
			DisplayVisibleLines(e.Graphics);
			DisplayCaret(e.Graphics);
			DisplaySelectedLines(e.Graphics);
			
			if (m_ErrorHighlight)
			{
				DisplayErrorLine(e.Graphics);			
			}
			
			// Popups are placed during paint, and each Display method clears its manager flag so
			// the placement happens once per request.
			if (m_CodeCompletionManager.DisplayTypeInfo)
			{
				DisplayTypeInfo(e.Graphics);
			}
			
			if (m_CodeCompletionManager.DisplayOverloads)
			{
				DisplayOverloads(e.Graphics);
			}
		
		}
		
		/// <summary>
		/// The caret is shown at once and then toggled every 500 ms by CaretFlash.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			m_CaretVisible = true;
			m_CaretTimer.Start();

			base.OnGotFocus (e);
		}
		/// <summary>
		/// Hides the caret and repaints so it does not stay drawn while another control has focus.
		/// </summary>
		protected override void OnLostFocus(EventArgs e)
		{
			try
			{
				m_CaretTimer.Stop();
				m_CaretVisible = false;
			}
			catch{}
			this.Invalidate();
			
			base.OnLostFocus (e);
		}
		
		/// <summary>
		/// Claiming every key sends arrows, Tab and Enter to OnKeyDown and OnKeyPress instead of to
		/// focus navigation.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			base.IsInputKey (keyData);
			return true;
		}

		/// <summary>
		/// Mono gives a character the control does not claim to the menus' mnemonics even without
		/// Alt, so typing "p" opened the Project menu; the editor claims every character, as it
		/// claims every key.
		/// </summary>
		protected override bool IsInputChar(char charCode)
		{
			return true;
		}

		/// <summary>
		/// Handles navigation and forward Delete; inserted characters arrive separately in
		/// OnKeyPress. Page keys scroll only and leave the caret where it is.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			m_CaretVisible = true;

			if (m_LinesOfText.Count == 0)
			{
				m_LinesOfText.Add("");
			}
			
			switch (e.KeyData)
			{
				case Keys.Delete:
				{
					TurnOffTypeInfo();
					if (this.Selection)
					{
						this.Delete();
					}
					else
					{
						this.UpdateUndoLine();
						// At the end of a line nothing is removed, so Delete does not join the
						// next line here.
						if ( (int)m_Location.X < m_LinesOfText[(int)m_Location.Y].Length )
						{
							m_LinesOfText[(int)m_Location.Y] = m_LinesOfText[(int)m_Location.Y].Remove( (int)m_Location.X, 1 );
							this.CalcVirtualWidth();
							this.AutoScrolling();
							this.Invalidate();
						}
					}
					break;
				}
				
				case Keys.Next:
				{
					TurnOffTypeInfo();
					// For example with Maximum 1000, LargeChange 300 and Value 500, 800 is not
					// below 700, so Value becomes 700; from 100 it becomes 400.
					if ( (m_CVScrollBar.Value + m_CVScrollBar.LargeChange) < (m_CVScrollBar.Maximum - m_CVScrollBar.LargeChange) )
					{
						m_CVScrollBar.Value += m_CVScrollBar.LargeChange;
					}
					else
					{
						m_CVScrollBar.Value = Math.Max(0, m_CVScrollBar.Maximum - m_CVScrollBar.LargeChange);
					}
				
					break;
				}
				
				case Keys.Prior:
				{
					TurnOffTypeInfo();
					if ( (m_CVScrollBar.Value - m_CVScrollBar.LargeChange) > 0 )
					{
						m_CVScrollBar.Value -= m_CVScrollBar.LargeChange;
					}
					else
					{
						m_CVScrollBar.Value = 0;
					}
				
					break;
				}
				
				case Keys.Left:
				{
					
					m_SelectedLines.Clear();	
					TurnOffTypeInfo();
				
					// Moving left from column 0 wraps to the end of the previous line; at the
					// start of the document the caret stays at 0.
					m_Location.X--;
				
					if ( m_Location.X < 0)
					{
						if (m_Location.Y >= 1)
						{
							m_Location.X = m_LinesOfText[(int)--m_Location.Y ].Length;
						}
						else
						{
							m_Location.X = 0;
						}
					}
				
					this.AutoScrolling();
					this.Invalidate();
				
					break;
				}
				
				case Keys.Right:
				{
					
					m_SelectedLines.Clear();	
					TurnOffTypeInfo();
				
					// Moving right past the end of a line wraps to the start of the next line,
					// except on the last line, where the caret stays at the end.
					m_Location.X++;
				
					if ( (int)m_Location.X > m_LinesOfText[(int)m_Location.Y].Length )
					{
						if (m_Location.Y < m_LinesOfText.Count - 1)
						{
							m_Location.Y++;
							m_Location.X = 0;
						}
						else
						{
							m_Location.X = m_LinesOfText[(int)m_Location.Y].Length;
						}
					}
				   
					this.AutoScrolling();
					this.Invalidate();
				
					break;
				}
				
				case Keys.Up:
				{
					int SelectedIndex;
					
					m_SelectedLines.Clear();
				
					// While the completion list captures text, Up moves its selection instead of
					// the caret, stopping at the first item, and only when an item is already
					// selected.
					if (m_CodeCompletionManager.CaptureText)
					{
						if (m_CTypeInfo.SelectedIndices.Count > 0)
						{
							SelectedIndex = m_CTypeInfo.SelectedIndices[0];
							SelectedIndex--;
						
							if (SelectedIndex < 0)
							{
								SelectedIndex = 0;							
							}
							
							m_CTypeInfo.Items[SelectedIndex].Selected = true;
							m_CTypeInfo.EnsureVisible(SelectedIndex);
						}
					}
					else
					{
					
						TurnOffTypeInfo();
				
						m_Location.Y --;
				
						if (m_Location.Y >= 0)
						{
							// The column is clamped rather than remembered: a caret at column 10
							// moving up onto a 4-character line lands at 4.
							if (m_Location.X > m_LinesOfText[(int)m_Location.Y].Length)
							{
								m_Location.X = m_LinesOfText[(int)m_Location.Y].Length;
							}						
						}
						else
						{
							m_Location.Y = 0;
						}
					
						this.AutoScrolling();
						this.Invalidate();
					}
					break;
				}
				
				case Keys.Down:
				{
					int SelectedIndex;
					
					m_SelectedLines.Clear();
					
					// Down moves the completion list selection while capture is on, stopping at
					// the last item.
					if (m_CodeCompletionManager.CaptureText)
					{
						if (m_CTypeInfo.SelectedIndices.Count > 0)
						{
							SelectedIndex = m_CTypeInfo.SelectedIndices[0];
							SelectedIndex++;
						
							if (SelectedIndex == m_CTypeInfo.Items.Count)
							{
								SelectedIndex = m_CTypeInfo.Items.Count - 1;							
							}
							
							m_CTypeInfo.Items[SelectedIndex].Selected = true;
							m_CTypeInfo.EnsureVisible(SelectedIndex);
						}
					}
					else
					{
						TurnOffTypeInfo();
						m_Location.Y ++;	
					
						if (m_Location.Y < m_LinesOfText.Count)
						{
							if (m_Location.X > m_LinesOfText[(int)m_Location.Y].Length)
							{
								m_Location.X = m_LinesOfText[(int)m_Location.Y].Length;
							}
						}
						else
						{
							m_Location.Y = m_LinesOfText.Count - 1;
						}
					
						this.AutoScrolling();
						this.Invalidate();
					}
					
					break;
				}
			}			
			DisplayLineColumnInfo();
			m_ErrorHighlight = false;
		}

		/// <summary>
		/// Each case either deletes the selection or records the undo line before changing text,
		/// inserts at the caret and advances X; after the switch the completion popups are updated,
		/// the selection cleared and the view rescrolled. Every key press, including Escape and the
		/// Ctrl+C, V or X characters that insert nothing, marks the document modified.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{	
			int Index = 0;
			string TempLine;
			float PreviousLineLength;
			
			switch (e.KeyChar)
			{
				case '.':
				{
					string[] Lines = this.Lines;
					
					// The check runs before the '.' is inserted, so m_Location then holds the
					// index the period will occupy and becomes m_PeriodLocation when capture
					// starts.
					if (m_CodeCompletion && CodeCompletionRequired(m_LinesOfText[(int)m_Location.Y], (int)m_Location.X))
					{
						m_CodeCompletionManager.ExecuteTypeInfo((int)m_Location.Y, (int)m_Location.X, m_CTypeInfo);
						if (m_CodeCompletionManager.CaptureText)
						{
							m_PeriodLocation = m_Location;
						}
					}
					
					if (this.Selection)
					{
						this.Delete();
					}
					else
					{
						this.UpdateUndoLine();
					}
					
					m_LinesOfText[(int)m_Location.Y] = m_LinesOfText[(int)m_Location.Y].Insert((int)m_Location.X, e.KeyChar.ToString() );
					m_Location.X++;
					break;
				}
				
				case '(':
				{	
					// An overload tip already shown is closed first, and m_BracketLocation records
					// the index the '(' will occupy.
					if (m_CodeCompletion && CodeCompletionRequired(m_LinesOfText[(int)m_Location.Y], (int)m_Location.X))
					{
						if (m_CTypeInfo.Overload.Visible)
						{
							TurnOffTypeInfo();
						}
						m_CodeCompletionManager.ExecuteOverloads((int)m_Location.Y, (int)m_Location.X, m_CTypeInfo);
						m_BracketLocation = m_Location;
					}
					
					if (this.Selection)
					{
						this.Delete();
					}
					else
					{
						this.UpdateUndoLine();
					}
					
					m_LinesOfText[(int)m_Location.Y] = m_LinesOfText[(int)m_Location.Y].Insert((int)m_Location.X, e.KeyChar.ToString() );
					m_Location.X++;
					break;
				}
				case ')':
				{	
					TurnOffTypeInfo();
					if (this.Selection)
					{
						this.Delete();
					}
					else
					{
						this.UpdateUndoLine();
					}
					
					m_LinesOfText[(int)m_Location.Y] = m_LinesOfText[(int)m_Location.Y].Insert((int)m_Location.X, e.KeyChar.ToString() );
					m_Location.X++;
					break;
				}
				case '}':
				{
					try
					{
						if (this.Selection)
						{
							this.Delete();
						}
						// With auto-indent a brace typed on a line of only tabs and spaces
						// replaces the character before the caret, removing one level: "\t\t" with
						// the caret at 2 becomes "\t}" with the caret at 2.
						if (m_AutoIndent)
						{
							this.UpdateUndoLine();
							string Line = m_LinesOfText[(int)m_Location.Y];
							// Starts true only when the caret is past column 0 and turns false at
							// the first character anywhere in the line that is neither tab nor
							// space.
							bool PreSpacesOnly = (m_Location.X > 0);
							for (int i = 0; i < Line.Length; i++)
							{
								if ( (Line[i] != '\t') &&
									 (Line[i] != ' ') )
								{
									PreSpacesOnly = false;
									break;
								}
							}
							
							// GetTabs counts the leading tabs, plus one when the first other
							// character is '{'.
							if ((GetTabs(Line) > 0)  && (PreSpacesOnly != false) ) 
							{
								m_LinesOfText[(int)m_Location.Y] = m_LinesOfText[(int)m_Location.Y].Remove( (int)--m_Location.X, 1 );
								m_LinesOfText[(int)m_Location.Y] = m_LinesOfText[(int)m_Location.Y].Insert( (int)m_Location.X++, "}" );
							}
							else
							{
								m_LinesOfText[(int)m_Location.Y] = m_LinesOfText[(int)m_Location.Y].Insert( (int)m_Location.X, e.KeyChar.ToString() );
								m_Location.X++;
							}
						}
						else
						{
							this.UpdateUndoLine();
							m_LinesOfText[(int)m_Location.Y] = m_LinesOfText[(int)m_Location.Y].Insert( (int)m_Location.X, e.KeyChar.ToString() );
							m_Location.X++;
						}
					}
					catch
					{
					}
					break;
				}	
					
				// Always inserts one literal tab at the caret; a selection is deleted first rather
				// than indented.
				case (char)9:
				{
					if (this.Selection)
					{
						this.Delete();
					}

					// Runs after Delete too, which clears the m_Cut flag Delete set, so a
					// following Undo restores this single line instead of the snapshot.
					this.UpdateUndoLine();
					m_LinesOfText[(int)m_Location.Y] = m_LinesOfText[(int)m_Location.Y].Insert((int)m_Location.X, "\t" );
					m_Location.X++;
					break;
				}
				
				case (char)8:
				{
					if (e.KeyChar == (char)8)
					{
						if (this.Selection)
						{
							this.Delete();
						}
						else
						{
							if (m_Location.X >= 1)
							{
								this.UpdateUndoLine();
								m_Location.X--;
								m_LinesOfText[(int)m_Location.Y] = m_LinesOfText[(int)m_Location.Y].Remove( (int)m_Location.X, 1 );
							}
							else if (m_Location.Y >= 1)
							{
								this.CheckErrorMessageRemoval((int)m_Location.Y + 1);
								
								//This piece of code merges the current line with the previous line.
								TempLine = "";
								PreviousLineLength = m_LinesOfText[(int)m_Location.Y-1].Length;
								// The caret is at 0 here, so any non-empty line is appended to the
								// previous line; an empty line is just removed.
								if ( (int)m_Location.X < m_LinesOfText[(int)m_Location.Y].Length )
								{
									TempLine = m_LinesOfText[(int)m_Location.Y];
									m_LinesOfText[(int)m_Location.Y-1] = m_LinesOfText[(int)m_Location.Y-1].Insert(m_LinesOfText[(int)m_Location.Y-1].Length, TempLine);
								}
								m_LinesOfText.RemoveAt((int)m_Location.Y);
								m_Location.Y--;
								// The caret lands at the join: previous line "int a" (length 5)
								// followed by "= 1;" leaves it at column 5.
								m_Location.X = PreviousLineLength;
								//End of merge code
								// The joined line starts a new undo record, so Undo cannot put back
								// an older text of it and drop the line joined onto it.
								UndoLine.Set = false;
								this.UpdateUndoLine();
								m_VirtualClientSize.Height -= (int)m_CharacterSize.Height;
							}
						}
					}
					break;					
				}
				
				case CARRIAGE_RETURN:
				{
					bool Found			= false;	
					bool RemoveSelected	= false;
					
					// With an entry selected in a visible completion list, InsertCodeCompletion
					// returns false after inserting the entry, so no line break follows; it
					// returns true when the typed word is already as long as the entry, and Enter
					// then breaks the line.
					if ((m_CTypeInfo.Visible) && (m_CTypeInfo.SelectedEntry != null))
					{
						RemoveSelected = true;
						Found = InsertCodeCompletion(m_CTypeInfo.SelectedItems[0].Text);
					}
					
					if ( (!RemoveSelected) || (RemoveSelected && (Found != false)))
					{
						TempLine = "";
					
						// At column 0 an empty line goes in above and the caret moves down with
						// its line; at or past the end an empty line goes in below; otherwise the
						// text after the caret moves to a new line.
						if ( m_Location.X < 1)
						{
							m_LinesOfText.Insert((int)m_Location.Y++, "");
						}
						else if ( m_Location.X >= m_LinesOfText[(int)m_Location.Y].Length)
						{
							m_LinesOfText.Insert((int)++m_Location.Y, "");
						}
						else
						{							
							TempLine = m_LinesOfText[(int)m_Location.Y].Substring((int)m_Location.X, m_LinesOfText[(int)m_Location.Y].Length - (int)m_Location.X);							
							m_LinesOfText[(int)m_Location.Y] = m_LinesOfText[(int)m_Location.Y].Remove((int)m_Location.X, m_LinesOfText[(int)m_Location.Y].Length - (int)m_Location.X);							
							m_LinesOfText.Insert((int)++m_Location.Y, TempLine);
						}
						
						this.m_VirtualClientSize.Height += m_CharacterSize.Height;
						this.m_CHScrollBar.Value = 0;
						this.m_Location.X = 0;
			
						if (m_AutoIndent)
						{
							TempLine = "";
							// The new line copies the previous line's leading tabs and gets one
							// more when that line's first other character is '{': "\tif (x)" gives
							// 1 tab, "\t{" gives 2.
							int IndentTabs = this.GetTabs(m_LinesOfText[(int)m_Location.Y-1]);
						
							for (Index = 0; Index < IndentTabs; Index++)
							{
								TempLine = TempLine + "\t";
							}
					
							m_LinesOfText[(int)m_Location.Y] = m_LinesOfText[(int)m_Location.Y].Insert(0, TempLine );
							m_Location.X = IndentTabs;
						}
					}
				
					// The new caret line starts a new undo record, as after a join.
					UndoLine.Set = false;
					this.UpdateUndoLine();
					break;
				}
				
				case (char)27:
				{
					break;
				}
				
				default:
				{
					//22 = paste (CTRL_V)
					//3 = copy (CTRL_C)
					//24 = cut (CTRL_X)
					if ( ( Convert.ToInt32(e.KeyChar) != 22 ) &&
						 ( Convert.ToInt32(e.KeyChar) != 24 ) &&
						 ( Convert.ToInt32(e.KeyChar) != 3  ) )
					{
						if ( this.Selection)
						{
							this.Delete();
						}
						else
						{
							this.UpdateUndoLine();
						}
				    
						m_LinesOfText[(int)m_Location.Y] = m_LinesOfText[(int)m_Location.Y].Insert((int)m_Location.X, e.KeyChar.ToString() );
						m_Location.X++;
					}

					break;
				}
			}//switch
			
			// While capture is on, the text between the period and the caret filters the list:
			// period at 4 and caret at 7 pass Substring(5, 2), the two characters typed. Leaving
			// the line or moving to or before the period closes the popups.
			if (m_CodeCompletionManager.CaptureText)
			{
				if ( (m_Location.Y == m_PeriodLocation.Y) && (m_Location.X > m_PeriodLocation.X) )
				{
					m_CTypeInfo.EditBox = this;
					try
					{
						string Line = m_LinesOfText[(int)m_PeriodLocation.Y];
						m_CTypeInfo.SelectEntry(Line.Substring( (int)m_PeriodLocation.X + 1, (int)(m_Location.X - m_PeriodLocation.X) - 1) );
					}
					catch
					{}
				}
				else
				{
					TurnOffTypeInfo();
				}
			}
			else if ((m_CTypeInfo.Overload.Visible) && (!m_CodeCompletionManager.CaptureText))
			{
				if ( (m_Location.Y != m_BracketLocation.Y) || (m_Location.X < m_BracketLocation.X) )
				{
					TurnOffTypeInfo();
				}
			}
			
			m_SelectedLines.Clear();
			this.CalcVirtualWidth();
			this.AutoScrolling();
			this.Invalidate();
			this.DisplayLineColumnInfo();
			
			m_Modified = true;
		}

		/// <summary>
		/// Five clicks is the synthetic event InsertCodeCompletion raises; it only reaches the base
		/// class, so the caret set by the completion is not moved to the mouse position.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if ( e.Clicks == 5 )
			{
				base.OnMouseDown (e);
				return;
			}
			
			m_MousePos.X = e.X;
			m_MousePos.Y = e.Y;
			
			if (e.Button == MouseButtons.Left)
			{				
				m_SelectAll = false;
				
				if (m_LinesOfText.Count == 0)
				{
					m_LinesOfText.Add("");
				}
			
				m_ErrorHighlight = false;
				m_CanSelect = true;
				m_SelectedLines.Clear();
			
				// The caret is placed from the stored mouse position, then copied into the anchor,
				// so a drag measures from the clicked character.
				this.CalcLineColumn();
			
				m_SelectionStartLocation.X = m_Location.X;
				m_SelectionStartLocation.Y = m_Location.Y;
			
				// A click before the period or on another line closes the popups; the overload tip
				// is judged against the period location too.
				if ((m_CodeCompletionManager.CaptureText) || (m_CTypeInfo.Overload.Visible))
				{
					if ( (m_Location.Y != m_PeriodLocation.Y) || (m_Location.X < m_PeriodLocation.X) )
					{
						TurnOffTypeInfo();
					}
				}
			
				this.DisplayLineColumnInfo();
				this.AutoScrolling();
				this.Invalidate();
			}
			base.OnMouseDown (e);
		}

		/// <summary>
		/// Only acts while the left button is held. Leaving the client area starts m_Timer once and
		/// jumps the caret line to the visible edge; coming back inside stops it; inside, the
		/// selection is rebuilt from the anchor to the pointer.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			m_MousePos.X = e.X;
			m_MousePos.Y = e.Y;
		
			try
			{
				if(m_CanSelect)
				{
					if(	e.Y > m_ControlClientSize.Height | 
						e.Y < 0 | 
						e.X > m_ControlClientSize.Width | 
						e.X < 0)	
					{
						if (!m_TimerScroll)
						{
							m_Timer.Start();
                        
							if (e.Y > m_ControlClientSize.Height)
							{
								m_Location.Y = m_VisibleEndLine;
								this.AddSelectedLines();
							}
							else if(e.Y < 0)
							{
								m_Location.Y = m_VisibleStartLine;
								this.AddSelectedLines();
							}
                        
							m_TimerScroll = true;
						}
					}
					else
					{
						if ((m_TimerScroll) && 
							(e.Y < m_ControlClientSize.Height) && 
							(e.Y >= 0) && 
							(e.X <= m_ControlClientSize.Width) && 
							(e.X >= 0) ) 
						{							
							m_Timer.Stop();
							m_TimerScroll = false;
						}					
					
						if(!m_TimerScroll)
						{
							this.AddSelectedLines();
							this.Invalidate();
						}
					}
				}
			}
			catch
			{
				m_SelectAll = false;
				m_ErrorHighlight = false;
				m_CanSelect = true;
				m_SelectedLines.Clear();
			
				this.CalcLineColumn();
			
				m_SelectionStartLocation.X = m_Location.X;
				m_SelectionStartLocation.Y = m_Location.Y;
				
				this.DisplayLineColumnInfo();
				this.AutoScrolling();
				this.Invalidate();
			}

			base.OnMouseMove (e);
		}
		
		/// <summary>
		/// Ends the drag: selection extension stops and timer scrolling is switched off.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
			    m_CanSelect = false;
			    m_ScrollingDirection = ScrollingDirection.None;

			    if (m_Timer != null)
			    {
				m_TimerScroll = false;
				m_Timer.Stop();
			    }

			    this.Invalidate();
			}

			base.OnMouseUp (e);
		}
		
		/// <summary>
		/// Selects the run around the anchor: letters, digits and '_' form a word, spaces and tabs
		/// a gap, and any other character is taken alone. In "foo_bar(x)" with the anchor at 2 the
		/// forward scan stops at 7 and the backward scan runs to -1, so [0, 7) gives "foo_bar".
		/// </summary>
		protected override void OnDoubleClick(EventArgs e)
		{
			try
			{
				SelectedLineInfo SelectedLine;
				int TempLoc = (int)m_SelectionStartLocation.X;
				int Endpos = TempLoc;
				int TempLoc2 = TempLoc;
				string Line = m_LinesOfText[(int)m_SelectionStartLocation.Y];
				bool InWord = false;
				bool PunctuationOnly = false;
				bool InSpaces = false;
				for (int Index = TempLoc; Index < Line.Length; Index++)
				{
					if ( ( ( Line[Endpos] >= 'A' ) && ( Line[Endpos] <= 'Z' ) )  ||
						 ( ( Line[Endpos] >= 'a' ) && ( Line[Endpos] <= 'z' ) ) ||
						 ( ( Line[Endpos] >= '0' ) && ( Line[Endpos] <= '9' ) ) || 
						 ( Line[Endpos] == '_' ) )
					{		
						if (!InSpaces)
						{
							Endpos++;
							InWord = true;
						}
					}
					else if ( (Line[Endpos] == ' ' ) || 
							  (Line[Endpos] == '\t' ) )
					{
						if (!InWord)
						{
							Endpos++;
							InSpaces = true;
						}
					}
					else if ( (!InWord) && (!InSpaces) )
					{
						Endpos++;
						PunctuationOnly = true;
						break;
					}
				}

				// The backward scan starts one character left of the anchor and is skipped when
				// the forward scan found a lone punctuation character.
				InSpaces = false;
				TempLoc2-- ;
				if (!PunctuationOnly)
				{
					for (int Index = TempLoc; Index > 0; Index--)
					{
						if ( ( ( Line[TempLoc2] >= 'A' ) && ( Line[TempLoc2] <= 'Z' ) )  ||
							( ( Line[TempLoc2] >= 'a' ) && ( Line[TempLoc2] <= 'z' ) ) ||
							( ( Line[TempLoc2] >= '0' ) && ( Line[TempLoc2] <= '9' ) ) || 
							( Line[TempLoc2] == '_' ) )
						{		
							if (!InSpaces)
							{
								TempLoc2-- ;
								InWord = true;
							}
						}
						else if ( (Line[TempLoc2] == ' ' ) || 
							(Line[TempLoc2] == '\t' ) )
						{
							if (!InWord)
							{
								TempLoc2-- ;
								InSpaces = true;
							}
						}
						else if ( (!InWord) && (!InSpaces) )
						{
							if (TempLoc2 != Line.Length - 1)
							{
								break;
							}
							else
							{
								TempLoc2-- ;
								break;
							}
						}
					}
				}

				m_SelectedLines.Clear();
				
				SelectedLine = new SelectedLineInfo();
				// The line comes from the caret, which the preceding mouse down placed on the
				// anchor line.
				SelectedLine.Number = m_Location.Y;
				SelectedLine.StartIndex = TempLoc2 + 1;
				SelectedLine.EndIndex = Endpos;
				SelectedLine.Text = m_LinesOfText[(int)SelectedLine.Number].Substring(TempLoc2 + 1, Endpos - TempLoc2 - 1);
				m_SelectedLines.Add(SelectedLine);
			
				this.Invalidate();
			}
			catch
			{} 
			base.OnDoubleClick (e);
		}

		/// <summary>
		/// Scrolls by e.Delta pixels, clamped to the range 0 to Maximum − LargeChange: with Value
		/// 50 and Delta 120 the result is 0.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (m_CVScrollBar.Enabled)
			{
				if ( (m_CVScrollBar.Value - e.Delta) > (m_CVScrollBar.Maximum - m_CVScrollBar.LargeChange) )
				{
					m_CVScrollBar.Value = m_CVScrollBar.Maximum - m_CVScrollBar.LargeChange;
				}
				else if ( (m_CVScrollBar.Value - e.Delta) < 0)
				{
					m_CVScrollBar.Value = 0;
				}
				else
				{
					m_CVScrollBar.Value = m_CVScrollBar.Value - e.Delta;
				}
			}
			base.OnMouseWheel (e);
		}

		#endregion

		#region Control Initialization
		
		/// <summary>
		/// Enables user painting with double buffering, creates the 500 ms caret blink timer and
		/// the 115 ms drag-scroll timer, and adds one empty line so caret indexing works before any
		/// text is loaded.
		/// </summary>
		private void InitThisControl()
		{
			this.BackColor			= Color.White;
			this.Cursor				= Cursors.IBeam;
			this.Dock				= DockStyle.Fill;
						
			SetStyle(ControlStyles.UserPaint |
							  ControlStyles.ResizeRedraw | 
							  ControlStyles.AllPaintingInWmPaint | 
							  ControlStyles.DoubleBuffer, true);
			
			m_CaretTimer			= new Timer();
			m_CaretTimer.Interval	= 500;
			m_CaretTimer.Tick		+= new EventHandler(CaretFlash);

			m_Timer					= new Timer();
			m_Timer.Interval		= 115;
			m_Timer.Tick			+= new EventHandler(Tick);

			m_ScreenWorkingArea		= Screen.PrimaryScreen.WorkingArea;
			m_LinesOfText.Add("");
			m_CodeCompletionManager.Initialize(m_LinesOfText);	
		}
		
		private void AddControls()
		{
			m_CVScrollBar.Dock					= DockStyle.Right;
			m_CVScrollBar.Cursor				= Cursors.Arrow;
			m_CVScrollBar.Minimum				= 0;
			m_CVScrollBar.Maximum				= 0;
			m_CVScrollBar.ValueChanged			+= new EventHandler(m_CVScrollBar_ValueChanged);

			m_CHScrollBar.Dock					= DockStyle.Bottom;
			m_CHScrollBar.Cursor				= Cursors.Arrow;
			m_CHScrollBar.Minimum				= 0;
			m_CHScrollBar.Maximum				= 0;
			m_CHScrollBar.ValueChanged			+= new EventHandler(m_CHScrollBar_ValueChanged);
			
			this.Controls.AddRange(new Control[] {m_CHScrollBar, m_CVScrollBar});
		}
		
		/// <summary>
		/// The column shown is the measured pixel width before the caret divided by the character
		/// width, plus one, so a tab counts as its expanded width: "\tab" with tab size 3 measures
		/// five widths and shows Col 6. The 30000 layout width keeps measurement from wrapping.
		/// </summary>
		private void DisplayLineColumnInfo()
		{
			string Substring		= m_LinesOfText[(int)m_Location.Y].Substring(0, (int)m_Location.X);
			SizeF  PixelsSoFar		= m_GDI.MeasureString(Substring, m_Font, 30000, m_StringFormat);		
			if (m_CLineColumnPanel != null)
			{
				m_CLineColumnPanel.Text	= "Ln " + (int)(m_Location.Y+1) + ", Col " + (int)((PixelsSoFar.Width / m_CharacterSize.Width)+1);
			}
		}
		
		/// <summary>
		/// Only source files qualify. Completion is refused when the line has a "//" outside quotes
		/// anywhere, even after the caret, or when the caret lies inside quotes; in x = "a//b"; y.
		/// the "//" sits inside quotes, so completion proceeds.
		/// </summary>
		private bool CodeCompletionRequired(string Line, int PeriodPos)
		{
			bool CompletionOK = true;
			
			if (m_FileType == FileType.Source)
			{
				for (int Index = Line.IndexOf("//"); Index != -1; Index++, Index = Line.IndexOf("//", Index))
				{
					if ( !WithinQuotes(Line, Index) )
					{
						CompletionOK = false;
						break;
					}
					else
					{
						if (Index >= Line.Length - 1)
						{
							break;
						}
					}
				}
			
				if (WithinQuotes(Line, PeriodPos) )
				{
					CompletionOK = false;
				}
			}
			else
			{
				CompletionOK = false;			
			}
			
			return CompletionOK;
		}
		

		#endregion

		#region Code Completion Methods
		
		/// <summary>
		/// Hides the list and all its popups and stops text capture, so key handlers and paint stop
		/// treating the popup as active.
		/// </summary>
		public void TurnOffTypeInfo()
		{
			m_CTypeInfo.Visible = false;
			m_CTypeInfo.HideAll();
			
			m_CodeCompletionManager.CaptureText = false;
			m_CodeCompletionManager.DisplayTypeInfo = false;
			
		}
		#endregion
		
		#region General Text Input and Select Methods
		private void AddSelectedLines()
		{	
			SelectedLineInfo SelectedLine;
			SelectedLine = new SelectedLineInfo();
			m_SelectedLines.Clear();
			this.CalcLineColumn();
		
			if ((int)m_SelectionStartLocation.Y == (int)m_Location.Y)
			{
				SelectedLine.Number = m_Location.Y;
			
				if (m_SelectionStartLocation.X < m_Location.X)
				{
					SelectedLine.StartIndex = m_SelectionStartLocation.X;
					SelectedLine.EndIndex = m_Location.X;
				}
				else
				{
					SelectedLine.StartIndex = m_Location.X;
					SelectedLine.EndIndex = m_SelectionStartLocation.X;
				}
			
				SelectedLine.Text = m_LinesOfText[(int)m_Location.Y].Substring( (int)SelectedLine.StartIndex, (int)SelectedLine.EndIndex - (int)SelectedLine.StartIndex);
				m_SelectedLines.Add(SelectedLine);
			}
			else
			{
				PointF RefLocation = new PointF(0,0);
				RefLocation.X = m_SelectionStartLocation.X;
				RefLocation.Y = m_SelectionStartLocation.Y;
			
				if ( m_Location.Y > RefLocation.Y )
				{
					SelectedLine.Number = RefLocation.Y;
					SelectedLine.StartIndex = RefLocation.X;
					SelectedLine.EndIndex = m_LinesOfText[(int)SelectedLine.Number].Length;
					SelectedLine.Text = m_LinesOfText[(int)SelectedLine.Number].Substring( (int)SelectedLine.StartIndex, (int)SelectedLine.EndIndex - (int)SelectedLine.StartIndex);
					m_SelectedLines.Add(SelectedLine);
				
					// n runs from 1 to the line difference minus one, adding only the lines
					// strictly between the two ends.
					for (int Index = ((int)m_Location.Y - (int)RefLocation.Y), n = 1; n < Index; n++)
					{
						SelectedLine.Number = RefLocation.Y + n;
						SelectedLine.StartIndex = 0;
						SelectedLine.EndIndex = m_LinesOfText[(int)SelectedLine.Number].Length;
						SelectedLine.Text = m_LinesOfText[(int)SelectedLine.Number];
						m_SelectedLines.Add(SelectedLine);
					}
				
					SelectedLine.Number = m_Location.Y;
					SelectedLine.StartIndex = 0;
				
					// While the timer drives a vertical drag the caret line is taken to its end,
					// since the caret column there does not follow the pointer.
					if ( (m_TimerScroll) && 
						( (m_ScrollingDirection != ScrollingDirection.Right) && 
						  (m_ScrollingDirection != ScrollingDirection.Left) ) )
					{
						SelectedLine.EndIndex = m_LinesOfText[(int)SelectedLine.Number].Length;
					}
					else
					{
						SelectedLine.EndIndex = this.m_Location.X;
					}
				
					SelectedLine.Text = m_LinesOfText[(int)SelectedLine.Number].Substring( (int)SelectedLine.StartIndex, (int)SelectedLine.EndIndex - (int)SelectedLine.StartIndex);
				
					// An empty end entry is dropped so a drag ending at column 0 adds no empty
					// record.
					if (SelectedLine.Text != "")
					{
						m_SelectedLines.Add(SelectedLine);
					}
				}
				else
				{
					SelectedLine.Number = m_Location.Y;
					SelectedLine.StartIndex = m_Location.X;
				
					if (m_TimerScroll)
					{
						SelectedLine.EndIndex = m_LinesOfText[(int)SelectedLine.Number].Length;
						SelectedLine.StartIndex = 0;					
					}
					else
					{
						SelectedLine.EndIndex = m_LinesOfText[(int)SelectedLine.Number].Length;
					}
					
					SelectedLine.Text = m_LinesOfText[(int)SelectedLine.Number].Substring( (int)SelectedLine.StartIndex, (int)SelectedLine.EndIndex - (int)SelectedLine.StartIndex);
					
					if (SelectedLine.Text != "")
					{
						m_SelectedLines.Add(SelectedLine);
					}
				
					for (int Index = ((int)RefLocation.Y - (int)m_Location.Y), n = 1; n < Index; n++)
					{
						SelectedLine.Number = m_Location.Y + n;
						SelectedLine.StartIndex = 0;
						SelectedLine.EndIndex = m_LinesOfText[(int)SelectedLine.Number].Length;
						SelectedLine.Text = m_LinesOfText[(int)SelectedLine.Number];
						m_SelectedLines.Add(SelectedLine);
					}
				
					SelectedLine.Number = RefLocation.Y;
					SelectedLine.StartIndex = 0;
					SelectedLine.EndIndex = m_LinesOfText[(int)SelectedLine.Number].Length;
					SelectedLine.Text = m_LinesOfText[(int)SelectedLine.Number];
					m_SelectedLines.Add(SelectedLine);
				}
			}
		}
		
		/// <summary>
		/// Called before each single-line edit. A new record captures the line's text only when the
		/// caret has moved to another line or the record was closed, so a run of typing on one line
		/// keeps the text from before the first key; Undo then restores the whole line. Clearing
		/// m_Paste and m_Cut makes Undo use this record instead of the snapshot.
		/// </summary>
		private void UpdateUndoLine()
		{
			if (UndoLine.Number != (int)m_Location.Y)
			{
				UndoLine.Set = false;
			}
			
			if (UndoLine.Set == false)
			{
				// A caret one past the last line gets an empty line first so the record has text
				// to capture.
				if ((int)m_Location.Y == m_LinesOfText.Count)
				{
					m_LinesOfText.Add("");
				}
				UndoLine.Number = (int)m_Location.Y;
				UndoLine.Set = true;
				UndoLine.Text = m_LinesOfText[UndoLine.Number];
			}
			this.m_CanUndo = true;
			this.m_Paste = false;
			this.m_Cut = false;
		} 
		
		/// <summary>
		/// Counts leading tabs and adds one when the next character is '{'. A line of only tabs
		/// makes the index past the end throw, which the catch absorbs, keeping the count: "\t\t"
		/// gives 2, "\t{" gives 2, "" gives 0.
		/// </summary>
		private int GetTabs(string Line)
		{
			int CurrentTabCount = 0, k = 0;
			
			try
			{
				for (k = 0; k < Line.Length; k++)
				{
					if (Line[k] == (char)9)
					{
						CurrentTabCount++;
					}
					else
					{
						break;
					}
				}
				
				if (Line[k] == '{' )
				{
					CurrentTabCount ++;
				}
			}
			catch{}
			
			return CurrentTabCount;
		}
		
		private int CalcCurrentTabSize()
		{
			return StringGenericMethods.CalcTabSize(this.Lines);
		}
		
		/// <summary>
		/// LineNumber is 1-based. Messages for this file at that line are removed, and stepping i
		/// back revisits the item that slid into the slot; messages on later lines have their
		/// number lowered by one. A number that does not parse counts as 0.
		/// </summary>
		private void CheckErrorMessageRemoval(int LineNumber)
		{
			for (int i = 0; i < m_CMessageListView.Items.Count; i++)
			{
				if (m_CMessageListView.Items[i].SubItems[1].Text == this.Parent.Text)
				{
					int Number;
					try
					{
						Number = Convert.ToInt32( m_CMessageListView.Items[i].SubItems[2].Text);	
					}
					catch
					{
						Number = 0;
					}
					
					if (Number == LineNumber )
					{
						m_CMessageListView.Items[i].Remove();
						i--;
					}
					
					if (LineNumber < Number)
					{
						try
						{
							int Num = Convert.ToInt32( m_CMessageListView.Items[i].SubItems[2].Text);
							Num--;
							m_CMessageListView.Items[i].SubItems[2].Text = Num.ToString();
						}
						catch{}
					}
				}			
			}
		}
		
		/// <summary>
		/// Copies every line and the caret before Cut, Paste or Delete change several lines, for
		/// the snapshot form of Undo.
		/// </summary>
		private void UndoLinesOfText()
		{
			m_UndoLinesOfText.Clear();
			
			m_UndoStartLocation.X = m_Location.X;
			m_UndoStartLocation.Y = m_Location.Y;
			
			foreach (string Line in m_LinesOfText)
			{
				m_UndoLinesOfText.Add(Line);
			}
		}
		
		/// <summary>
		/// Picks the line with most characters and measures it with the tab stop, adding one
		/// character width so the caret fits past the end; for example a 40-character line at 8 px
		/// is about 320 + 8. An empty document gets one character width.
		/// </summary>
		private void CalcVirtualWidth()
		{
			int LineLength = 0, LongestLength = 0, LongestLineIndex = 0;
			for (int i = 0; i < m_LinesOfText.Count; i++)
			{
				LineLength = m_LinesOfText[i].Length;
				if (LineLength > LongestLength)
				{
					LongestLength = LineLength;
					LongestLineIndex = i;
				}
			}
		
			if (LongestLength > 0)
			{
				SizeF PixelsSoFar	= m_GDI.MeasureString(m_LinesOfText[LongestLineIndex], m_Font, 30000, m_StringFormat);
				m_VirtualClientSize.Width = PixelsSoFar.Width + m_CharacterSize.Width;			
			}
			else
			{
				m_VirtualClientSize.Width = m_CharacterSize.Width;
			}
		}
		
		private void CalcLineColumn()
		{
		    m_Location.Y = (m_MousePos.Y + m_CVScrollBar.Value % m_CharacterSize.Height) / m_CharacterSize.Height + (int)m_VisibleStartLine;

		    // A row at or past the end is pulled back to the last line.
		    if (m_Location.Y >= m_LinesOfText.Count)
		    {
			m_Location.Y = m_LinesOfText.Count - 1;
		    }
            
		    if (m_Location.Y > m_VisibleEndLine)
		    {
			m_Location.Y = m_VisibleEndLine;
		    }
		    else if (m_Location.Y < m_VisibleStartLine)
		    {
			m_Location.Y = m_VisibleStartLine;
		    }

		    float VirtualMouseCoord		= 0;
	     	VirtualMouseCoord = (m_CHScrollBar.Value + m_MousePos.X);

		    float TotalPixelsSoFar		= 0;

		    int CharIndex				= 0;

		    string Line					= m_LinesOfText[(int)m_Location.Y];
            
		    // Sums character widths until the next character's right edge reaches the pointer, so
		    // a click inside a character puts the caret before it: at 8 px per character and
		    // pointer X 20 the caret lands at index 2. A tab is measured as the whole prefix up to
		    // it minus 3 pixels.
		    while (TotalPixelsSoFar < VirtualMouseCoord && CharIndex < Line.Length)
		    {
			if (Line[CharIndex] == '\t')
			{
			    string TempLine			= Line.Substring(0, CharIndex + 1);
			    TotalPixelsSoFar		= m_GDI.MeasureString(TempLine, m_Font, 30000, m_StringFormat).Width - 3;
			}
			else
			{
			    TotalPixelsSoFar		+= m_CharacterSize.Width;
			}
			if (TotalPixelsSoFar < VirtualMouseCoord)
			{
			    CharIndex++;
			}
		    }
            
		    m_Location.X				= CharIndex;

		    if (m_Location.X >= m_LinesOfText[(int)m_Location.Y ].Length)
		    {
			m_Location.X = m_LinesOfText[(int)m_Location.Y].Length;
		    }
		    else if (m_Location.X < 0)
		    {
			m_Location.X = 0;
		    }
		}		
		#endregion
		
		#region Drawing Methods
		private void InitGraphicsAndMeasurements()
		{
			m_GDI					= this.CreateGraphics();			
			// The line height comes from this first measure and is kept.
			m_CharacterSize			= m_GDI.MeasureString("X", m_Font);			
			// The advance of one monospaced character is what "XX" measures beyond "X", so the
			// padding GDI+ adds on Windows (and Mono does not) cancels out; every column, caret
			// and selection calculation relies on this width.
			m_CharacterSize.Width = m_GDI.MeasureString("XX", m_Font).Width - m_CharacterSize.Width;

			// The tab stop must be set after the width is known; MeasureTrailingSpaces makes
			// trailing spaces and tabs count in caret and column widths.
			m_StringFormat.SetTabStops(0, new float[] {m_CharacterSize.Width * (float)m_TabSize } );
			m_StringFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
		}
		
		/// <summary>
		/// Runs at every paint. The scroll bars span the virtual size, the vertical one with one
		/// extra line so the last line can scroll fully into view, and both page by a full client
		/// extent; a bar whose content fits is disabled and reset to 0, which also resets the view
		/// offset.
		/// </summary>
		private void UpdateMeasurements()
		{
			m_ControlClientSize				= this.ClientSize;
			m_ControlClientSize.Width		-= m_CVScrollBar.Width;
			m_ControlClientSize.Height		-= m_CHScrollBar.Height;

			m_CHScrollBar.Minimum			= 0;
			m_CHScrollBar.Maximum			= (int)m_VirtualClientSize.Width;
			m_CHScrollBar.LargeChange		= m_ControlClientSize.Width;
			m_CHScrollBar.SmallChange		= m_ControlClientSize.Width;

			m_CVScrollBar.Minimum			= 0;
			// For example 50 lines at 16 px give Maximum 816; with a 400-px client the reachable
			// top is about 416.
			m_CVScrollBar.Maximum			= (int)(m_VirtualClientSize.Height + m_CharacterSize.Height);
			m_CVScrollBar.LargeChange		= m_ControlClientSize.Height;
			m_CVScrollBar.SmallChange		= m_ControlClientSize.Height;

			if (m_ControlClientSize.Width >= m_CHScrollBar.Maximum)
			{
				m_CHScrollBar.Enabled = false;
				m_CHScrollBar.Value = 0;
			}
			else
			{
				m_CHScrollBar.Enabled = true;
			}

			if (m_ControlClientSize.Height >= m_CVScrollBar.Maximum)
			{
				m_CVScrollBar.Enabled = false;
				m_CVScrollBar.Value = 0;
			}
			else
			{
				m_CVScrollBar.Enabled = true;
			}
		}
		
		/// <summary>
		/// Scrolls the least amount that brings the caret into view. Moving left it scrolls one
		/// extra character, and a value below 0 makes the ScrollBar setter throw, so the catch sets
		/// 0. A caret one past the last line first gets an empty line, which restores an empty
		/// document after Cut clears everything.
		/// </summary>
		private void AutoScrolling(	)
		{
			if ((int)m_Location.Y == m_LinesOfText.Count)
			{
				m_LinesOfText.Add(string.Empty);
			}

			string CaretString		= m_LinesOfText[(int)m_Location.Y].Substring(0, (int)m_Location.X);
			SizeF  PixelsSoFar		= m_GDI.MeasureString(CaretString, m_Font, 30000, m_StringFormat);

			int CaretRight			= (int)PixelsSoFar.Width - m_CHScrollBar.Value ;
			int CaretDown			= (int)((int)m_Location.Y * m_CharacterSize.Height - m_CVScrollBar.Value);

			if (m_CHScrollBar.Enabled)
			{
				if (CaretRight > (m_ControlClientSize.Width - m_CharacterSize.Width))
				{
					m_CHScrollBar.Value += CaretRight - (int)(m_ControlClientSize.Width - m_CharacterSize.Width);
				}
				else if (CaretRight < 0)
				{
					try
					{
						m_CHScrollBar.Value += CaretRight - (int)m_CharacterSize.Width;
					}
					catch
					{
						m_CHScrollBar.Value = 0;
					}
				}
			}
			
			if (m_CVScrollBar.Enabled)
			{
				if ( CaretDown >= (m_ControlClientSize.Height - m_CharacterSize.Height) )
				{
					m_CVScrollBar.Value += CaretDown - (int)(m_ControlClientSize.Height - m_CharacterSize.Height - 1);
				}
				else if (CaretDown < 0)
				{
					m_CVScrollBar.Value = m_CVScrollBar.Value + CaretDown;
				}
			}			
		}
		
		/// <summary>
		/// Draws rows from the first visible line under a translation by the scroll values, so text
		/// is placed in document coordinates. Before drawing, it recovers the carried comment, tag
		/// and script states from the lines above when a scroll set m_CalcOpenCommentTagLines.
		/// </summary>
		private void DisplayVisibleLines(Graphics g)
		{
			//Translate to a negative lower-left corner so visible part appears at control's origin:
			g.TranslateTransform ( -m_CHScrollBar.Value, -m_CVScrollBar.Value);
		
			//VisLines...used for condiering state backwards in the event of block comments, <tags>, etc.
			m_VisibleStartLine = m_CVScrollBar.Value / m_CharacterSize.Height;
			m_VisibleEndLine = m_VisibleStartLine + (m_ControlClientSize.Height / m_CharacterSize.Height);
			m_CharPos.Y = m_VisibleStartLine * m_CharacterSize.Height - (m_CVScrollBar.Value % m_CharacterSize.Height);
			float TempV = m_VisibleStartLine;
			
			//Loop through all lines prior to the first visible line:
			if ( (m_FileType == FileType.Source) && (SyntaxHighlight) && (m_CalcOpenCommentTagLines) )
			{
				int i=0;
				string Line = "";
				m_LastLineOpenComment = false;
				
				for (i = 0; i <= (int)m_VisibleStartLine - 1; i++)
				{	
					Line = m_LinesOfText[i];
					if ( (Line.IndexOf("/*") != -1) &&
						(Line.IndexOf("*/") == -1)  &&
						(Line.IndexOf("\"") == -1) )
					{
						m_LastLineOpenComment = true;
					}
					else if ( (Line.IndexOf("*/") != -1) &&
						(Line.IndexOf("\"") == -1) )
					{
						m_LastLineOpenComment = false;
					}
				}
			}
			else if (FileType != FileType.Source && SyntaxHighlight && (m_CalcOpenCommentTagLines) )
			{
				int i=0, TagLoc = 0;
				string Line = "";
				m_LastLineOpenTag = false;
				
				// Markup rescan: a '<' outside quotes not followed by '=' opens a tag unless an
				// unquoted '>' follows on the line; a second pass closes an open tag at an
				// unquoted '>' not preceded by '='. Script lines are tracked by opening and
				// closing script tags.
				for (i = 0; i <= (int)m_VisibleStartLine - 1; i++)
				{	
					Line = m_LinesOfText[i];
				
					TagLoc = 0;
					while (TagLoc != -1)
					{
						TagLoc = Line.IndexOf("<", TagLoc);
						
						while (TagLoc != -1)
						{
							if (!WithinQuotes(Line, TagLoc) )
							{							
								try
								{
									if ( Line[TagLoc + 1] == '=')
									{
										m_LastLineOpenTag = false;
										TagLoc ++;
										break;
									}
								}
								catch{}
								
								TagLoc = Line.IndexOf(">", TagLoc);
								if ( (TagLoc == -1) || ( WithinQuotes(Line, TagLoc) ))
								{
									m_LastLineOpenTag = true;
								}
								else
								{
									m_LastLineOpenTag = false;
									break;
								}							
							}
							else
							{
								if (TagLoc < (Line.Length - 1) )
								{
									TagLoc = Line.IndexOf("<", TagLoc + 1);
								}
								else
								{
									TagLoc = -1;
									m_LastLineOpenTag = false;
								}
							}
						}
					}
					
					TagLoc = 0;
					while (m_LastLineOpenTag && TagLoc != -1)
					{
						TagLoc = Line.IndexOf(">", TagLoc);
						
						while (TagLoc != -1)
						{
							if (!WithinQuotes(Line, TagLoc) )
							{							
								try
								{
									if ( Line[TagLoc - 1] == '=')
									{
										m_LastLineOpenTag = true;
										TagLoc++;
										break;
									}
								}
								catch{}
								m_LastLineOpenTag = false;
								break;
							}
							else
							{
								if (TagLoc < (Line.Length - 1) )
								{
									TagLoc = Line.IndexOf(">", TagLoc + 1);
								}
								else
								{
									TagLoc = -1;
								}
							}
						}
					}
					
					if ( (Line.IndexOf("<script") != -1) || (Line.IndexOf("<SCRIPT") != -1) )
					{
						m_LastLineScript = true;
					}
					else if ( (Line.IndexOf("</script") != -1) || (Line.IndexOf("</SCRIPT") != -1))
					{
						m_LastLineScript = false;
					}				
				}//for
			}
			
			// The states at the top of the view are saved and put back after drawing, because
			// drawing rows changes them; the next paint without a scroll then starts from the same
			// states.
			bool OpenComment = m_LastLineOpenComment;
			bool OpenTag = m_LastLineOpenTag;
			bool ScriptOpen = m_LastLineScript;
			
			//Loop through visible lines.
			while ( (TempV < m_LinesOfText.Count) && ( TempV < m_VisibleEndLine) )
			{
				
				m_CharPos.X = 0;
				// With highlighting on, lines with content go through ApplySyntaxHighlight.
				if (!SyntaxHighlight)
				{
					g.DrawString( m_LinesOfText[(int)TempV], m_Font, Brushes.Black,  m_CharPos, m_StringFormat);			
				}
				else
				{
					if (m_LinesOfText[(int)TempV].Length > 0)
					{					
						ApplySyntaxHighlight(g, m_LinesOfText[(int)TempV]);
					}
				}
				
				TempV++;
				m_CharPos.Y += m_CharacterSize.Height;
			}
			m_CalcOpenCommentTagLines = false;
			m_LastLineOpenComment = OpenComment;
			m_LastLineOpenTag = OpenTag;
			m_LastLineScript = ScriptOpen;
			
		}
		
		/// <summary>
		/// Draws one line token by token, split by m_TokenSplitter with the delimiters kept (capturing group),
		/// and advances m_CharPos.X by the fixed character width per token, so token drawing and
		/// measured widths must agree.
		/// </summary>
		private void ApplySyntaxHighlight(Graphics g, string Line)
		{			
			// CurrentIndex becomes the start of a comment found on the line and otherwise stays at
			// the line length; the quoted-string pass only colours quotes before it.
			int EarliestLoc = Line.Length;
			int CurrentIndex = Line.Length;
			int Index = 0;
			bool Tab = false;
			bool DrawnAsKeyword = false;
			string Token = "";
			
			if(Line.Length > 0)
			{
				string[] Tokens = m_TokenSplitter.Split(Line);
				int n = Tokens.Length;
			
				// The closing tag is tested first, so a line containing both an opening and a
				// closing script tag leaves the script state off.
				if (m_FileType == FileType.AspNet)
				{
					if ( (Line.IndexOf("</script") != -1) || (Line.IndexOf("</SCRIPT") != -1))
					{
						m_LastLineScript = false;
					}
					else if ( (Line.IndexOf("<script") != -1) || (Line.IndexOf("<SCRIPT") != -1))
					{
						m_LastLineScript = true;
					}
				}
				
				for(int p = 0;p < n; p++)
				{
					DrawnAsKeyword = false;
					Token = Tokens[p];
					
					if (Token.Length > 0)
					{					
						if (m_FileType == FileType.Source)
						{
							// The splitter does not break on '/', so "//text" arrives as one
							// token; Index is the offset where the token starts, letting IndexOf
							// find it. Outside quotes the rest of the line is drawn green and the
							// token loop ends.
							if ( (Token == "//" ) || (Token.StartsWith("//") ) )
							{
								EarliestLoc = Line.IndexOf("//", Index);
								if (WithinQuotes(Line, EarliestLoc) != true)
								{
									string Temp = Line.Substring(EarliestLoc, Line.Length-EarliestLoc);
									CurrentIndex = EarliestLoc;
									g.DrawString(Temp, m_Font, Brushes.Green, m_CharPos, m_StringFormat);
									Tab = false;
									break;								
								}
							}
							if ( (Token == "/*" ) || ( Token.StartsWith("/*" ) ) )
							{
								EarliestLoc = Line.IndexOf("/*", Index);
								// A comment closed later on the same line leaves no comment open.
								if (Line.IndexOf("*/", EarliestLoc + 2) != -1)
								{
									m_LastLineOpenComment = false;
								}
								else
								{
									m_LastLineOpenComment = true;
								}
								
								if (WithinQuotes(Line, EarliestLoc) != true)
								{
									string Temp = Line.Substring(EarliestLoc, Line.Length-EarliestLoc);
									CurrentIndex = EarliestLoc;
									g.DrawString(Temp, m_Font, Brushes.Green, m_CharPos, m_StringFormat);
									Tab = false;
									break;								
								}							
							}
						}
					
						// From here Index is the offset just past the current token, which is the
						// position the '<' and '>' quote tests use.
						Index = Index + Token.Length;
					
						if (m_FileType == FileType.AspNet || m_FileType == FileType.Xml)
						{
							if (Token == "<")
							{
								try
								{
									// A "<" not followed by "=" and outside quotes opens a tag; at
									// the last token Tokens[p+1] is out of range and the catch
									// applies the same rule without the "=" check.
									if ( (Tokens[p+1].StartsWith("=") != true) && 
										(WithinQuotes(Line, Index) != true) )
									{
										m_LastLineOpenTag = true;
									}
								}
								catch{
										if (WithinQuotes(Line, Index) != true)
										{
											m_LastLineOpenTag = true;
										}
									
									}
							}
						}
					
						// Keywords are coloured only outside comments and tags, in source files or
						// in ASP.NET lines inside a script block.
						if ( ( Token[0] >= 'a' ) && ( Token[0] <= 'z' ) && (m_LastLineOpenComment == false) && 
							(m_LastLineOpenTag == false) )
						{
							if ( ( m_FileType == FileType.AspNet && m_LastLineScript == true) || ( m_FileType == FileType.Source) )
							{
								for(int q = 0; q < m_Keywords.Length; q++)
								{
									if(Token == m_Keywords[q])
									{
										g.DrawString(Token, m_Font, Brushes.Blue, m_CharPos);
										DrawnAsKeyword = true;
										Tab = false;
										break;
									}
								}	
							}
						}
					
						// A token already drawn as a keyword is not drawn again in black.
						if ( (DrawnAsKeyword == false) && (Token != "\t") && (Token != " ") )
						{
							// Plain tokens are black; inside an open tag they are purple, and
							// inside a comment the next block draws them green instead.
							if ( (m_LastLineOpenComment == false) && (m_LastLineOpenTag == false) ) 
							{
								g.DrawString(Token, m_Font, Brushes.Black, m_CharPos);
							}
							else if ( (m_LastLineOpenComment == false) && (m_LastLineOpenTag == true ) )
							{
								g.DrawString(Token, m_Font, Brushes.Purple, m_CharPos);
							}
						}
						
						// The '>' is tested after drawing, so the closing bracket itself is still
						// drawn purple.
						if ( (Token == ">") && (WithinQuotes(Line, Index) != true) )
						{
							m_LastLineOpenTag = false;
						}
					
						if (m_LastLineOpenComment == true)
						{
							if ( (Token.StartsWith("*/") ) || ( Token.EndsWith("*/") ) )
							{
								m_LastLineOpenComment = false;
								g.DrawString(Token, m_Font, Brushes.Green, m_CharPos, m_StringFormat);
								Tab = false;
							}
							else
							{
								if (Token != "\t" && Token != " ")
								{
									g.DrawString(Token, m_Font, Brushes.Green, m_CharPos, m_StringFormat);
								}
								Tab = false;
							}
						}
						
						// A tab at line start or right after another tab advances a full TabSize;
						// otherwise it advances to the next stop. At 8 px per character and tab
						// size 3, X at 16 (column 2) moves one column to 24; at column 3 the
						// remainder is 0, so it moves 3 columns.
						if ( Token ==  "\t")
						{
							if ( (Tab) || ((int)m_CharPos.X == 0) )
							{	
								m_CharPos.X += m_CharacterSize.Width * (float)m_TabSize;						
							}
							else
							{
								float TempX = 0;
								TempX = m_CharPos.X / m_CharacterSize.Width;
								TempX = TempX % m_TabSize;
								
								if (m_TabSize - System.Math.Round(TempX) == 0)
								{
									m_CharPos.X += m_CharacterSize.Width * (float)m_TabSize;						
								}
								else
								{
									m_CharPos.X += (float)(m_TabSize - System.Math.Round(TempX)) * m_CharacterSize.Width;						
								}
							}
							
							Tab = true;
						}
						else
						{
							// Every other token advances by its length in character widths,
							// keeping X on the same grid as the quoted-string pass.
							m_CharPos.X += Token.Length * m_CharacterSize.Width;
							Tab = false;
						}
					}//if str>0
				}//for	

				string QuotedText;

				int QuotePos = Line.IndexOf('\"');
				// When no comment start was found on the line and a block comment is still open,
				// quoted strings are not recoloured.
				if ( (CurrentIndex == Line.Length) && (m_LastLineOpenComment == true) )
				{
				}
				else
				{
					while ( (QuotePos != -1) && (QuotePos < CurrentIndex) ) 
					{
						// An unterminated string runs up to CurrentIndex, the line end or the
						// start of a line comment.
						int EndPos = Line.IndexOf('\"', (QuotePos + 1) );
					
						if (EndPos == -1)
						{
							EndPos = CurrentIndex;
						}
						else
						{
							EndPos++;
						}

						// A quote right after an apostrophe is taken as a character literal and
						// skipped.
						if ( (QuotePos == 0) || (Line[QuotePos - 1] != '\'') )
						{
							QuotedText = Line.Substring(QuotePos, (EndPos - QuotePos));
					
						
							string[] TabParts = QuotedText.Split((char)9);
						
							// Start X is the column of the quote, tabs expanded, times the
							// character advance, as the token pass places every column.
							m_CharPos.X = StringGenericMethods.ReplaceTabsWithSpaces(Line.Substring(0, QuotePos), m_TabSize).Length * m_CharacterSize.Width;
						
							foreach (string str in TabParts)
							{
								//Draw a quick white rectangle to undo earlier redraw invocation due to .EndsWith("*/")
								g.FillRectangle(Brushes.White, m_CharPos.X, m_CharPos.Y, str.Length * m_CharacterSize.Width, m_CharacterSize.Height);
							
								g.DrawString(str, m_Font, Brushes.Magenta, m_CharPos, m_StringFormat);
							
								m_CharPos.X += str.Length * m_CharacterSize.Width;	
								//If there was a tab, we have to check all that.
								if ((int)m_CharPos.X == 0)
								{
									m_CharPos.X += m_CharacterSize.Width * (float)m_TabSize;						
								}
								else
								{
									float TempX = 0;
									TempX = m_CharPos.X / m_CharacterSize.Width;
									TempX = TempX % m_TabSize;
									
									if (m_TabSize - Math.Round(TempX) == 0)
									{
										m_CharPos.X += m_CharacterSize.Width * (float)m_TabSize;						
									}
									else
									{
										m_CharPos.X += (float)(m_TabSize - Math.Round(TempX)) * m_CharacterSize.Width;						
									}
								}
							}
						
							// EndPos is already one past the closing quote, so the search resumes
							// after the finished string.
							QuotePos = EndPos + 1;
						}
						else
						{
							QuotePos ++;							
						}
						
						if (QuotePos >= CurrentIndex) return;

						QuotePos = Line.IndexOf('\"', QuotePos );
					}
				}
			}
		}
		
		/// <summary>
		/// Counts double quotes before Index and returns true when the count is odd: in a "b" c,
		/// index 3 (the b) is inside and index 6 (the c) is not. Index must not exceed the line
		/// length.
		/// </summary>
		private bool WithinQuotes(string Line, int Index)
		{
			bool Within = false;
			
			for (int i = 0; i < Index; i++)
			{
				if (Line[i] == '\"')
				{
					Within = !Within;
				}
			}
			
			return Within;
		}
		
		/// <summary>
		/// Coordinates are in document space because of the translation applied earlier in the
		/// paint. The caret sits at the measured width of the text before it less 3 pixels; if the
		/// caret column lies past the line end the catch draws it at the left edge.
		/// </summary>
		private void DisplayCaret(Graphics g)
		{
			if (m_CaretVisible)
			{
				if ((int)m_Location.X > 0)
				{
					try
					{
						string TempStr = m_LinesOfText[(int)m_Location.Y].Substring(0, (int)m_Location.X);
						SizeF PixelsSoFar = g.MeasureString(TempStr, m_Font, 30000, m_StringFormat);
						PixelsSoFar.Width -= 3;

						g.DrawLine(Pens.Blue, (int)PixelsSoFar.Width, (int)m_Location.Y * m_CharacterSize.Height + 1, (int)PixelsSoFar.Width, (int)m_Location.Y * m_CharacterSize.Height + m_CharacterSize.Height - 1);
					}
					catch
					{
						g.DrawLine(Pens.Blue, 0, (int)m_Location.Y * m_CharacterSize.Height + 1, 0, (int)m_Location.Y * m_CharacterSize.Height + m_CharacterSize.Height - 1 );
					}
				}
				else
				{
					g.DrawLine(Pens.Blue, 0, (int)m_Location.Y * m_CharacterSize.Height + 1, 0, (int)m_Location.Y * m_CharacterSize.Height + m_CharacterSize.Height - 1 );
				}
			}
		}
		
		/// <summary>
		/// Rows above the visible start are skipped. A row starting mid-line is placed after its
		/// measured prefix and filled token by token on the character grid, with tabs advanced as
		/// in ApplySyntaxHighlight; a row starting at column 0 is filled with one measured
		/// rectangle and drawn in white.
		/// </summary>
		private void DisplaySelectedLines(Graphics g)
		{
			try
			{
			    //Display Selected Text:
			    PointF CharPos					= new PointF(0,0);
			    SizeF PixelsSoFar;
			    int FoundOneTab                 = 0;

				foreach ( SelectedLineInfo SelectedLine in m_SelectedLines )
				{
				    if (SelectedLine.Number >= m_VisibleStartLine - 1)
				    {
					CharPos.Y = (int)SelectedLine.Number * m_CharacterSize.Height;

					//If 0 then no need to measure length of string up to selected text.
					if ((int)SelectedLine.StartIndex != 0)
					{
					    float ColumnInTabStop	= 0;
						FoundOneTab = 0;

					    string StrMeasure = m_LinesOfText[(int)SelectedLine.Number].Substring(0, (int)SelectedLine.StartIndex);
					    PixelsSoFar = g.MeasureString(StrMeasure, m_Font, 30000, m_StringFormat);
					    CharPos.X = PixelsSoFar.Width - 3;

					    string[] Tokens = m_TokenSplitter.Split(SelectedLine.Text);
                    
					    foreach(string Token in Tokens)
					    {
						if (Token.Length > 0)
						{
						    if ( (Token != "\t") && (Token != " ") )
						    {
							g.FillRectangle(Brushes.Blue, CharPos.X, CharPos.Y, Token.Length * m_CharacterSize.Width, m_CharacterSize.Height);
							// The white text is drawn 2 pixels left of the fill, then X is put
							// back before advancing.
							CharPos.X-= 2;
							g.DrawString(Token, m_Font, Brushes.White, CharPos);
							CharPos.X += 2;
						    }
						    else if (Token == " ")
						    {
							g.FillRectangle(Brushes.Blue, CharPos.X, CharPos.Y, Token.Length * m_CharacterSize.Width, m_CharacterSize.Height);
						    }           
                        
						    if ( Token ==  "\t")
						    {
							if (FoundOneTab == 1)
							{	
							    g.FillRectangle(Brushes.Blue, CharPos.X, CharPos.Y, m_CharacterSize.Width * (float)m_TabSize, m_CharacterSize.Height);
							    CharPos.X += m_CharacterSize.Width * (float)m_TabSize;						
							}
							else
							{
							    ColumnInTabStop = CharPos.X / m_CharacterSize.Width;
							    ColumnInTabStop = ColumnInTabStop % m_TabSize;
                                
							    if (m_TabSize - Math.Round((double)ColumnInTabStop) == 0)
							    {
								g.FillRectangle(Brushes.Blue, CharPos.X, CharPos.Y, m_CharacterSize.Width * (float)m_TabSize, m_CharacterSize.Height);
								CharPos.X += m_CharacterSize.Width * (float)m_TabSize;
							    }
							    else
							    {
								g.FillRectangle(Brushes.Blue, CharPos.X, CharPos.Y,  ((int)(m_TabSize - Math.Round((double)ColumnInTabStop)) * m_CharacterSize.Width), m_CharacterSize.Height);
								CharPos.X += (float)(m_TabSize - Math.Round((double)ColumnInTabStop)) * m_CharacterSize.Width;						
							    }
							}
							FoundOneTab = 1;
						    }
						    else
						    {
							CharPos.X += Token.Length * m_CharacterSize.Width;
							FoundOneTab = 0;
						    }	
						}
					    }
					}
					else //if its from 0
					{
						PixelsSoFar = g.MeasureString(SelectedLine.Text, m_Font, 30000, m_StringFormat);				
						CharPos.X = 0;

						g.FillRectangle(Brushes.Blue, CharPos.X, CharPos.Y, (int)PixelsSoFar.Width - 2, m_CharacterSize.Height);

						g.DrawString(SelectedLine.Text, m_Font, Brushes.White, CharPos, m_StringFormat);
					}
				    }//if vis lines 
				}
				if ( SelectionChanged != null )
				{
					SelectionChanged(this, new EventArgs() );
				}
			}
			catch
			{}
		}

		/// <summary>
		/// Draws red lines along the top and bottom of the caret line, as long as that line's
		/// measured text.
		/// </summary>
		private void DisplayErrorLine(Graphics g)
		{
			SizeF TempPixels = g.MeasureString(m_LinesOfText[(int)m_Location.Y], m_Font, 30000, m_StringFormat);

			g.DrawLine(Pens.Red, 0, (int)m_Location.Y * m_CharacterSize.Height + 1, TempPixels.Width, (int)m_Location.Y * m_CharacterSize.Height + 1);
			g.DrawLine(Pens.Red, 0, (int)m_Location.Y * m_CharacterSize.Height + m_CharacterSize.Height- 1, TempPixels.Width, (int)m_Location.Y * m_CharacterSize.Height + m_CharacterSize.Height - 1);
		}
		
		/// <summary>
		/// Places the list below the character before the caret: measures the text up to it, adds
		/// one character width, converts to screen, flips left and up past the middle of the screen
		/// and records the quadrant, then converts to form-relative coordinates. A caret at column
		/// 0 makes Substring throw, and the catch uses the first column.
		/// </summary>
		private void DisplayTypeInfo(Graphics g)
		{
			if (m_CTypeInfo.ItemCount > 0)
			{
				Point CursorPos;
				
				int WindowBorderThickness = m_FMainForm.Height - m_FMainForm.ClientRectangle.Height;

				SizeF PixelsSoFar;
				try
				{
					PixelsSoFar = g.MeasureString(m_LinesOfText[(int)m_Location.Y].Substring(0, (int)m_Location.X - 1), m_Font, 30000, m_StringFormat);
				
					CursorPos = this.PointToScreen
						(new Point(  (int)(PixelsSoFar.Width + m_CharacterSize.Width) - m_CHScrollBar.Value, 
						(int)(  (m_Location.Y * m_CharacterSize.Height) + m_CharacterSize.Height) - m_CVScrollBar.Value) );
				}
				catch
				{
					CursorPos = this.PointToScreen
						(new Point((int)m_CharacterSize.Width, 
						(int)(  (m_Location.Y * m_CharacterSize.Height) + m_CharacterSize.Height) - m_CVScrollBar.Value) );
				}
				
				// For example on a 1920-pixel-wide screen a caret at x 1200 is past 960, so the
				// list is shifted left by its own width.
				if (CursorPos.X > m_ScreenWorkingArea.Width / 2)
				{
					//Display TypeInfo opposite direction of increasing width as to not cut off display
					CursorPos.X -= m_CTypeInfo.Width;
				
					if (CursorPos.Y > m_ScreenWorkingArea.Height / 2)
					{
						m_CTypeInfo.ScreenQuadrant = ScreenQuadrant.BottomRight;
					}
					else
					{
						m_CTypeInfo.ScreenQuadrant = ScreenQuadrant.TopRight;
					}
				}
				else
				{
					if (CursorPos.Y > m_ScreenWorkingArea.Height / 2)
					{
						m_CTypeInfo.ScreenQuadrant = ScreenQuadrant.BottomLeft;
					}
					else
					{
						m_CTypeInfo.ScreenQuadrant = ScreenQuadrant.TopLeft;
					}
				}
				
				if (CursorPos.Y > m_ScreenWorkingArea.Height / 2)
				{
					CursorPos.Y -= m_CTypeInfo.Height + (int)(m_CharacterSize.Height * 2);
				}
				
				CursorPos.X -= m_FMainForm.Left;
				CursorPos.Y -= m_FMainForm.Top;
				m_CTypeInfo.Location = CursorPos;
				
				m_CTypeInfo.Top -= WindowBorderThickness - 4;
				m_CTypeInfo.Visible = true;
				
				m_CodeCompletionManager.DisplayTypeInfo = false;
			}
		}
		
		/// <summary>
		/// Same placement as the completion list but for the overload tip; TempLeft keeps the
		/// unflipped left edge in form coordinates and is passed to DisplayOverload.
		/// </summary>
		private void DisplayOverloads(Graphics g)
		{
			Point CursorPos;
			int WindowBorderThickness = m_FMainForm.Height - m_FMainForm.ClientRectangle.Height;
			int TempLeft = 0;
			SizeF PixelsSoFar;
			try
			{
				PixelsSoFar = g.MeasureString(m_LinesOfText[(int)m_Location.Y].Substring(0, (int)m_Location.X - 1), m_Font, 30000, m_StringFormat);
				
				CursorPos = this.PointToScreen
					(new Point(  (int)(PixelsSoFar.Width + m_CharacterSize.Width) - m_CHScrollBar.Value, 
					(int)(  (m_Location.Y * m_CharacterSize.Height) + m_CharacterSize.Height) - m_CVScrollBar.Value) );							
			}
			catch
			{
				CursorPos = this.PointToScreen
					(new Point((int)m_CharacterSize.Width, 
					(int)(  (m_Location.Y * m_CharacterSize.Height) + m_CharacterSize.Height) - m_CVScrollBar.Value) );
			}
			
			
			TempLeft = CursorPos.X;
			if (CursorPos.X > m_ScreenWorkingArea.Width / 2)
			{
				CursorPos.X -= m_CTypeInfo.Overload.Width;
			}
			
			if (CursorPos.Y > m_ScreenWorkingArea.Height / 2)
			{
				CursorPos.Y -= m_CTypeInfo.Overload.Height + (int)(m_CharacterSize.Height * 2);
			}
			
				//Subtract Form Left edge from new cursor position
			
			CursorPos.X -= m_FMainForm.Left;
			CursorPos.Y -= m_FMainForm.Top;

			TempLeft -= m_FMainForm.Left;
			
						
			m_CTypeInfo.Overload.Location = CursorPos;
			
			m_CTypeInfo.Overload.Top -= WindowBorderThickness - 4;
			m_CTypeInfo.DisplayOverload(TempLeft);
			
			m_CodeCompletionManager.DisplayOverloads = false;
		}
		#endregion
		
		#region Events and Notifications
		/// <summary>
		/// Runs every 115 ms while a drag is outside the client area: below the view it steps the
		/// caret down a line, above it scrolls to the caret row and then steps up, sideways it
		/// steps the column, rebuilding the selection each time. The move is then replayed at the
		/// stored pointer so OnMouseMove can stop the timer once the pointer is back inside.
		/// </summary>
		private void Tick(object sender, EventArgs e)
		{
		    MouseEventArgs e2 = new MouseEventArgs(MouseButtons.Left, 1, m_MousePos.X, m_MousePos.Y, 0);

		    if (m_CVScrollBar.Enabled) 
		    {
			if (m_MousePos.Y > m_ControlClientSize.Height)
			{
			    m_ScrollingDirection = ScrollingDirection.Down;

			    if ( (m_CVScrollBar.Value + m_CharacterSize.Height) <= (m_CVScrollBar.Maximum - m_CVScrollBar.LargeChange) )
			    {
				m_Location.Y ++;
			    }
			    else
			    {
				m_CVScrollBar.Value = m_CVScrollBar.Maximum - m_CVScrollBar.LargeChange;
			    }

			    AddSelectedLines();
			    AutoScrolling();
			}
			else if (m_MousePos.Y < 0)
			{
			    m_ScrollingDirection = ScrollingDirection.Up;

			    if ( (m_CVScrollBar.Value - m_CharacterSize.Height) > 0)
			    {
				m_CVScrollBar.Value = (int)((int)m_Location.Y * m_CharacterSize.Height);
			    }
			    else
			    {
				m_CVScrollBar.Value = 0;
			    }

			    AddSelectedLines();

			    if ((int)m_Location.Y > 0)
			    {
				m_Location.Y--;
			    }
			}
		    }

		    if (m_CHScrollBar.Enabled) 
		    {
			if (m_MousePos.X > m_ControlClientSize.Width)
			{
			    m_ScrollingDirection = ScrollingDirection.Right;

			    if (m_CHScrollBar.Value <= m_CHScrollBar.Maximum - m_CHScrollBar.LargeChange)
			    {
				m_Location.X ++;
				AddSelectedLines();
				AutoScrolling();
			    }
			}
			else if (m_MousePos.X < 0)
			{
			    m_ScrollingDirection = ScrollingDirection.Left;

			    if ( (m_CHScrollBar.Value - m_CharacterSize.Width) > 0)
			    {
				if ((int)m_Location.X > 0)
				{
				    m_Location.X --;
				}
				AddSelectedLines();
				AutoScrolling();
			    }
			}
		    }
		    OnMouseMove(e2);
		}
		
		private void CaretFlash(Object Sender, EventArgs e)
		{
			m_CaretVisible = !m_CaretVisible;
			this.Invalidate();
		}
		
		private void m_CHScrollBar_ValueChanged(object sender, EventArgs e)
		{
			this.Invalidate();
		}

		/// <summary>
		/// Any vertical scroll invalidates the carried comment and tag states and hides the
		/// completion list before repainting.
		/// </summary>
		private void m_CVScrollBar_ValueChanged(object sender, EventArgs e)
		{
			m_CalcOpenCommentTagLines = true;			
			m_CTypeInfo.Visible = false;
			this.Invalidate();
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// The text is cleared before reading, so after a failed read the finally block leaves one
		/// empty line and the exception still reaches the caller. The caret is not moved.
		/// </summary>
		public void LoadFile(string FileName)
		{
			FileIO File = null;
			m_LinesOfText.Clear();
			
			try
			{	
				File					= new FileIO(FileName, Enumerations.Access.OpenTextRead);
				m_LinesOfText.AddRange(File.ReadTextFileToArray());

				m_VirtualClientSize.Height = m_LinesOfText.Count * m_CharacterSize.Height;
				this.CalcVirtualWidth();
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (File != null)
				{
					File.CloseAll();
				}
				if (m_LinesOfText.Count == 0)
				{
					m_LinesOfText.Add("");
					m_VirtualClientSize.Height = m_LinesOfText.Count * m_CharacterSize.Height;
				}
				this.Invalidate();
				m_CodeBlockCollection.Clear();
			}
			
		}
		
		/// <summary>
		/// Writes every line through FileIO in Unicode mode; errors reach the caller and the file
		/// is closed either way.
		/// </summary>
		public void SaveFile(string FileName)
		{
			FileIO	File = null;
						
			try
			{
				File = new FileIO(FileName, Enumerations.Access.CreateUnicodeWrite);
				File.WriteArrayToTextFile(this.Lines);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (File != null)
				{
					File.CloseAll();
				}
			}
		}
		
		/// <summary>
		/// Snapshots the text for Undo, then removes each entry's text from the last line back to
		/// the first, dropping lines left empty with their messages. When several lines were
		/// touched and the first started mid-line, the remainder of the last line is joined onto
		/// it. The caret ends at the start of the removed range.
		/// </summary>
		public void Delete()
		{
			string DeletedLine				= "";
			m_Cut = true;
		
			m_CanUndo = true;

			this.UndoLinesOfText();
			
			for (int i = m_SelectedLines.Count - 1; i >= 0; i--) 
			{
				SelectedLineInfo SelectedLine = (SelectedLineInfo)m_SelectedLines[i];
		
				if (DeletedLine == "")
				{
					DeletedLine				= m_LinesOfText[(int)SelectedLine.Number];
				}
			
				m_LinesOfText[(int)SelectedLine.Number] = m_LinesOfText[(int)SelectedLine.Number].Remove((int)SelectedLine.StartIndex, SelectedLine.Text.Length );
			
				// Only a line that becomes empty is removed; a partly selected line keeps its
				// remaining text.
				if (m_LinesOfText[(int)SelectedLine.Number].Length == 0)
				{
					m_LinesOfText.RemoveAt( (int)SelectedLine.Number );
					CheckErrorMessageRemoval((int)SelectedLine.Number + 1);
				}
			}
		
			if (m_SelectedLines.Count > 1)
			{
				SelectedLineInfo SelectedLine			= (SelectedLineInfo)m_SelectedLines[0];
			
				if ((int)SelectedLine.StartIndex > 0)
				{
					SelectedLineInfo LastSelectedLine = (SelectedLineInfo)m_SelectedLines[m_SelectedLines.Count - 1];
				
					if (m_SelectedLines.Count > 2)
					{
						LastSelectedLine.Number -= ( m_SelectedLines.Count - (float)2);
					}
				
					// If the last entry held that line's whole text, the line was already removed
					// and there is nothing to join; otherwise "abc" and "fg" join into "abcfg".
					if (LastSelectedLine.Text != DeletedLine)
					{
						m_LinesOfText[(int)SelectedLine.Number] = m_LinesOfText[(int)SelectedLine.Number] + m_LinesOfText[(int)LastSelectedLine.Number];
						m_LinesOfText.RemoveAt((int)LastSelectedLine.Number);
					}
				}
			}

			if (m_SelectedLines.Count > 1)
			{
				m_Location.Y -= m_SelectedLines.Count - 1;		
			}
			
			SelectedLineInfo FirstSelectedLine		= (SelectedLineInfo)m_SelectedLines[0];
			m_Location.X = FirstSelectedLine.StartIndex;
			m_Location.Y = FirstSelectedLine.Number;	
		
			m_UndoStartLocation.X = m_Location.X;
			m_UndoStartLocation.Y = m_Location.Y;			
			
			m_SelectedLines.Clear();
			m_VirtualClientSize.Height = m_LinesOfText.Count * m_CharacterSize.Height;
			m_Modified = true;
			this.CalcVirtualWidth();
			this.UpdateMeasurements();
			this.AutoScrolling();
			this.Invalidate();
		}

		/// <summary>
		/// Same removal as Delete, except that after SelectAll the text is cleared outright; the
		/// entries keep their text, so the clipboard gets each one followed by '\n'. An emptied
		/// document regains its empty line in AutoScrolling.
		/// </summary>
		public void Cut()
		{
			
			if (m_SelectedLines.Count > 0)
			{
				string DeletedLine				= "";

				m_Cut = true;
				m_CanUndo = true;


				this.UndoLinesOfText();
			
				
				if (!m_SelectAll)
				{
					for (int i = m_SelectedLines.Count - 1; i >= 0; i--) 
					{
						SelectedLineInfo SelectedLine = (SelectedLineInfo)m_SelectedLines[i];
				
						if (DeletedLine == "")
						{
							DeletedLine				= m_LinesOfText[(int)SelectedLine.Number];
						}
			
						m_LinesOfText[(int)SelectedLine.Number] = m_LinesOfText[(int)SelectedLine.Number].Remove( (int)SelectedLine.StartIndex, SelectedLine.Text.Length );
			
						if (m_LinesOfText[(int)SelectedLine.Number].Length == 0)
						{
							m_LinesOfText.RemoveAt( (int)SelectedLine.Number );
							CheckErrorMessageRemoval((int)SelectedLine.Number + 1);
						}
					}
			
					if (m_SelectedLines.Count > 1)
					{
						SelectedLineInfo SelectedLine			= (SelectedLineInfo)m_SelectedLines[0];
			
						if ((int)SelectedLine.StartIndex > 0)
						{
							SelectedLineInfo LastSelectedLine = (SelectedLineInfo)m_SelectedLines[m_SelectedLines.Count - 1];
				
							if (m_SelectedLines.Count > 2)
							{
								LastSelectedLine.Number -= ( m_SelectedLines.Count - (float)2);
							}
				
							if (LastSelectedLine.Text != DeletedLine)
							{
								m_LinesOfText[(int)SelectedLine.Number] = m_LinesOfText[(int)SelectedLine.Number] + m_LinesOfText[(int)LastSelectedLine.Number];
								m_LinesOfText.RemoveAt((int)LastSelectedLine.Number);
								// The joined line is gone, so its messages are removed and later
								// ones renumbered.
								CheckErrorMessageRemoval((int)LastSelectedLine.Number + 1);
							}
						}
					}
				}
				else
				{
					m_LinesOfText.Clear();
					m_SelectAll = false;
				}
				
				string AllSelectedText = "";
				foreach (SelectedLineInfo SelectedLine in m_SelectedLines)
				{
					AllSelectedText = AllSelectedText + SelectedLine.Text + '\n';
				}
				Clipboard.SetDataObject(AllSelectedText);

				if (m_SelectedLines.Count > 1)
				{
					m_Location.Y -= m_SelectedLines.Count - 1;
				}
			
				SelectedLineInfo FirstSelectedLine		= (SelectedLineInfo)m_SelectedLines[0];
				m_Location.X = FirstSelectedLine.StartIndex;
				m_Location.Y = FirstSelectedLine.Number;	
		
				m_UndoStartLocation.X = m_Location.X;
				m_UndoStartLocation.Y = m_Location.Y;			
			
				m_SelectedLines.Clear();
				m_VirtualClientSize.Height = m_LinesOfText.Count * m_CharacterSize.Height;
				m_Modified = true;
				this.CalcVirtualWidth();
				this.UpdateMeasurements();
				this.AutoScrolling();
				this.Invalidate();
			}
		}
		
		/// <summary>
		/// Each entry is followed by '\n', so copied text always ends in a newline; Paste drops
		/// that final empty piece, so a one-line copy "foo" pastes inline.
		/// </summary>
		public void Copy()
		{
			string AllSelectedText = "";
			foreach (SelectedLineInfo SelectedLine in m_SelectedLines)
			{
				AllSelectedText = AllSelectedText + SelectedLine.Text + '\n';
			}
			Clipboard.SetDataObject(AllSelectedText);
		}
		
		/// <summary>
		/// Snapshots for Undo, strips '\r' so Windows line ends split cleanly, and adds a final
		/// '\n' when missing. One piece is inserted at the caret; several split the caret line,
		/// appending the first piece to its head, inserting the rest as lines and reattaching the
		/// tail. "ab|cd" with "X\nY\n" gives "abX" and "Ycd", caret after Y.
		/// </summary>
		public void Paste()
		{
			IDataObject clipboard = Clipboard.GetDataObject();
			
			m_Paste = true;			
			m_CanUndo = true;
			
			this.UndoLinesOfText();

			if (clipboard != null && clipboard.GetDataPresent(DataFormats.Text))
			{
				string PasteText			= (string)clipboard.GetData(DataFormats.Text);			
				if (!PasteText.EndsWith("\n"))
				{
					PasteText += "\n";
				}
				string[] PasteLinesOfText	= PasteText.Split('\n');
				int i;
						
				string EndLine		= "";
			
				for (i = 0; i < PasteLinesOfText.Length; i++)
				{
					PasteLinesOfText[i] = PasteLinesOfText[i].TrimEnd('\r');
				}
			
				// After the trailing newline is ensured, a length of 2 means the clipboard held
				// exactly one line.
				if (PasteLinesOfText.Length - 1 == 1)
				{
					m_LinesOfText[(int)m_Location.Y] = m_LinesOfText[(int)m_Location.Y].Insert((int)m_Location.X, PasteLinesOfText[0] );
					m_Location.X += PasteLinesOfText[0].Length;
				}
				else
				{
					EndLine					= "";
					try
					{
						EndLine				= m_LinesOfText[(int)m_Location.Y].Substring((int)m_Location.X, m_LinesOfText[(int)m_Location.Y].Length + 1 - (int)this.m_Location.X);
					}
					catch
					{
						EndLine				= m_LinesOfText[(int)m_Location.Y].Substring((int)m_Location.X, m_LinesOfText[(int)m_Location.Y].Length - (int)this.m_Location.X);
					}
					m_LinesOfText[(int)m_Location.Y] = m_LinesOfText[(int)m_Location.Y].Remove((int)m_Location.X, m_LinesOfText[(int)m_Location.Y].Length - (int)m_Location.X);
					
					m_LinesOfText[(int)m_Location.Y] = m_LinesOfText[(int)m_Location.Y] + PasteLinesOfText[0];
					m_Location.Y++;

					// The final piece is skipped; it is the empty text after the trailing newline.
					for (i = 1; i < PasteLinesOfText.Length - 1; i++)
					{
						m_LinesOfText.Insert((int)m_Location.Y++, PasteLinesOfText[i]);
					}
				
					m_Location.Y -= 1;
					m_Location.X = m_LinesOfText[(int)m_Location.Y].Length;
					m_LinesOfText[(int)m_Location.Y] = m_LinesOfText[(int)m_Location.Y] + EndLine;
				}
				
				m_SelectedLines.Clear();			
				
				this.CalcVirtualWidth();
				m_VirtualClientSize.Height = m_LinesOfText.Count * m_CharacterSize.Height;
				this.UpdateMeasurements();
				this.AutoScrolling();
				this.Invalidate();
				m_Modified = true;
			}
		}
		
		/// <summary>
		/// Selects every line whole and scrolls to the bottom, where the scroll bar's change event
		/// repaints; m_SelectAll makes the next Cut clear everything.
		/// </summary>
		public void SelectAll()
		{
			m_SelectedLines.Clear();
			
			for (int i = 0; i < m_LinesOfText.Count; i++)
			{
				SelectedLineInfo SelectedLine;
				SelectedLine = new SelectedLineInfo();
				SelectedLine.Number = i;
				SelectedLine.StartIndex = 0;
				SelectedLine.EndIndex = m_LinesOfText[i].Length;
				SelectedLine.Text = m_LinesOfText[i];
				m_SelectedLines.Add(SelectedLine);
			}
			
			if (m_CVScrollBar.Enabled)
			{
				m_CVScrollBar.Value = m_CVScrollBar.Maximum - m_CVScrollBar.LargeChange;
			}
			else
			{
				this.Invalidate();
			}
			
			m_SelectAll = true;
		}
		
		/// <summary>
		/// After Cut, Paste or Delete, the current text and the snapshot are swapped, so repeating
		/// Undo alternates between the two. Otherwise the recorded line is swapped with its saved
		/// text and the record closed, so the next edit records afresh.
		/// </summary>
		public void Undo()
		{
			if (m_Paste || m_Cut)
			{
				StringCollection TempLinesOfText = new StringCollection();
				
				foreach(string Line in m_LinesOfText)
				{
					TempLinesOfText.Add(Line);
				}
				
				m_LinesOfText.Clear();

				foreach (string Line in m_UndoLinesOfText)
				{
					m_LinesOfText.Add(Line);
				}

				m_Location.X = m_UndoStartLocation.X;
				m_Location.Y = m_UndoStartLocation.Y;
				
				this.CalcVirtualWidth();
				m_VirtualClientSize.Height = m_LinesOfText.Count * m_CharacterSize.Height;
				this.UpdateMeasurements();
				this.AutoScrolling();
				
				m_UndoLinesOfText.Clear();
				foreach(string Line in TempLinesOfText)
				{
					m_UndoLinesOfText.Add(Line);
				}
			}
			else
			{
				m_Location.Y			= UndoLine.Number;
				string TempStr			= m_LinesOfText[(int)m_Location.Y];
				float DeletedLength		= TempStr.Length - UndoLine.Text.Length;
				m_LinesOfText[(int)m_Location.Y] = UndoLine.Text;
				UndoLine.Text = TempStr;
				UndoLine.Set = false;
				// The caret moves back by the length the line lost: "abc" typed on to "abcde" with
				// the caret at 5 returns it to 3.
				m_Location.X -= DeletedLength;
				if (m_Location.X < 0)
				{
					m_Location.X = 0;
				}
				else if (m_Location.X > m_LinesOfText[(int)m_Location.Y].Length)
				{
					m_Location.X = m_LinesOfText[(int)m_Location.Y].Length;
				}
			}
			
			this.CalcVirtualWidth();
			m_VirtualClientSize.Height = m_LinesOfText.Count * m_CharacterSize.Height;
			m_SelectedLines.Clear();
			m_ErrorHighlight = false;
			this.UpdateMeasurements();
			this.AutoScrolling();
			this.Invalidate();
			
			
		}

		/// <summary>
		/// Empties the document and renames it "Untitled". The file type is written to the field,
		/// not the property, so auto-indent and the token splitter keep their last settings; undo
		/// state is left as it was.
		/// </summary>
		public void Reset(ref StatusBarPanel Panel, ref string FileName)
		{
			m_LinesOfText.Clear();
			m_LinesOfText.Add("");
			m_VirtualClientSize = m_ControlClientSize;
			FileName = "Untitled";
			m_Modified = false;
			m_FileType = FileType.Source;
			if (Panel != null)
			{
				Panel.Text = "FILE: " + FileName;
			}
			m_SelectedLines.Clear();
			m_Location = new Point(0, 0);
		}

		/// <summary>
		/// Walks the lines in order, selecting each case-sensitive match, scrolling to it and
		/// asking whether to go on; Yes continues, No or Cancel ends the search. Matches are shown
		/// one at a time and cleared after each answer.
		/// </summary>
		public void FindText(string Text)
		{
			DialogResult QueryResult = DialogResult.Yes;
			for (int i = 0; i < m_LinesOfText.Count; i++)
			{
				int TempLoc = 0;
				TempLoc = m_LinesOfText[i].IndexOf(Text, TempLoc);
				
				m_SelectedLines.Clear();
				do
				{
					if ( TempLoc != -1)
					{
						SelectedLineInfo Match;
						Match = new SelectedLineInfo();
						Match.Number = i;
						Match.StartIndex = TempLoc;
						Match.EndIndex = Match.StartIndex + Text.Length;
						Match.Text = Text;

						m_Location.X = Match.StartIndex;
						m_Location.Y = Match.Number;
						m_SelectedLines.Add(Match);
						this.AutoScrolling();
						this.Invalidate();

					    QueryResult = MessageBox.Show("Find next instance of " + Text + "?", "Query", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

						TempLoc += Text.Length;
						TempLoc = m_LinesOfText[i].IndexOf(Text, TempLoc);
						m_SelectedLines.Clear();
					}
				}
				while ( (QueryResult == DialogResult.Yes) && (TempLoc != -1) );
				if (QueryResult != DialogResult.Yes)
				{
					break;
				}
			}
			MessageBox.Show("End of search for " + Text, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Yes replaces the match and resumes after the new text, so a replacement containing the
		/// search text is not matched again; No skips it; Cancel stops the whole search.
		/// </summary>
		public void ReplaceText(string Text, string NewText)
		{
			DialogResult QueryResult = DialogResult.Yes;

			for (int i = 0; i < m_LinesOfText.Count; i++)
			{
				int TempLoc = 0;
				TempLoc = m_LinesOfText[i].IndexOf(Text, TempLoc);
				
				m_SelectedLines.Clear();
				do
				{
					if ( TempLoc != -1)
					{
						SelectedLineInfo Match;
						Match = new SelectedLineInfo();
						Match.Number = i;
						Match.StartIndex = TempLoc;
						Match.EndIndex = Match.StartIndex + Text.Length;
						Match.Text = Text;

						m_Location.X = Match.StartIndex;
						m_Location.Y = Match.Number;
						m_SelectedLines.Add(Match);
						this.AutoScrolling();
						this.Invalidate();

					    QueryResult = MessageBox.Show ("Replace instance of " + Text + "?", "Query", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
						m_SelectedLines.Clear();
	
						if (QueryResult == DialogResult.Yes)
						{
							m_LinesOfText[i] = m_LinesOfText[i].Remove(TempLoc, Text.Length);
							m_LinesOfText[i] = m_LinesOfText[i].Insert(TempLoc, NewText);
							TempLoc += NewText.Length;
							m_Modified = true;
							this.AutoScrolling();
							this.Invalidate();
						}
						else
						{
							TempLoc += Text.Length;
						}
						TempLoc = m_LinesOfText[i].IndexOf(Text, TempLoc);
					}
				}
				while ( (QueryResult != DialogResult.Cancel) && (TempLoc != -1) );
				if (QueryResult == DialogResult.Cancel)
				{
					break;
				}
			}
			this.CalcVirtualWidth();
			MessageBox.Show("End of search for " + Text, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
		
		/// <summary>
		/// LineNumber and Column are 1-based and a tab counts as TabSize columns: in "\tabc" with
		/// tab size 3, column 4 lands on index 1, the 'a'. The line is flagged with the red error
		/// frame. An out-of-range line throws from the collection indexer.
		/// </summary>
		public bool GotoLine(int LineNumber, int Column)
		{
			m_Location.Y = LineNumber - 1;
			int TempColumn = 0, Index = 0;

			string Line = m_LinesOfText[(int)m_Location.Y];

			while ( (TempColumn < Column) && ( Index < Line.Length ) )
			{
				if (Line[Index] == '\t')
				{
					TempColumn += m_TabSize;					
				}	
				else
				{
					TempColumn++;
				}
				Index++;
			}
		
			if (Index > 0)
			{
				if ( Index == Line.Length )
				{
					m_Location.X = Index;
				}
				else
				{
					m_Location.X = Index - 1;
				}
			}
			else
			{
				m_Location.X = 0;
			}

			m_ErrorHighlight = true;
			DisplayLineColumnInfo();
			AutoScrolling();
			this.Invalidate();

			return true;
		}
		
		/// <summary>
		/// Cancelling FileOk keeps the save dialog open; an extension absent from the filter is
		/// refused unless it is .ascx.
		/// </summary>
		private void SaveFileDialogVerifyExtension(object sender, System.ComponentModel.CancelEventArgs e)
		{
			SaveFileDialog Dialog = (SaveFileDialog)sender;
			
			if ( (Dialog.Filter.IndexOf( Path.GetExtension(Dialog.FileName) ) == -1) && 
				   (Path.GetExtension(Dialog.FileName).ToUpper() != ".ASCX") )
			{
				MessageBox.Show("Cannot convert this file to a different type.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
			}
		}
		
		private void OpenFileDialogVerifyExtension(object sender, System.ComponentModel.CancelEventArgs e)
		{
			OpenFileDialog Dialog = (OpenFileDialog)sender;
			
			// Cancelling FileOk keeps the open dialog up when the chosen extension does not appear
			// in the filter string.
			if (Dialog.Filter.IndexOf( Path.GetExtension(Dialog.FileName) ) == -1 )
			{
				MessageBox.Show("This filetype is not supported by C# Studio", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
			}
		}
		
		/// <summary>
		/// A name ending in lowercase ".ascx" gets ".cs" appended before saving. Returns false when
		/// the dialog is dismissed or when the save failed, which SaveMyFile signals by leaving
		/// m_Modified set.
		/// </summary>
		public bool SaveMyFileDialog(string Filter, ref StatusBarPanel Panel, ref string FileName)
		{
			SaveFileDialog SaveDialog			= new SaveFileDialog();
					
			SaveDialog.Filter					= Filter;
			SaveDialog.RestoreDirectory			= true;
		    SaveDialog.FileOk					+= new System.ComponentModel.CancelEventHandler(this.SaveFileDialogVerifyExtension);

			if (SaveDialog.ShowDialog()			== DialogResult.OK)
			{
				FileName						= SaveDialog.FileName;

					if (FileName.EndsWith(".ascx"))
					{
						FileName					= FileName + ".cs";
					}
				SaveMyFile						(FileName);
				if (m_Modified)
				{
					return false;
				}
			
				if (Panel						!= null)
				{
					Panel.Text					=  "FILE: " + FileName;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// .aspx files are written in Unicode, .txt in ASCII and anything else through SaveFile;
		/// errors are shown in a message box rather than thrown, leaving m_Modified true.
		/// </summary>
		public void SaveMyFile(string FileName)
		{
		    FileIO File						    = null;
			try
			{
				if (Path.GetExtension(FileName).ToUpper() == ".ASPX" )
				{
					File						= new FileIO(FileName, Enumerations.Access.CreateUnicodeWrite);
					File.WriteArrayToTextFile	(Lines);	
				}
				else if (Path.GetExtension(FileName).ToUpper() == ".TXT" )
				{
					File						= new FileIO(FileName, Enumerations.Access.CreateASCIIWrite);
					File.WriteArrayToTextFile	(Lines);
				}
				else
				{
					SaveFile					(FileName);
				}
				m_Modified						= false;
				this.Invalidate					();
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
			}
			finally
			{
				if (File						!= null)
				{
					File.CloseAll				();
				}
			}
		}


		/// <summary>
		/// With unsaved changes the user is asked first: Yes saves (through a dialog when the name
		/// is still "Untitled") before opening, No opens without saving, and Cancel falls through
		/// the switch and returns true without opening.
		/// </summary>
		public bool OpenFileDialogChecked(string Filter, ref System.Windows.Forms.StatusBarPanel Panel, ref string FileName)
		{
			if (m_Modified == true)
			{
				DialogResult QueryResult = MessageBox.Show("The file " + FileName + " has been changed.\n\nWould you like to save changes?", "Query", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

				switch (QueryResult)
				{
					case DialogResult.Yes:
						// Compared with "Untitled" (the value Reset assigns); OpenFileChecked
						// makes the same test ignoring case, while this match is case-sensitive.
						if (FileName == "Untitled")
						{
							if (!SaveMyFileDialog(Filter, ref Panel, ref FileName))
							{
								return false;
							}
						}
						else
						{
							SaveMyFile(FileName);
							if (m_Modified)
							{
								return false;
							}
						}

						if (!OpenFileDialog(Filter, ref Panel, ref FileName))
						{
							return false;
						}
						break;
					case DialogResult.No:
						if (!OpenFileDialog(Filter, ref Panel, ref FileName))
						{
							return false;
						}
						break;
				}
				return true;
			}
			else
			{
				if (!OpenFileDialog(Filter, ref Panel, ref FileName))
				{
					return false;
				}
			}
			return true;
		}
		public bool OpenFileChecked(string Filter, ref StatusBarPanel Panel, ref string FileName, string FileToLoad)
		{
			// The prompt also requires this control's Text to be non-empty; otherwise the file is
			// opened directly.
			if (Modified && this.Text != "")
			{
				DialogResult QueryResult = MessageBox.Show("The file " + FileName + " has been changed.\n\nWould you like to save changes?", "Query", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

				switch (QueryResult)
				{
					case DialogResult.Yes:
						if (string.Compare(FileName, "Untitled", true) == 0)
						{
							if (!this.SaveMyFileDialog(Filter, ref Panel, ref FileName))
							{
								return false;
							}
						}
						else
						{
							this.SaveMyFile(FileName);
							if (m_Modified)
							{
								return false;
							}
						}
							
						this.OpenFile(ref Panel, ref FileName, FileToLoad);
						break;
					case DialogResult.No:
						this.OpenFile(ref Panel, ref FileName, FileToLoad);
						break;
				}
				return true;
			}
			else
			{
				return this.OpenFile(ref Panel, ref FileName, FileToLoad);
			}
		}

		/// <summary>
		/// A failed load is reported in a message box and returns false; LoadFile has already
		/// emptied the text, while FileName and the panel keep their old values.
		/// </summary>
		public bool OpenFile(ref StatusBarPanel Panel, ref string FileName, string FileToLoad)
		{
			bool Success = true;

			try
			{
				LoadFile(FileToLoad);
				FileName = FileToLoad;
				m_Modified = false;
				if (Panel != null)
				{
					Panel.Text = "FILE: " + FileName;
				}
			}
			catch
			{
				Success = false;
				MessageBox.Show("This file is either missing or corrupt.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				Modified = false;
			}

			return Success;
		}

		/// <summary>
		/// A .resources file is not loaded into the editor; only its name is handed back. Returns
		/// true whenever the dialog is accepted.
		/// </summary>
		public bool OpenFileDialog(string Filter, ref StatusBarPanel Panel, ref String FileName)
		{
			OpenFileDialog OpenDialog			= new OpenFileDialog();
					
			OpenDialog.Filter					= Filter;
			OpenDialog.RestoreDirectory			= true;
		    OpenDialog.FileOk					+= new System.ComponentModel.CancelEventHandler(this.OpenFileDialogVerifyExtension);
		
			if (OpenDialog.ShowDialog()			== DialogResult.OK)
			{
				if (Path.GetExtension(OpenDialog.FileName).ToUpper() != ".RESOURCES" )
				{			
					this.OpenFile(ref Panel, ref FileName, OpenDialog.FileName);
				}
                else
                {
                    FileName = OpenDialog.FileName;
                }
				return true;
			}
			return false;
		}
		
		public void InsertTextAutoAdjust(string[] LinesOfText, int LineNumber)
		{
			LineNumber--;
			
			for (int i = (LinesOfText.Length - 1); i >= 0; i--)
			{
				m_LinesOfText.Insert(LineNumber, LinesOfText[i]);
			}
			
			this.CalcVirtualWidth();
			m_VirtualClientSize.Height = m_LinesOfText.Count * m_CharacterSize.Height;
			this.UpdateMeasurements();			
			this.Invalidate();
			m_Modified = true;
		}
		
		/// <summary>
		/// Returns the 0-based index of the first line containing Text; with none, NullReturned
		/// chooses between throwing and returning -1.
		/// </summary>
		public int FindLineNumber(string Text, bool NullReturned)
		{
			for (int i = 0; i < m_LinesOfText.Count; i++)
			{
				if (m_LinesOfText[i].IndexOf(Text) != -1)
				{
					return i;
				}
			}
			if (NullReturned)
			{
				throw new System.Exception();
			}
			else
			{
				return -1;
			}
		}
			
		/// <summary>
		/// Searches from index Number onward and throws when no later line contains Text.
		/// </summary>
		public int FindLineNumber(string Text, int Number)
		{
			for (int i = Number; i < m_LinesOfText.Count; i++)
			{
				if (m_LinesOfText[i].IndexOf(Text) != -1)
				{
					return i;
				}
			}
			throw new System.Exception();
		}
		
		public string GetLine(int Number)
		{
			return m_LinesOfText[Number];
		}
		
		/// <summary>
		/// The caret moves by ColumnLocationOffset rather than by the text length, so inserting
		/// "()" with offset 1 leaves it between the brackets.
		/// </summary>
		public void InsertTextRepositionCaret(string Text, int ColumnLocationOffset)
		{
			this.UpdateUndoLine();
			m_LinesOfText[(int)m_Location.Y] = m_LinesOfText[(int)m_Location.Y].Insert((int)m_Location.X, Text);
			m_Location.X += ColumnLocationOffset;
			this.CalcVirtualWidth();
			this.Invalidate();
			m_Modified = true;
		}
		
		/// <summary>
		/// Prefixes as many tabs as StringGenericMethods.CharacterDifference returns for the line
		/// now at Number, then inserts the text before that line (0-based).
		/// </summary>
		public void InsertLineAutoAdjust(string Text, int Number)
		{
			string Adjust = "";
			
			int Tabs = StringGenericMethods.CharacterDifference(m_LinesOfText[Number], '\t', 0);
			
			for (int i = 0; i < Tabs; i++)
			{
				Adjust = Adjust.Insert(0, "\t");
			}

			Text = Text.Insert(0, Adjust);
			
			m_LinesOfText.Insert(Number, Text);
			this.CalcVirtualWidth();
			m_VirtualClientSize.Height = m_LinesOfText.Count * m_CharacterSize.Height;
			this.Invalidate();
			m_Modified = true;
		}
		
		public void DeleteLines(int StartLine, int EndLine)
		{
			for (int i = 0; i < ((EndLine) - (StartLine)); i++)
			{
				m_LinesOfText.RemoveAt(StartLine);
			}

			this.CalcVirtualWidth();
			m_VirtualClientSize.Height = m_LinesOfText.Count * m_CharacterSize.Height;
			this.Invalidate();
			m_Modified = true;
		}
		
		/// <summary>
		/// Replaces every occurrence in every line without asking; the caret and selection are left
		/// as they were.
		/// </summary>
		public void FindReplace(string OldText, string NewText)
		{
			for (int i = 0; i < m_LinesOfText.Count; i++)
			{
				m_LinesOfText[i] = m_LinesOfText[i].Replace(OldText, NewText);
			}
			
			this.CalcVirtualWidth();
			this.Invalidate();
			m_Modified = true;
		}
		
		/// <summary>
		/// Rewrites the period's line as the text before the period, '.', the entry and the text
		/// after the caret, replacing what was typed: "obj.Na x" with the caret at 6 and entry
		/// "Name" becomes "obj.Name x" with the caret at 8. Returns true, changing nothing, when
		/// the typed word is already at least as long as the entry.
		/// </summary>
		public bool InsertCodeCompletion(string Entry)
		{
			string TempLine = m_LinesOfText[(int)m_PeriodLocation.Y];
			string RestOfWord = "";
			string WordEntered = "";

			try
			{
				RestOfWord = TempLine.Substring((int)m_Location.X, (int)(TempLine.Length - m_Location.X));
			}
			catch{}

			TempLine = TempLine.Substring(0, (int)m_PeriodLocation.X);

			try
			{
				WordEntered = m_LinesOfText[(int)m_PeriodLocation.Y].Substring((int)m_PeriodLocation.X + 1, (int)(m_Location.X - m_PeriodLocation.X) - 1);
			}
			catch{}

			if (WordEntered.Length < Entry.Length)
			{
				TempLine = TempLine.Insert((int)m_PeriodLocation.X, "." + Entry);
				try
				{
					TempLine = TempLine.Insert(TempLine.Length, RestOfWord );
				}
				catch{}

				m_Location.X = m_PeriodLocation.X + 1 + Entry.Length;
				m_LinesOfText[(int)m_PeriodLocation.Y] = TempLine;
			}
			else
			{
				return true;
			}
							
			this.TurnOffTypeInfo();
						
			// The five-click event reaches only the base handler, so OnMouseDown does not move the
			// caret that was just placed.
			this.OnMouseDown( new MouseEventArgs(MouseButtons.Left, 5, 0, 0, 0));
			this.CalcVirtualWidth();
			this.Invalidate();
			m_Modified = true;
			return false;
		}
		
		public void ResetScrollBarValues()
		{

			if (m_CVScrollBar.Enabled)
			{
				m_CVScrollBar.Value = 0;
			}

			if (m_CHScrollBar.Enabled)
			{
				m_CHScrollBar.Value = 0;
			}
		}

		/// <summary>
		/// Stops and restarts the caret blink only; the caret keeps its current visibility while
		/// stopped.
		/// </summary>
		public void SuspendTimer()
		{
			m_CaretTimer.Stop();
		}

		public void ResumeTimer()
		{
			m_CaretTimer.Start();
		}
		#endregion

	}
}
