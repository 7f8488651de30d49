/*
 * A CheckBox for a design surface, where a click should select the control rather than operate it.
 * WndProc takes the left-button press away from the native checkbox and raises OnMouseDown itself,
 * and it drops double-clicks, so the box does not toggle while being placed. Visible and Enabled
 * are kept in fields for the property grid instead of acting on the control. Most layout, menu and
 * binding properties are hidden from the grid, and many of their setters ignore input. ToolName
 * and Modifier carry the name and access level that the designer edits.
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
    public class DesignerCheckBox : System.Windows.Forms.CheckBox
    {
        #region data

        /// <summary>
        /// Windows message code for a left-button press; WndProc handles it here instead of passing
        /// it to the base control.
        /// </summary>
        const int WM_LMOUSEDOWN = 0x0201;
        /// <summary>
        /// Windows message code for a left double-click, which WndProc discards.
        /// </summary>
        const int WM_LBUTTONDBLCLK = 0x203;

        /// <summary>
        /// Starts false. The constructor sets it only when the control already has children; after
        /// that, only the CompositeControl setter changes it.
        /// </summary>
        private bool				m_CompositeControl;
        private Modifiers			m_Modifier          = Modifiers.Private;
        /// <summary>
        /// Visible and Enabled store their designer values here. The checkbox itself stays shown
        /// and enabled whatever these fields hold.
        /// </summary>
        private bool				m_Visible			= true;
        private bool				m_Enabled			= true;

        /// <summary>
        /// A label that is never shown and that receives the Cursor property. A cursor chosen in
        /// the grid is stored on it without changing this control's own cursor.
        /// </summary>
        private Label               m_DummyProperties   = new Label();
        private System.Drawing.Point m_Location         = new System.Drawing.Point(0, 0);

        #endregion data

        #region constructors

        public DesignerCheckBox()
        {
            // This checks whether child controls are present at this point of construction; an
            // empty collection leaves the flag false.
            if(Controls.Count > 0)
            {
                m_CompositeControl = true;
            }
        }

        #endregion constructors

        #region properties

        #region dummy properties

        /// <summary>
        /// This hides Control.Cursor only through this type. Code holding a Control or CheckBox
        /// reference still reaches the real cursor, which OnParentChanged sets.
        /// </summary>
        public System.Windows.Forms.Cursor  Cursor              { get{return m_DummyProperties.Cursor;} set{m_DummyProperties.Cursor = value;} }

        #endregion dummy properties

        #region visible properties

        /// <summary>
        /// The Editor attribute makes the property grid open ImageLoadDialog to pick the image; the
        /// chosen value goes straight to the base control.
        /// </summary>
        [Description("The image for your control")]
        [Editor(typeof(ImageLoadDialog),typeof(System.Drawing.Design.UITypeEditor))]
        [Category("Appearance")]
        new public System.Drawing.Image         Image
        {
            get{ return base.Image;}
            set 
            {
                base.Image = value;
            }
        }

        [Category("Appearance")]
        [Editor(typeof(ImageLoadDialog),typeof(System.Drawing.Design.UITypeEditor))]
        [Description("The background image for your control")]
        new public System.Drawing.Image         BackgroundImage
        {
            get{ return base.BackgroundImage;}
            set 
            {
                base.BackgroundImage = value;
            }
        }

        /// <summary>
        /// Hides Control.Visible. The setter only records the value, so turning Visible off in the
        /// grid leaves the checkbox drawn on the surface.
        /// </summary>
        [Category("Appearance")]
        [Description("Determines whether the control is visible")]
        new public bool                         Visible
        {
            get{return m_Visible;}
            set{m_Visible = value;}
        }

        /// <summary>
        /// Follows the same pattern as Visible: the stored flag does not disable the control, which
        /// keeps receiving mouse input in the designer.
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
        /// Hidden from the grid. The getter reports the base value and the empty setter discards
        /// any assignment; most other non-browsable properties below behave the same way.
        /// </summary>
        [Browsable(false)]
        new public System.Windows.Forms.FlatButtonAppearance        FlatAppearance      { get{return base.FlatAppearance;}          set{} }

        [Browsable(false)]
        new public bool                         UseWaitCursor       { get{return base.UseWaitCursor;}           set{} }

        /// <summary>
        /// Hidden from the grid but still forwarded to the base control, so code can move and
        /// resize the checkbox on the surface.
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
        /// Marks a control built from other controls. It is kept out of the grid and is only
        /// changed from code.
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
        /// Always returns null and ignores assignments, so a caller reaching DataBindings through
        /// this type gets no binding collection.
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

        [Browsable(false)]
        new public System.Windows.Forms.ImageList       ImageList
        {
            get {return base.ImageList;}
            set {base.ImageList = value;}
        }

        #endregion unused properties

        #region design time properties

        /// <summary>
        /// Reads and writes the control's Name, so renaming the tool renames the control.
        /// </summary>
        [Description("The name of your tool")]
        [Category("Design")]
        public string ToolName
        {
            get{return Name;}
            set{Name = value;}
        }

        /// <summary>
        /// Access modifier chosen in the grid. It defaults to Private and is only stored here.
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
        /// Each time the checkbox gets a new parent, the real cursor is reset to an arrow before
        /// the base handler raises ParentChanged.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.Cursor = System.Windows.Forms.Cursors.Arrow;
            base.OnParentChanged(e);
        }

        #endregion events

        #region boring stuff

        protected override void  WndProc(ref System.Windows.Forms.Message m)
        {
            switch(m.Msg)
            {
                // LParam packs the client coordinates, with x in the low 16 bits and y in the high
                // 16 bits. For 0x00140032 this gives y = 0x14 = 20 and x = 0x32 = 50. The message
                // is not passed on, so the native checkbox never sees the press and does not
                // toggle; only OnMouseDown runs, reporting the left button with zero clicks.
                case WM_LMOUSEDOWN     : int n  = (int)m.LParam;
                                         int y  = (int)((n & 0xFFFF0000) >> 16); 
                                         int x = (n & 0x0000FFFF);    
                                         OnMouseDown(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left,0, x, y, 0)); break;
                // Double-clicks are swallowed, so none of the base control's double-click handling
                // runs.
                case WM_LBUTTONDBLCLK:break;
                default:
                    // Every other message takes the normal CheckBox path, including the button
                    // release.
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// Returns the direct base type's name, "System.Windows.Forms.CheckBox", rather than this
        /// class's name.
        /// </summary>
        public override string ToString()
        {
            return GetType().BaseType.ToString();
        }


        #endregion boring stuff

        #endregion methods
    }
}
