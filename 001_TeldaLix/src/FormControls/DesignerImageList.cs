/*
 * Wraps a WinForms ImageList in a plain class so that a property grid can edit it alongside the
 * designer controls. ColorDepth, ImageSize and TransparentColor pass through to the inner list.
 * Images are edited through a GenericCollection seeded with a blank bitmap of the list's image
 * size. WrappedTool hands out the real ImageList, while ToolName, Modifier and AssemblyPath are
 * plain stored values.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using TeldaLix.Enumerations;
using TeldaLix.Collections;
using TeldaLix.Dialogs;

namespace TeldaLix.FormControls
{
    public class DesignerImageList
    {
        #region data

		/// <summary>
		/// The wrapped list; every pass-through property and WrappedTool read this one instance.
		/// </summary>
		System.Windows.Forms.ImageList  m_ImageList;

        /// <summary>
        /// Created in the constructor and exposed to the grid through ImagesBitmaps.
        /// </summary>
        GenericCollection               m_DesignerImageListCollection;
        string                          m_AssemblyPath      = "This Assembly";
        /// <summary>
        /// Default tool name; ToolName is hidden from the grid, so it changes only from code.
        /// </summary>
        string                          m_ToolName          = "FormImageList";
        Modifiers                       m_Modifier          = Modifiers.Private;
        
        #endregion data

        #region constructors
        
        public DesignerImageList()
        {
            m_ImageList  = new System.Windows.Forms.ImageList();
            // The seed bitmap takes the new list's ImageSize. For a freshly made ImageList that is
            // 16 by 16, so the collection starts from a blank 16 by 16 image.
            m_DesignerImageListCollection = new GenericCollection(new Bitmap(m_ImageList.ImageSize.Width,m_ImageList.ImageSize.Height));
        }

        #endregion constructors

        #region properties

        #region non-browsable properties

        [Browsable(false)]
        public string AssemblyPath { get{return m_AssemblyPath;} set{m_AssemblyPath = value;} }

	    #endregion non-browsable properties

	    #region visible properties

        [Category("Appearance")]
        [Description("The number of colors to use to render images")]
        public ColorDepth ColorDepth
        {
            get{return m_ImageList.ColorDepth;}
            set
            {
                // The current images are copied to a temporary list before the depth changes. They
                // are re-added after the clear, so the list keeps its contents under the new
                // ColorDepth rather than ending up empty.
                ImageList TempImageList = new ImageList();
                foreach(Image ExistingImage in m_ImageList.Images)
                {
                    TempImageList.Images.Add(ExistingImage);
                }
                m_ImageList.ColorDepth = value;
                m_ImageList.Images.Clear();
                foreach(Image SavedImage in TempImageList.Images)
                {
                    m_ImageList.Images.Add(SavedImage);
                }
            }
        }

        [Category("Behaviour")]
        [Description("The size of individual images within the image list")]
        public  Size     ImageSize
		{
			get{return m_ImageList.ImageSize;}
			// Passes straight to the inner list. Unlike ColorDepth, no images are saved and
			// restored around this change.
			set{m_ImageList.ImageSize = value;}
		}

        [Category("Behaviour")]
        [Description("The color which is treated as transparent")]
        public System.Drawing.Color TransparentColor
        {
            get{return m_ImageList.TransparentColor;}
            set{m_ImageList.TransparentColor = value;}
        }

        #endregion visible properties

        #region non-browsable properties

        /// <summary>
        /// Hidden from the grid. The getter returns the live collection, so callers add images
        /// through it; assignments are discarded.
        /// </summary>
        [Browsable(false)]
        public System.Windows.Forms.ImageList.ImageCollection    Images
        {
            get{return m_ImageList.Images;}
            set
            {
            }
        }

        #endregion non-browsable properties

        #region visible properties

        /// <summary>
        /// The grid opens a CollectionEditor on this collection. Since the setter ignores
        /// assignments, edits have to act on the returned instance.
        /// </summary>
        [Description("Images")]
        [Editor(typeof(CollectionEditor),typeof(System.Drawing.Design.UITypeEditor))]
        [Category("Misc")]
        public GenericCollection ImagesBitmaps
        {
            get{return m_DesignerImageListCollection;}
            set
            {
            }
        }

        #endregion visible properties

        #region design time properties

        [Description("The name of your tool")]
        [Category("Design")]
        [Browsable(false)]
        public string ToolName
        {
            get{return m_ToolName;}
            set{m_ToolName = value;}
        }

        [Description("Your required modifier")]
        [Category("Design")]
        public Modifiers Modifier
        {
            get{return m_Modifier;}
            set{m_Modifier = value;}
        }

        #endregion design time properties

        #region back door properties

        /// <summary>
        /// Gives code direct access to the wrapped ImageList; there is no setter, so the instance
        /// cannot be swapped.
        /// </summary>
        [Browsable(false)]
		public System.Windows.Forms.ImageList WrappedTool
		{
			get
			{
				return m_ImageList;
			}
		}
		
        #endregion back door properties

        #endregion properties

        #region methods

        /// <summary>
        /// Reports "System.Windows.Forms.ImageList", the wrapped type's name, rather than this
        /// class's name.
        /// </summary>
        public override string ToString()
        {
            return m_ImageList.GetType().ToString();
        }

        public void KillEvent()
        {}
        
        #endregion methods
    }
}
