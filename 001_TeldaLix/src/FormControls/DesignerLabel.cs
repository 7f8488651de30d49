/*
 * Turns a Label into a design-surface control that reacts to selection clicks without running
 * native mouse handling. WndProc converts the left-button press into an OnMouseDown call built
 * from the message coordinates, and it drops double-clicks. Visible and Enabled are stored only
 * for the property grid. Image uses a dialog editor, while sizing, image-key, menu and binding
 * properties are hidden from the grid, many with setters that discard input. ToolName mirrors the
 * control's Name, and Modifier records an access level.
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
    public class DesignerLabel : System.Windows.Forms.Label
    {
        #region data

        /// <summary>
        /// Left-button press message; WndProc intercepts it.
        /// </summary>
        const int WM_LMOUSEDOWN = 0x0201;
        /// <summary>
        /// Left double-click message, swallowed by WndProc.
        /// </summary>
        const int WM_LBUTTONDBLCLK = 0x203;

        /// <summary>
        /// Set true only if children exist during construction, or through CompositeControl.
        /// </summary>
        private bool				m_CompositeControl;
        private Modifiers			m_Modifier          = Modifiers.Private;
        /// <summary>
        /// Visible and Enabled write only to these fields, so the label stays drawn and enabled on
        /// the surface.
        /// </summary>
        private bool				m_Visible			= true;
        private bool				m_Enabled			= true;

        /// <summary>
        /// Never shown; it holds whatever Cursor the grid assigns, leaving the label's own cursor
        /// untouched.
        /// </summary>
        private Label               m_DummyProperties   = new Label();

        #endregion data

        #region constructors

        public DesignerLabel()
        {
            // Controls is inspected once, here; children added later do not update the flag.
            if(Controls.Count > 0)
            {
                m_CompositeControl = true;
            }
        }

        #endregion constructors

        #region properties

        #region dummy properties

        /// <summary>
        /// Redirected to the unshown label. This takes effect only when accessed through a
        /// DesignerLabel reference, since it hides rather than overrides Control.Cursor.
        /// </summary>
        public System.Windows.Forms.Cursor  Cursor              { get{return m_DummyProperties.Cursor;} set{m_DummyProperties.Cursor = value;} }

        #endregion dummy properties

        #region visible properties

        /// <summary>
        /// The grid uses ImageLoadDialog to choose the picture, which is stored directly on the
        /// base label.
        /// </summary>
        [Category("Appearance")]
        [Description("The image for your control")]
        [Editor(typeof(ImageLoadDialog),typeof(System.Drawing.Design.UITypeEditor))]
        new public System.Drawing.Image         Image
        {
            get{ return base.Image;}
            set 
            {
                base.Image = value;
            }
        }

        /// <summary>
        /// Records the grid's choice only; the label is not hidden when this is false.
        /// </summary>
        [Category("Appearance")]
        [Description("Determines whether the control is visible")]
        new public bool                         Visible
        {
            get{return m_Visible;}
            set{m_Visible = value;}
        }

        /// <summary>
        /// Stored but not applied, so the label is not disabled when this is false.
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
        /// Kept out of the grid. The base value is readable, but the empty setter ignores
        /// assignments; most hidden properties in this region share that pattern.
        /// </summary>
        [Browsable(false)]
        new public bool                         UseWaitCursor       { get{return base.UseWaitCursor;}           set{} }
	
        /// <summary>
        /// Unlike most neighbours, Size and Location still forward to the base label so the surface
        /// can place and size it.
        /// </summary>
        [Browsable(false)]
        new public System.Drawing.Size          Size                { get{ return base.Size;}					set{base.Size = value;} }

        [Browsable(false)]
        new public System.Drawing.Point         Location            { get{return base.Location;}				set{base.Location = value;} }

        [Browsable(false)]
        new public System.Windows.Forms.ContextMenuStrip ContextMenuStrip 
        {
            get{return base.ContextMenuStrip;}
            set
            {
            }
        }

        /// <summary>
        /// The image key cannot be changed through this type; assignments are dropped.
        /// </summary>
        [Browsable(false)]
        new public string                       ImageKey            { get{return base.ImageKey;}                set{} }
        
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

        #endregion non-browsable properties

        #region internal properties
        /// <summary>
        /// Identifies a control built from other controls; only code sets it.
        /// </summary>
        [Browsable(false)]
        public bool CompositeControl
        {
            get{return m_CompositeControl;}
            set{m_CompositeControl = value;}
        }
        #endregion internal properties

        #region unused properties

        /// <summary>
        /// Yields null and drops assignments, so no bindings can be reached through this type.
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
        /// Hidden from the grid but, unlike ImageKey, still forwarded to the base label in both
        /// directions.
        /// </summary>
        [Browsable(false)]
        new public System.Windows.Forms.ImageList       ImageList
        {
            get {return base.ImageList;}
            set {base.ImageList = value;}
        }

        #endregion unused properties

        #region design time properties

        /// <summary>
        /// Bound to Name, so the tool name is the control name.
        /// </summary>
        [Description("The name of your tool")]
        [Category("Design")]
        public string ToolName
        {
            get{return Name;}
            set{Name = value;}
        }

        /// <summary>
        /// Designer access level, Private unless changed; only stored.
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
        /// Gaining a parent resets the label's real cursor to an arrow before ParentChanged is
        /// raised.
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
                // x is the low 16 bits of LParam and y the high 16 bits; 0x00050040 gives x = 64
                // and y = 5. The base Label never handles this press because the message is not
                // forwarded. OnMouseDown receives the left button, zero clicks and zero delta.
                case WM_LMOUSEDOWN:   int n  = (int)m.LParam;
                                      int y  = (int)((n & 0xFFFF0000) >> 16); 
                                      int x  = (n & 0x0000FFFF);    
                                      OnMouseDown(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left,0, x, y, 0)); break;
                
                // Double-click messages are discarded so the label shows no double-click
                // behaviour.
                case WM_LBUTTONDBLCLK:break;
                    
                // Everything else is handled by the normal Label code.
                default : base.WndProc(ref m);
                          break;
            }
        }

        /// <summary>
        /// Returns "System.Windows.Forms.Label", the base type's name.
        /// </summary>
        public override string ToString()
        {
            return GetType().BaseType.ToString();
        }

        #endregion boring stuff

        #endregion methods
    }
}
