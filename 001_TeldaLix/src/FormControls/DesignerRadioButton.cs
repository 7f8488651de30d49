/*
 * Adapts a RadioButton so that clicking it on a design surface selects it without changing its
 * checked state. WndProc feeds each left-button press straight to OnMouseDown and then remembers
 * Checked. OnMouseUp puts that remembered value back, undoing any change made while the button was
 * down. Visible and Enabled are stored for the property grid only. Many layout, menu and binding
 * properties are hidden from the grid, several of them discarding assignments. ToolName and
 * Modifier hold the designer's name and access level.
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
    public class DesignerRadioButton : System.Windows.Forms.RadioButton
    {
        #region data

        /// <summary>
        /// Left-button press message; WndProc handles it and records Checked.
        /// </summary>
        const int WM_LMOUSEDOWN     = 0x0201;
        /// <summary>
        /// Left double-click message; WndProc drops it.
        /// </summary>
        const int WM_LBUTTONDBLCLK  = 0x203;

        private bool				m_CompositeControl;
        /// <summary>
        /// Checked state captured at the last left press, and written back on the next left
        /// release.
        /// </summary>
        private bool                m_CheckedValue;
        private Modifiers			m_Modifier          = Modifiers.Private;
        /// <summary>
        /// Grid-only values for Visible and Enabled; the radio button itself is neither hidden nor
        /// disabled by them.
        /// </summary>
        private bool				m_Visible			= true;
        private bool				m_Enabled			= true;

        /// <summary>
        /// An unshown label that takes Cursor assignments, so the button keeps the arrow cursor set
        /// in OnParentChanged.
        /// </summary>
        private Label               m_DummyProperties   = new Label();
        private System.Drawing.Point m_Location         = new System.Drawing.Point(0, 0);

        #endregion data

        #region constructors

        public DesignerRadioButton()
        {
            // The starting width is fixed at 124 pixels; Size and Location can still change it
            // later from code.
            Width = 124;
            if(Controls.Count > 0)
            {
                m_CompositeControl = true;
            }
        }

        #endregion constructors

        #region properties

        #region dummy properties

        /// <summary>
        /// Hides Control.Cursor only for DesignerRadioButton references and stores the value on the
        /// unshown label.
        /// </summary>
        public System.Windows.Forms.Cursor  Cursor              { get{return m_DummyProperties.Cursor;} set{m_DummyProperties.Cursor = value;} }

        #endregion dummy properties

        #region visible properties

        /// <summary>
        /// The property grid uses ImageLoadDialog for Image and BackgroundImage; both values pass
        /// straight to the base button.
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
        /// The setter records the value without hiding the button on the surface.
        /// </summary>
        [Category("Appearance")]
        [Description("Determines whether the control is visible")]
        new public bool                         Visible
        {
            get{return m_Visible;}
            set{m_Visible = value;}
        }

        /// <summary>
        /// The value is stored but not applied, so the button keeps receiving the clicks that the
        /// designer relies on.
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
        /// Hidden, read-only in effect: the getter reports the base value and the setter drops
        /// assignments. Most properties in this region follow that pattern.
        /// </summary>
        [Browsable(false)]
        new public bool                         UseWaitCursor       { get{return base.UseWaitCursor;}           set{} }
	
        [Browsable(false)]
        new public System.Windows.Forms.FlatButtonAppearance        FlatAppearance      { get{return base.FlatAppearance;}          set{} }

        /// <summary>
        /// Hidden but forwarded, so Size and Location still move and resize the button.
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
        /// Set from code to mark a control built from other controls.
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

        [Browsable(false)]
        new public System.Windows.Forms.ImageList       ImageList
        {
            get {return base.ImageList;}
            set {base.ImageList = value;}
        }

        #endregion unused properties

        #region design time properties

        /// <summary>
        /// Alias for Name, so renaming the tool renames the control.
        /// </summary>
        [Description("The name of your tool")]
        [Category("Design")]
        public string ToolName
        {
            get{return Name;}
            set{Name = value;}
        }

        /// <summary>
        /// Access level for the designer, Private by default; only stored here.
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
        /// Any change to Checked between press and release is reverted here. For example, a button
        /// unchecked at press time is set back to unchecked on release, even if the release checked
        /// it. base.OnMouseUp is not called, so MouseUp handlers are not raised.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Checked = m_CheckedValue;
            }
        }

        /// <summary>
        /// A new parent resets the real cursor to an arrow before the base raises ParentChanged.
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
                // Coordinates are unpacked from LParam: low word x, high word y, so 0x000C0008
                // gives x = 8 and y = 12. The press is not forwarded, so native press handling is
                // skipped.
                case WM_LMOUSEDOWN     : int n  = (int)m.LParam;
                                         int y  = (int)((n & 0xFFFF0000) >> 16); 
                                         int x  = (n & 0x0000FFFF);    
                                         OnMouseDown(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left,0, x, y, 0));
                                         // Checked is captured after OnMouseDown, so OnMouseUp
                                         // restores the state as it stood once mouse-down handlers
                                         // had run.
                                         m_CheckedValue = Checked;
                                         break;
                
                // Double-clicks are dropped before they reach the RadioButton.
                case WM_LBUTTONDBLCLK  : break;
                    
                // Every other message, including the button release, goes through the normal
                // RadioButton path.
                default : base.WndProc(ref m);
                          break;
            }
        }


        /// <summary>
        /// Gives "System.Windows.Forms.RadioButton", the base type's name.
        /// </summary>
        public override string ToString()
        {
            return GetType().BaseType.ToString();
        }

        #endregion boring stuff

        #endregion methods
    }
}
