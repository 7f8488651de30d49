/*
 * Provides a panel that the user can drag around its parent and resize through eight small handle
 * buttons on its corners and edge midpoints. A press on a handle records the grab point and which
 * handle was hit. Each move then recomputes the bounds from the offset since that point, snapped
 * to multiples of STEP. Release clears the selection and, when auto scrolling is on, refits the
 * parent's scroll range. Dragging the panel body follows the same record-then-offset pattern
 * through the overridden mouse events, and a static flag lets every instance see whether a handle
 * drag is under way.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TeldaLix.FormControls
{
    public class SizingPanel : BasePanel
    {
        /// <summary>
        /// Grab point recorded on mouse down, in the coordinates of whichever control was pressed
        /// (the panel body or a handle). That control moves along with the drag, so later mouse
        /// positions stay relative to the same grab point and these values are not updated while
        /// moving.
        /// </summary>
        private int m_OldMouseXPos;
        private int m_OldMouseYPos;
        /// <summary>
        /// Set by any mouse down on the panel body and cleared on mouse up; the body only moves
        /// when m_CanMove is also true.
        /// </summary>
        protected bool m_MovingPanel;
        /// <summary>
        /// When true, releasing a handle refits the parent's scroll area, which requires the parent
        /// to be a ScrollableControl.
        /// </summary>
        protected bool m_AutoScroll;
        protected bool m_CanMove;
        /// <summary>
        /// Side length in pixels of each square handle; a handle drag only applies a width or
        /// height greater than twice this value.
        /// </summary>
        protected int SIZINGTHICKNESS = 5;
        /// <summary>
        /// Snap size: a mouse offset is truncated toward zero to a multiple of this, so an offset
        /// of 13 moves 8 pixels, -13 moves -8, and 7 moves nothing.
        /// </summary>
        protected int STEP = 8;
        /// <summary>
        /// Static, so it is shared by every SizingPanel: true from a handle press until a handle is
        /// released.
        /// </summary>
        protected static bool m_UserSizingInProgress = false;
        /// <summary>
        /// Eight handles, one per corner and edge midpoint, each showing the resize cursor for its
        /// direction.
        /// </summary>
        private Button m_CTopLeftButton = new Button();
        private Button m_CTopMiddleButton = new Button();
        private Button m_CTopRightButton = new Button();
        private Button m_CMiddleRightButton = new Button();
        private Button m_CBottomRightButton = new Button();
        private Button m_CBottomMiddleButton = new Button();
        private Button m_CBottomLeftButton = new Button();
        private Button m_CMiddleLeftButton = new Button();
        private Color m_SizeButtonColor = Color.Black;
        /// <summary>
        /// Which handle is being dragged; with None, mouse moves over a handle leave the bounds
        /// unchanged.
        /// </summary>
        private TeldaLix.Enumerations.SizeButton m_SizeButtonSelected = TeldaLix.Enumerations.SizeButton.None;

        /// <summary>
        /// AddControls places the handles from the size at construction time; OnResize keeps them
        /// on the edges afterwards.
        /// </summary>
        public SizingPanel()
        {
            this.BackColor = SystemColors.Control;
            AddControls();
        }

        public Color SizeButtonColor
        {
            set { m_SizeButtonColor = value; }
        }

        public bool AutoScrolling
        {
            set { m_AutoScroll = value; }
        }

        public bool CanMove
        {
            set 
            { 
                // Turning this on switches the cursor to the four-way move arrow; turning it off
                // leaves the cursor as it is.
                m_CanMove = value;
                
                if (m_CanMove)
                {
                    this.Cursor = Cursors.SizeAll;
                }
            }
        }

        /// <summary>
        /// Repositions the handles after every size change, including those made by handle drags,
        /// so they stay on the corners and edge midpoints.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            
            RelocateSizeButtons();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            
            System.Drawing.Graphics g = e.Graphics;
            
            // Fills the whole client area after the base paint, so the panel shows dark gray over
            // the Control back color set in the constructor.
            g.FillRectangle(Brushes.DarkGray, new System.Drawing.Rectangle(0, 0, this.Width, this.Height));
        }

        /// <summary>
        /// Records the grab point for body drags; the handles have their own MouseDown handler, so
        /// presses on them go there instead.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            
            m_OldMouseXPos = e.X;
            m_OldMouseYPos = e.Y;

            // Start moving
            m_MovingPanel = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            
            if (m_MovingPanel && m_CanMove)
            {
                // Subtracting (old - new) moves the panel by the cursor's offset from the grab
                // point, snapped to STEP. Example: grabbed at Y = 20, cursor now at Y = 5, (20 -
                // 5) / 8 * 8 = 8, so Top drops by 8; at Y = 14 the offset 6 truncates to 0 and the
                // panel stays.
                this.Top = this.Top - (((m_OldMouseYPos - e.Y) / STEP) * STEP);
                this.Left = this.Left - (((m_OldMouseXPos - e.X) / STEP) * STEP);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // Ends a body drag; a press and release without movement changes nothing.
            m_MovingPanel = false;
        }

        /// <summary>
        /// Every handle is built the same way: square size, a position derived from the current
        /// panel size, a flat style in the handle color, a direction cursor, and the three shared
        /// mouse handlers, which tell the handles apart by sender.
        /// </summary>
        private void AddControls()
        {
            m_CTopLeftButton.Size = new Size(SIZINGTHICKNESS, SIZINGTHICKNESS);
            m_CTopLeftButton.Location = new Point(0, 0);
            m_CTopLeftButton.BackColor = m_SizeButtonColor;
            m_CTopLeftButton.ForeColor = m_SizeButtonColor;
            m_CTopLeftButton.Cursor = Cursors.SizeNWSE;
            m_CTopLeftButton.FlatStyle = FlatStyle.Flat;
            m_CTopLeftButton.MouseDown += new MouseEventHandler(CaptureMousePosition);
            m_CTopLeftButton.MouseMove += new MouseEventHandler(MouseMovement);
            m_CTopLeftButton.MouseUp += new MouseEventHandler(MouseButtonUp);
            
            m_CTopMiddleButton.Size = new Size(SIZINGTHICKNESS, SIZINGTHICKNESS);
            // Centered horizontally: with the panel 100 wide, 100 / 2 - 5 / 2 = 50 - 2 = 48, so
            // the handle covers columns 48 to 52.
            m_CTopMiddleButton.Location = new Point(this.Width / 2 - m_CTopLeftButton.Width / 2, 0);
            m_CTopMiddleButton.BackColor = m_SizeButtonColor;
            m_CTopMiddleButton.ForeColor = m_SizeButtonColor;
            m_CTopMiddleButton.Cursor = Cursors.SizeNS;
            m_CTopMiddleButton.FlatStyle = FlatStyle.Flat;
            m_CTopMiddleButton.MouseDown += new MouseEventHandler(CaptureMousePosition);
            m_CTopMiddleButton.MouseMove += new MouseEventHandler(MouseMovement);
            m_CTopMiddleButton.MouseUp += new MouseEventHandler(MouseButtonUp);
            
            m_CTopRightButton.Size = new Size(SIZINGTHICKNESS, SIZINGTHICKNESS);
            // Flush with the right edge: at width 100 the handle starts at 95 and ends at 99, the
            // last column of the panel.
            m_CTopRightButton.Location = new Point(this.Width - m_CTopRightButton.Width, 0);
            m_CTopRightButton.BackColor = m_SizeButtonColor;
            m_CTopRightButton.ForeColor = m_SizeButtonColor;
            m_CTopRightButton.Cursor = Cursors.SizeNESW;
            m_CTopRightButton.FlatStyle = FlatStyle.Flat;
            m_CTopRightButton.MouseDown += new MouseEventHandler(CaptureMousePosition);
            m_CTopRightButton.MouseMove += new MouseEventHandler(MouseMovement);
            m_CTopRightButton.MouseUp += new MouseEventHandler(MouseButtonUp);
            
            m_CMiddleRightButton.Size = new Size(SIZINGTHICKNESS, SIZINGTHICKNESS);
            m_CMiddleRightButton.Location = new Point(this.Width - m_CMiddleRightButton.Width, 
                this.Height / 2 - m_CMiddleRightButton.Height / 2);
            m_CMiddleRightButton.BackColor = m_SizeButtonColor;
            m_CMiddleRightButton.ForeColor = m_SizeButtonColor;
            m_CMiddleRightButton.Cursor = Cursors.SizeWE;
            m_CMiddleRightButton.FlatStyle = FlatStyle.Flat;
            m_CMiddleRightButton.MouseDown += new MouseEventHandler(CaptureMousePosition);
            m_CMiddleRightButton.MouseMove += new MouseEventHandler(MouseMovement);
            m_CMiddleRightButton.MouseUp += new MouseEventHandler(MouseButtonUp);
            
            m_CBottomRightButton.Size = new Size(SIZINGTHICKNESS, SIZINGTHICKNESS);
            m_CBottomRightButton.Location = new Point(this.Width - m_CBottomRightButton.Width, 
                this.Height - m_CBottomRightButton.Height);
            m_CBottomRightButton.BackColor = m_SizeButtonColor;
            m_CBottomRightButton.ForeColor = m_SizeButtonColor;
            m_CBottomRightButton.Cursor = Cursors.SizeNWSE;
            m_CBottomRightButton.FlatStyle = FlatStyle.Flat;
            m_CBottomRightButton.MouseDown += new MouseEventHandler(CaptureMousePosition);
            m_CBottomRightButton.MouseMove += new MouseEventHandler(MouseMovement);
            m_CBottomRightButton.MouseUp += new MouseEventHandler(MouseButtonUp);
            
            m_CBottomMiddleButton.Size = new Size(SIZINGTHICKNESS, SIZINGTHICKNESS);
            m_CBottomMiddleButton.Location = new Point(this.Width / 2 - m_CBottomMiddleButton.Width / 2, 
                this.Height - m_CBottomMiddleButton.Height);
            m_CBottomMiddleButton.BackColor = m_SizeButtonColor;
            m_CBottomMiddleButton.ForeColor = m_SizeButtonColor;
            m_CBottomMiddleButton.Cursor = Cursors.SizeNS;
            m_CBottomMiddleButton.FlatStyle = FlatStyle.Flat;
            m_CBottomMiddleButton.MouseDown += new MouseEventHandler(CaptureMousePosition);
            m_CBottomMiddleButton.MouseMove += new MouseEventHandler(MouseMovement);
            m_CBottomMiddleButton.MouseUp += new MouseEventHandler(MouseButtonUp);
            
            m_CBottomLeftButton.Size = new Size(SIZINGTHICKNESS, SIZINGTHICKNESS);
            m_CBottomLeftButton.Location = new Point(0, this.Height - m_CBottomLeftButton.Height);
            m_CBottomLeftButton.BackColor = m_SizeButtonColor;
            m_CBottomLeftButton.ForeColor = m_SizeButtonColor;
            m_CBottomLeftButton.Cursor = Cursors.SizeNESW;
            m_CBottomLeftButton.FlatStyle = FlatStyle.Flat;
            m_CBottomLeftButton.MouseDown += new MouseEventHandler(CaptureMousePosition);
            m_CBottomLeftButton.MouseMove += new MouseEventHandler(MouseMovement);
            m_CBottomLeftButton.MouseUp += new MouseEventHandler(MouseButtonUp);
            
            m_CMiddleLeftButton.Size = new Size(SIZINGTHICKNESS, SIZINGTHICKNESS);
            m_CMiddleLeftButton.Location = new Point(0, this.Height / 2 - m_CMiddleLeftButton.Height / 2);
            m_CMiddleLeftButton.BackColor = m_SizeButtonColor;
            m_CMiddleLeftButton.ForeColor = m_SizeButtonColor;
            m_CMiddleLeftButton.Cursor = Cursors.SizeWE;
            m_CMiddleLeftButton.FlatStyle = FlatStyle.Flat;
            m_CMiddleLeftButton.MouseDown += new MouseEventHandler(CaptureMousePosition);
            m_CMiddleLeftButton.MouseMove += new MouseEventHandler(MouseMovement);
            m_CMiddleLeftButton.MouseUp += new MouseEventHandler(MouseButtonUp);

            // The handles are added as child controls so they receive their own mouse events and
            // draw over the panel's dark fill.
            this.Controls.AddRange(new Control[] 
                {
                    m_CTopLeftButton,
                    m_CTopMiddleButton,
                    m_CTopRightButton,
                    m_CMiddleRightButton,
                    m_CBottomLeftButton,
                    m_CBottomRightButton,
                    m_CBottomMiddleButton,
                    m_CMiddleLeftButton
                }
            );
        }

        /// <summary>
        /// Starts a handle drag. It stores the grab point in the handle's coordinates and raises
        /// the static sizing flag. If a FormDesignerForm is found among the panel's controls, it
        /// tells that form sizing has begun. Finally it maps the sender to the matching handle.
        /// </summary>
        private void CaptureMousePosition(object sender, MouseEventArgs e)
        {
            m_OldMouseXPos = e.X;
            m_OldMouseYPos = e.Y;
            m_UserSizingInProgress = true;

            // A result of -1 means no matching control; any other result is used as an index into
            // Controls.
            int index = TeldaLix.Collections.CollectionGenericMethods.ContainsControlType(this.Controls, new TeldaLix.Forms.FormDesignerForm());

            if (index != -1)
            {
                TeldaLix.Forms.FormDesignerForm formDesignerForm =
                    (TeldaLix.Forms.FormDesignerForm)this.Controls[index];
                formDesignerForm.Sizing = true;
                // Repaints the whole designer form after its Sizing flag is raised.
                formDesignerForm.Invalidate(new Rectangle(0, 0, formDesignerForm.Width, formDesignerForm.Height));
            }

            if (sender == m_CTopLeftButton)
            {
                m_SizeButtonSelected = TeldaLix.Enumerations.SizeButton.TopLeft;
            }
            else if (sender == m_CTopMiddleButton)
            {
                m_SizeButtonSelected = TeldaLix.Enumerations.SizeButton.TopMiddle;
            }
            else if (sender == m_CTopRightButton)
            {
                m_SizeButtonSelected = TeldaLix.Enumerations.SizeButton.TopRight;
            }
            else if (sender == m_CMiddleRightButton)
            {
                m_SizeButtonSelected = TeldaLix.Enumerations.SizeButton.MiddleRight;
            }
            else if (sender == m_CBottomRightButton)
            {
                m_SizeButtonSelected = TeldaLix.Enumerations.SizeButton.BottomRight;
            }
            else if (sender == m_CBottomMiddleButton)
            {
                m_SizeButtonSelected = TeldaLix.Enumerations.SizeButton.BottomMiddle;
            }
            else if (sender == m_CBottomLeftButton)
            {
                m_SizeButtonSelected = TeldaLix.Enumerations.SizeButton.BottomLeft;
            }
            else if (sender == m_CMiddleLeftButton)
            {
                m_SizeButtonSelected = TeldaLix.Enumerations.SizeButton.MiddleLeft;
            }
            else
            {
                // A sender that is none of the eight handles selects nothing and lowers the sizing
                // flag again.
                m_SizeButtonSelected = TeldaLix.Enumerations.SizeButton.None;
                m_UserSizingInProgress = false;
            }
        }

        /// <summary>
        /// Runs on every mouse move over a handle, pressed or not. With no handle selected the
        /// switch leaves all four values untouched, and the assignments below reapply the current
        /// bounds.
        /// </summary>
        private void MouseMovement(object sender, MouseEventArgs e)
        {
            int myLeft = this.Left;
            int myTop = this.Top;
            int myWidth = this.Width;
            int myHeight = this.Height;
            
            // A top or left edge moves the origin and shrinks the size by the same snapped offset,
            // so the opposite edge stays put. A right or bottom edge only changes the size.
            // Example for TopLeft: grabbed at X = 2, cursor now at X = -15, (-15 - 2) / 8 * 8 =
            // -16, so Left decreases by 16 and Width grows by 16.
            switch (m_SizeButtonSelected)
            {
                case TeldaLix.Enumerations.SizeButton.TopLeft :
                    myLeft = this.Left + (((e.X - m_OldMouseXPos) / STEP) * STEP);
                    myTop = this.Top + (((e.Y - m_OldMouseYPos) / STEP) * STEP);
                    myWidth = this.Width - (((e.X - m_OldMouseXPos) / STEP) * STEP);
                    myHeight = this.Height - (((e.Y - m_OldMouseYPos) / STEP) * STEP);
                    break;

                case TeldaLix.Enumerations.SizeButton.TopMiddle :
                    myTop = this.Top + (((e.Y - m_OldMouseYPos) / STEP) * STEP);
                    myHeight = this.Height - (((e.Y - m_OldMouseYPos) / STEP) * STEP);
                    break;
                
                case TeldaLix.Enumerations.SizeButton.TopRight :
                    myTop = this.Top + (((e.Y - m_OldMouseYPos) / STEP) * STEP);
                    myWidth = this.Width + (((e.X - m_OldMouseXPos) / STEP) * STEP);
                    myHeight = this.Height - (((e.Y - m_OldMouseYPos) / STEP) * STEP);
                    break;
                
                case TeldaLix.Enumerations.SizeButton.MiddleRight :
                    myWidth = this.Width + (((e.X - m_OldMouseXPos) / STEP) * STEP);
                    break;
                
                case TeldaLix.Enumerations.SizeButton.BottomRight :
                    myWidth = this.Width + (((e.X - m_OldMouseXPos) / STEP) * STEP);
                    myHeight = this.Height + (((e.Y - m_OldMouseYPos) / STEP) * STEP);
                    break;
                
                case TeldaLix.Enumerations.SizeButton.BottomMiddle :
                    myHeight = this.Height + (((e.Y - m_OldMouseYPos) / STEP) * STEP);
                    break;
                
                case TeldaLix.Enumerations.SizeButton.BottomLeft :
                    myLeft = this.Left + (((e.X - m_OldMouseXPos) / STEP) * STEP);
                    myWidth = this.Width - (((e.X - m_OldMouseXPos) / STEP) * STEP);
                    myHeight = this.Height + (((e.Y - m_OldMouseYPos) / STEP) * STEP);
                    break;
                
                case TeldaLix.Enumerations.SizeButton.MiddleLeft :
                    myLeft = this.Left + (((e.X - m_OldMouseXPos) / STEP) * STEP);
                    myWidth = this.Width - (((e.X - m_OldMouseXPos) / STEP) * STEP);
                    break;
            }

            // Top and Left are assigned first; width and height follow, each under its own size
            // check.
            this.Top = myTop;
            this.Left = myLeft;
            
            // With SIZINGTHICKNESS 5, a computed width or height of 10 or less is ignored and the
            // panel keeps its previous value for that dimension.
            if (myWidth > SIZINGTHICKNESS * 2)
            {
                this.Width = myWidth;
            }
            
            if (myHeight > SIZINGTHICKNESS * 2)
            {
                this.Height = myHeight;
            }
        }

        /// <summary>
        /// Ends a handle drag. It clears the selected handle and the shared sizing flag, then
        /// refits the parent's scroll area if auto scrolling is on. Last, it tells the designer
        /// form that sizing is over.
        /// </summary>
        private void MouseButtonUp(object sender, MouseEventArgs e)
        {
            if (m_SizeButtonSelected != TeldaLix.Enumerations.SizeButton.None)
            {
                m_SizeButtonSelected = TeldaLix.Enumerations.SizeButton.None;
            }

            m_UserSizingInProgress = false;

            if (m_AutoScroll)
            {
                // The cast requires Parent to be a ScrollableControl. Setting AutoScrollMinSize to
                // the panel's size lets the parent scroll far enough to show all of it.
                // AutoScrollPosition is zero or negative when scrolled, so assigning it to Top and
                // Left places the panel at the start of the scrolled content.
                ScrollableControl sC = (ScrollableControl)this.Parent;
                sC.AutoScrollMinSize = new Size(this.Width, this.Height);
                this.Top = sC.AutoScrollPosition.Y;
                this.Left = sC.AutoScrollPosition.X;
            }

            int index = TeldaLix.Collections.CollectionGenericMethods.ContainsControlType(this.Controls, new TeldaLix.Forms.FormDesignerForm());

            if (index != -1)
            {
                TeldaLix.Forms.FormDesignerForm formDesignerForm =
                    (TeldaLix.Forms.FormDesignerForm)this.Controls[index];
                formDesignerForm.Sizing = false;
                // Invalidate with no rectangle repaints the whole form, the same area as the
                // explicit full rectangle used when sizing starts.
                formDesignerForm.Invalidate();
            }
        }

        /// <summary>
        /// Uses the same formulas as AddControls, recomputed from the current size; the handles
        /// keep their size, so only their locations change.
        /// </summary>
        private void RelocateSizeButtons()
        {
            m_CTopLeftButton.Location = new Point(0, 0);
            m_CTopMiddleButton.Location = new Point(this.Width / 2 - m_CTopLeftButton.Width / 2, 0);
            m_CTopRightButton.Location = new Point(this.Width - m_CTopRightButton.Width, 0);
            m_CMiddleRightButton.Location = new Point(this.Width - m_CMiddleRightButton.Width,
                this.Height / 2 - m_CMiddleRightButton.Height / 2);
            m_CBottomRightButton.Location = new Point(this.Width - m_CBottomRightButton.Width,
                this.Height - m_CBottomRightButton.Height);
            m_CBottomMiddleButton.Location = new Point(this.Width / 2 - m_CBottomMiddleButton.Width / 2,
                this.Height - m_CBottomMiddleButton.Height);
            m_CBottomLeftButton.Location = new Point(0, this.Height - m_CBottomLeftButton.Height);
            m_CMiddleLeftButton.Location = new Point(0, this.Height / 2 - m_CMiddleLeftButton.Height / 2);
        }

        /// <summary>
        /// Shows or hides each handle according to its matching argument, listed clockwise from the
        /// top left corner. A hidden handle receives no mouse events, so its edge or corner can't
        /// be dragged while the visible handles keep working.
        /// </summary>
        public void EnableDisableButtons(bool TopLeft, bool TopMiddle, bool TopRight, bool MiddleRight,
            bool BottomRight, bool BottomMiddle, bool BottomLeft, bool MiddleLeft)
        {
            if (TopLeft)
            {
                m_CTopLeftButton.Visible = true;
            }
            else
            {
                m_CTopLeftButton.Visible = false;
            }
            if (TopMiddle)
            {
                m_CTopMiddleButton.Visible = true;
            }
            else
            {
                m_CTopMiddleButton.Visible = false;
            }
            if (TopRight)
            {
                m_CTopRightButton.Visible = true;
            }
            else
            {
                m_CTopRightButton.Visible = false;
            }
            if (MiddleRight)
            {
                m_CMiddleRightButton.Visible = true;
            }
            else
            {
                m_CMiddleRightButton.Visible = false;
            }
            if (BottomRight)
            {
                m_CBottomRightButton.Visible = true;
            }
            else
            {
                m_CBottomRightButton.Visible = false;
            }
            if (BottomMiddle)
            {
                m_CBottomMiddleButton.Visible = true;
            }
            else
            {
                m_CBottomMiddleButton.Visible = false;
            }
            if (BottomLeft)
            {
                m_CBottomLeftButton.Visible = true;
            }
            else
            {
                m_CBottomLeftButton.Visible = false;
            }
            if (MiddleLeft)
            {
                m_CMiddleLeftButton.Visible = true;
            }
            else
            {
                m_CMiddleLeftButton.Visible = false;
            }
        }
    }
}
