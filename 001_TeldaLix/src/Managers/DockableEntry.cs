/*
 * Groups a DockableControl reference with a Point, a Rectangle and an Undocked flag, each exposed
 * through a get/set property with no validation.
 */
using System.Drawing;

namespace TeldaLix.Managers
{
    /// <summary>
    /// Assigning an entry copies it, so setting a property on a copy read from a collection leaves
    /// the stored entry unchanged, though Control still refers to the same control.
    /// </summary>
    internal struct DockableEntry
    {
        private TeldaLix.UserControls.DockableControl m_Ctrl;
        private Point m_ScreenLocation;
        private Rectangle m_ControlScreenArea;
        private bool m_Undocked;

        public bool Undocked
        {
            get { return m_Undocked; }
            set { m_Undocked = value; }
        }
        public TeldaLix.UserControls.DockableControl Control
        {
            get { return m_Ctrl; }
            set { m_Ctrl = value; }
        }
        public Point ScreenLocation
        {
            get { return m_ScreenLocation; }
            set { m_ScreenLocation = value; }
        }
        public Rectangle ControlScreenArea
        {
            get { return m_ControlScreenArea; }
            set { m_ControlScreenArea = value; }
        }
    }
}
