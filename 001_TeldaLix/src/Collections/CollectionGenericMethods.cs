using System;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Drawing;
using TeldaLix.Collections;

namespace TeldaLix.Collections
{
	/// <summary>
	/// Summary description for CollectionGenericMethods.
	/// </summary>
	public class CollectionGenericMethods
	{
		/// <summary>
		/// Compares exact runtime types only, so a subclass of SampleControl's type does not match.
		/// Returns the first matching index, or -1 when Collection is null or nothing matches.
		/// </summary>
		public static int ContainsControlType(Control.ControlCollection Collection, Control SampleControl)
		{
			if(Collection != null)
			{
				for(int i=0; i<Collection.Count; i++)
				{
					Type CType = Collection[i].GetType();

					if(CType.Equals(SampleControl.GetType()))
					{
						return i;
					}
				}	
			}

			return(-1);
		}
		//
		//Because of scoping we need to make adjustments based on where the control is located in the
		//hierarchy structure as we recurse through the form
		//
		public static Control HitTestControls(Control.ControlCollection Collection, Point HitTestPoint, ref Point Adjustment)
		{
			Control TestControl=null;

			// The caller's point is reset here, so whatever it held before is discarded; on return
			// it holds the summed offsets of the parents walked through.
			Adjustment.X=0;
			Adjustment.Y=0;

			//We need to ignore the toolcontrol rectangle on forms if it exists
			for(int i=0; i<Collection.Count; i++)
			{
				Control Temp = Collection[i];

				if(Temp.GetType().Name == "ToolControl")
				{
					// Skips a ToolControl by stepping to the next child; if it was the last child
					// the search at this level ends.
					i++;
					if(i==Collection.Count)
					{
						break;
					}
					Temp = Collection[i];
				}
			
				Rectangle TestRect = new Rectangle(Temp.Left + Adjustment.X, 
					Temp.Top + Adjustment.Y, Temp.Width, Temp.Height);
				
				if(TestRect.Contains(HitTestPoint))
				{
					TestControl = Temp;

					Adjustment.X += TestControl.Left;
					Adjustment.Y += TestControl.Top;

					//Do some massaging when its a tab control
					if(Temp.ToString() == "System.Windows.Forms.TabControl")
					{
						FormControls.DesignerTabControl TestTab = (FormControls.DesignerTabControl)Temp;
						Collection = TestTab.WrappedTabControl.SelectedTab.Controls;
						// Child coordinates inside a tab page are relative to the page, so the
						// page offset and a fixed 5 pixels are added.
						Adjustment.Y += TestTab.WrappedTabControl.SelectedTab.Location.Y;
						Adjustment.X += 5;
					}		
					else
					{
						Collection = TestControl.Controls;
					}
					
					// Restarting at -1 lets the loop's increment begin the child collection at
					// index 0, so the search descends into the hit control until no child contains
					// the point.
					i=-1;
				}
			}

			return TestControl;
		}

		/// <summary>
		/// Case-sensitive substring match; only the first match is returned and, when Delete is
		/// true, removed. Returns -1 when no item contains Text.
		/// </summary>
		public static int ContainsPartString(StringCollection Collection, string Text, bool Delete)
		{
			for(int i=0; i<Collection.Count; i++)
			{
				if(Collection[i].IndexOf(Text) != -1)
				{
					if(Delete == true)
					{
						Collection.RemoveAt(i);
					}

					return(i);
				}
			}	

			return(-1);
		}
	}
}
