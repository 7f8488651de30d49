/*
 * Adapts a GroupBox for a design surface, where a press should pick the box instead of reaching
 * the native control. WndProc turns each left-button press into a direct OnMouseDown call and
 * drops double-clicks. Visible and Enabled only record values for the property grid. Sizing,
 * padding, menu and binding properties are hidden from the grid, and many of their setters ignore
 * what they are given. ToolName maps to the control's Name, and Modifier stores the access level
 * picked in the designer.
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
    //***********************************************************
    // Subclass of System.Windows.Forms.GroupBox
    //***********************************************************
    public class DesignerGroupBox : System.Windows.Forms.GroupBox
    {
        #region data

        /// <summary>
        /// Left-button press message code; WndProc handles it instead of the base class.
        /// </summary>
        const int WM_LMOUSEDOWN = 0x0201;
        /// <summary>
        /// Left double-click message code, which WndProc drops.
        /// </summary>
        const int WM_LBUTTONDBLCLK = 0x203;

        /// <summary>
        /// False unless the constructor finds child controls already present, or code sets
        /// CompositeControl.
        /// </summary>
        private bool				m_CompositeControl;
        private Modifiers			m_Modifier          = Modifiers.Private;
        /// <summary>
        /// Holds the designer's Visible and Enabled values; neither field is applied to the group
        /// box.
        /// </summary>
        private bool				m_Visible			= true;
        private bool				m_Enabled			= true;

        /// <summary>
        /// An unshown label that absorbs Cursor assignments, so the group box keeps the arrow
        /// cursor set when it is parented.
        /// </summary>
        private Label               m_DummyProperties   = new Label();

        #endregion data

        #region constructors

        public DesignerGroupBox()
        {
            // Child controls added after construction do not change the flag; only the
            // CompositeControl setter does.
            if(Controls.Count > 0)
            {
                m_CompositeControl = true;
            }
        }

        #endregion constructors

        #region properties

        #region dummy properties

        /// <summary>
        /// This hides Control.Cursor only for references typed as this class. Cursor values land on
        /// the unshown label, not on the group box.
        /// </summary>
        public System.Windows.Forms.Cursor  Cursor              { get{return m_DummyProperties.Cursor;} set{m_DummyProperties.Cursor = value;} }

        #endregion dummy properties

        #region visible properties

        /// <summary>
        /// The property grid edits this through ImageLoadDialog; the image is stored on the base
        /// control unchanged.
        /// </summary>
        [Category("Appearance")]
        [Description("The background image for your control")]
        [Editor(typeof(ImageLoadDialog),typeof(System.Drawing.Design.UITypeEditor))]
        new public System.Drawing.Image         BackgroundImage
        {
            get{ return base.BackgroundImage;}
            set 
            {
                base.BackgroundImage = value;
            }
        }

        /// <summary>
        /// The setter only records the value, so the group box stays visible on the surface
        /// whatever the grid shows.
        /// </summary>
        [Category("Appearance")]
        [Description("Determines whether the control is visible")]
        new public bool                         Visible
        {
            get{return m_Visible;}
            set{m_Visible = value;}
        }

        /// <summary>
        /// The stored flag is not applied, so the group box keeps working in the designer even when
        /// Enabled reads false.
        /// </summary>
        [Category("Appearance")]
        [Description("Determines whether the control is visible")]
        new public bool                         Enabled
        {
            get{return m_Enabled;}
            set{m_Enabled = value;}
        }

        #endregion visible properties

        #region non-browsable properties

        /// <summary>
        /// Hidden from the grid. It reads the base value and throws away assignments, like most of
        /// the hidden properties in this region.
        /// </summary>
        [Browsable(false)]
        new public bool                         UseWaitCursor       { get{return base.UseWaitCursor;}           set{} }
	
        /// <summary>
        /// Size and Location are the exceptions in this region: they are hidden from the grid but
        /// still forwarded, so code can resize and move the box.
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
        /// Hidden from the grid; an assigned mode is discarded and the base mode stays in effect.
        /// </summary>
        [Browsable(false)]
        new public System.Windows.Forms.AutoSizeMode AutoSizeMode 
        {
            get { return base.AutoSizeMode;}
            set{}
        }

        #endregion non-browsable properties

        #region internal properties
        /// <summary>
        /// Flag for a control built from other controls; settable from code only.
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
        /// Returns null and accepts no bindings when reached through this type.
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

        #endregion unused properties

        #region design time properties

        /// <summary>
        /// Maps straight to Name, so the tool name and the control name cannot differ.
        /// </summary>
        [Description("The name of your tool")]
        [Category("Design")]
        public string ToolName
        {
            get{return Name;}
            set{Name = value;}
        }

        /// <summary>
        /// Access modifier chosen in the designer, Private by default; nothing in this class
        /// applies it.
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
        /// Moving the box to a new parent resets its real cursor to an arrow, then the base handler
        /// raises ParentChanged.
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
                // Client coordinates come from LParam: the low word is x and the high word is y,
                // so 0x001E000A yields x = 10 and y = 30. Because base.WndProc is skipped, the
                // native group box does not handle the press; only OnMouseDown is raised,
                // reporting the left button with zero clicks and zero wheel delta.
                case WM_LMOUSEDOWN:     int n  = (int)m.LParam;
                                        int y  = (int)((n & 0xFFFF0000) >> 16); 
                                        int x  = (n & 0x0000FFFF);    
                                        OnMouseDown(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left,0, x, y, 0));break;
                
                // Double-clicks are dropped so that no native double-click handling runs.
                case WM_LBUTTONDBLCLK:break;
                    
                // All other messages reach the GroupBox unchanged.
                default : base.WndProc(ref m);
                          break;
            }
        }

        /// <summary>
        /// Gives "System.Windows.Forms.GroupBox", the base type's name, instead of this class's
        /// name.
        /// </summary>
        public override string ToString()
        {
            return GetType().BaseType.ToString();
        }

        #endregion boring stuff

        #endregion methods
    }
}
