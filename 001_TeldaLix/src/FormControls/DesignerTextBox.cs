/*
 * Turns a TextBox into a design-surface control whose native edit box stays multiline while its
 * Multiline property is a designer setting. When that setting is false, the height is pinned to
 * one line of the current font, both when the setting changes and when the font changes. WndProc
 * sends left-button presses straight to OnMouseDown and drops double-clicks. Visible, Enabled and
 * Lines do not act on the control. Autocomplete, sizing, menu and binding properties are hidden
 * from the grid, most discarding assignments. ToolName mirrors Name, and Modifier stores an access
 * level.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using TeldaLix.Dialogs;
using TeldaLix.Enumerations;

namespace TeldaLix.FormControls
{
    public class DesignerTextBox : System.Windows.Forms.TextBox
    {
        #region data

        /// <summary>
        /// Left-button press message, taken over by WndProc.
        /// </summary>
        const int WM_LMOUSEDOWN = 0x0201;
        /// <summary>
        /// Left double-click message, dropped by WndProc.
        /// </summary>
        const int WM_LBUTTONDBLCLK = 0x203;

        private bool				m_CompositeControl;
        /// <summary>
        /// Designer value of Multiline, false by default; the native box is left multiline
        /// regardless.
        /// </summary>
        private bool				m_Multiline;
        private Modifiers			m_Modifier          = Modifiers.Private;
        /// <summary>
        /// Visible and Enabled are recorded here for the grid and never applied to the text box.
        /// </summary>
        private bool				m_Visible			= true;
        private bool				m_Enabled			= true;

        /// <summary>
        /// An unshown label that receives Cursor assignments instead of the text box.
        /// </summary>
        private Label               m_DummyProperties   = new Label();

        #endregion data

        #region constructors

        public DesignerTextBox()
        {
            if(Controls.Count > 0)
            {
                m_CompositeControl = true;
            }
            // The native box is always multiline so that its height can be set freely. m_Multiline
            // still starts false, and ResetSize gives a single-line height whenever that setting
            // is false.
            base.Multiline = true;
        }

        #endregion constructors

        #region properties

        #region dummy properties

        /// <summary>
        /// Through a DesignerTextBox reference, cursor values go to the unshown label; other
        /// references see the real cursor.
        /// </summary>
        public System.Windows.Forms.Cursor  Cursor              { get{return m_DummyProperties.Cursor;} set{m_DummyProperties.Cursor = value;} }

        #endregion dummy properties

        #region visible properties

        /// <summary>
        /// Only m_Multiline changes, never base.Multiline. Turning the setting off shrinks the
        /// height to one line through ResetSize, while turning it on leaves the current height as
        /// it is.
        /// </summary>
        [Category("Behavior")]
        [Description("Controls whether the text of the edit control can span more than one line")]
        new public bool                          Multiline
        {
            get{return m_Multiline;}
            set
            {
                m_Multiline = value;
                if(!Multiline)
                {
                    ResetSize();
                }
            }
        }

        /// <summary>
        /// The stored flag does not hide the text box.
        /// </summary>
        [Category("Appearance")]
        [Description("Determines whether the control is visible")]
        new public bool                         Visible
        {
            get{return m_Visible;}
            set{m_Visible = value;}
        }

        /// <summary>
        /// The stored flag does not disable the text box.
        /// </summary>
        [Description("Determines whether the control is visible")]
        [Category("Appearance")]
        new public bool                         Enabled
        {
            get{return m_Enabled;}
            set{m_Enabled = value;}
        }

        #endregion visible properties

        #region non-browsable properties

        /// <summary>
        /// Hidden from the grid; the base value is returned and assignments are dropped. The
        /// autocomplete, menu and sizing properties below do the same.
        /// </summary>
        [Browsable(false)]
		new public bool                         UseWaitCursor       { get{return base.UseWaitCursor;}           set{} }
		
        /// <summary>
        /// Size and Location remain forwarded to the base box despite being hidden.
        /// </summary>
        [Browsable(false)]
        new public System.Drawing.Size          Size                { get{ return base.Size;}					set{base.Size = value;} }

        [Browsable(false)]
        new public System.Drawing.Point         Location            { get{return base.Location;}				set{base.Location = value;} }

        [Browsable(false)]
        new public System.Windows.Forms.AutoCompleteStringCollection    AutoCompleteCustomSource    { get{return base.AutoCompleteCustomSource;}    set{} }
        
        [Browsable(false)]
        new public System.Windows.Forms.AutoCompleteMode                AutoCompleteMode            { get{return base.AutoCompleteMode;}            set{} }
        
        [Browsable(false)]
        new public System.Windows.Forms.AutoCompleteSource              AutoCompleteSource          { get{return base.AutoCompleteSource;}          set{} }
        
        [Browsable(false)]
        new public System.Windows.Forms.ContextMenuStrip                ContextMenuStrip            { get{return base.ContextMenuStrip;}            set{} }
        
        [Browsable(false)]
        new public System.Windows.Forms.Padding Margin              { get{return base.Margin;}                  set{}}
        
        [Browsable(false)]
        new public System.Drawing.Size          MaximumSize         { get{return base.MaximumSize;}             set{}}
        
        [Browsable(false)]
        new public System.Drawing.Size          MinimumSize         { get{return base.MinimumSize;}             set{}}
        
        [Browsable(false)]
        new public System.Windows.Forms.Padding Padding             { get{return base.Padding;}                 set{}}
        
        [Browsable(false)]
        new public bool                         AutoSize            { get{return base.AutoSize;}                set{} }

        /// <summary>
        /// Flag for a control built from other controls, true only if children existed at
        /// construction or code sets it.
        /// </summary>
        [Browsable(false)]
        public bool                             CompositeControl    { get{return m_CompositeControl;}           set{m_CompositeControl = value;} }
        
        #endregion non-browsable properties

        #region unused properties

        /// <summary>
        /// Null on read and ignored on write through this type.
        /// </summary>
        [Browsable(false)]
        new public System.Windows.Forms.ControlBindingsCollection DataBindings
        {
            get{return null;}
            set{/*Do nothing with this property*/}
        }

        [Browsable(false)]
        new public System.Windows.Forms.ContextMenu    ContextMenu
        {
            get{return base.ContextMenu;}
            set {base.ContextMenu = value;}
        }

        /// <summary>
        /// Returns null and ignores assignments, so the text is reachable only through Text, not
        /// line by line through this type.
        /// </summary>
        [Browsable(false)]
        new public string[]                      Lines
        {
            get {return null;}
            set {}
        }

        #endregion unused properties

        #region design time properties

        /// <summary>
        /// Same value as Name.
        /// </summary>
        [Description("The name of your tool")]
        [Category("Design")]
        public string ToolName
        {
            get{return Name;}
            set{Name = value;}
        }

        /// <summary>
        /// Designer access level, Private by default; only stored.
        /// </summary>
        [Description("Your required modifier")]
        [Category("Design")]
        public Modifiers Modifier
        {
            get{return m_Modifier;}
            set{m_Modifier = value;}
        }

        #endregion design time properties

        #endregion properties

        #region methods

        #region events

        /// <summary>
        /// A font change alters the one-line height, so it is recalculated before the base raises
        /// FontChanged. The recalculation happens only while the designer setting is single-line.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            if(!m_Multiline)
            {
                ResetSize();
            }
            base.OnFontChanged(e);
        }

        /// <summary>
        /// A new parent resets the real cursor to an arrow before ParentChanged is raised.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.Cursor = System.Windows.Forms.Cursors.Arrow;
            base.OnParentChanged(e);
        }

        #endregion events

        #region boring stuff

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch(m.Msg)
            {
                // LParam holds x in its low word and y in its high word; 0x00030019 gives x = 25
                // and y = 3. The press never reaches the native edit box, so its own press
                // handling is skipped. OnMouseDown gets the left button with zero clicks.
                case WM_LMOUSEDOWN:                      int n  = (int)m.LParam;
                                                         int y  = (int)((n & 0xFFFF0000) >> 16); 
                                                         int x  = (n & 0x0000FFFF);    
                                                         OnMouseDown(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left,0, x, y, 0));break;
                
                // Double-clicks are dropped, so the native double-click handling never runs.
                case WM_LBUTTONDBLCLK:break;
                    
                // Keystrokes, painting and other messages go through the normal TextBox path.
                default : base.WndProc(ref m);
                          break;
            }
        }

        /// <summary>
        /// The height is computed from the height of the sample text "Test" drawn in the current
        /// Font, plus 5 pixels of margin.
        /// </summary>
        private void ResetSize()
        {
            Graphics g = CreateGraphics();
            SizeF TestSize = g.MeasureString("Test",Font);
            // The measured height is truncated before the margin is added. A font that measures
            // 15.6 pixels high gives 15 + 5 = 20.
            Height = (int)TestSize.Height + 5;
        }

        /// <summary>
        /// Returns "System.Windows.Forms.TextBox", the base type's name.
        /// </summary>
        public override string ToString()
        {
            return GetType().BaseType.ToString();
        }

        #endregion boring stuff

        #endregion methods
    }
}
