using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TeldaLix.Collections;
using TeldaLix.FormControls;

namespace TeldaLix.Dialogs
{
	/// <summary>
	/// The framework's collection editor for the designer's GenericCollection properties: a new
	/// entry is of the same type as the collection's sample object; an image entry is read from a
	/// file, any other entry is given a name for the code. The bitmaps edited for the form's image
	/// list are kept in its wrapped ImageList.
	/// </summary>
	public class CollectionEditor : System.ComponentModel.Design.CollectionEditor
	{
		private object m_Sample;
		// the entry names the edited collection holds or this edit has handed out
		private System.Collections.Specialized.StringCollection m_Names = new System.Collections.Specialized.StringCollection();

		public CollectionEditor(Type type) : base(type)
		{
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			GenericCollection Collection = (GenericCollection)value;
			DesignerImageList ImageList = (context != null) ? context.Instance as DesignerImageList : null;

			m_Sample = Collection.ObjectToAdd;
			m_Names.Clear();
			foreach (object Entry in Collection)
			{
				m_Names.Add(Convert.ToString(EntryName(Entry)));
			}
			if (ImageList != null)
			{
				Collection.Clear();
				foreach (Image ListImage in ImageList.Images)
				{
					Collection.Add(ListImage);
				}
			}
			object Result = base.EditValue(context, provider, value);
			if (ImageList != null)
			{
				ImageList.Images.Clear();
				foreach (Image ListImage in Collection)
				{
					ImageList.Images.Add(ListImage);
				}
			}
			return Result;
		}

		/// <summary>
		/// The entries as the collection enumerates them (Mono's editor copies them with CopyTo,
		/// which GenericCollection leaves empty).
		/// </summary>
		protected override object[] GetItems(object editValue)
		{
			System.Collections.ArrayList Items = new System.Collections.ArrayList();

			foreach (object Item in (GenericCollection)editValue)
			{
				Items.Add(Item);
			}
			return Items.ToArray();
		}

		protected override Type CreateCollectionItemType()
		{
			return (m_Sample != null) ? m_Sample.GetType() : base.CreateCollectionItemType();
		}

		protected override object CreateInstance(Type itemType)
		{
			if (m_Sample is Image)
			{
				Image NewImage = ImageLoadDialog.LoadImage();

				return (NewImage != null) ? NewImage : new Bitmap(((Image)m_Sample).Width, ((Image)m_Sample).Height);
			}
			object NewEntry = base.CreateInstance(m_Sample.GetType());
			Control Tool = Context.Instance as Control;
			if (EntryName(NewEntry) != null && Tool != null)
			{
				// Named after its tool and kind with the first free number, as the code is
				// written with the entry's name: Tool3ListView + ColumnHeader + 1.
				int Number = 1;
				while (m_Names.Contains(Tool.Name + NewEntry.GetType().BaseType.Name + Number))
				{
					Number++;
				}
				m_Names.Add(Tool.Name + NewEntry.GetType().BaseType.Name + Number);
				TypeDescriptor.GetProperties(NewEntry).Find("ToolName", false).SetValue(NewEntry, Tool.Name + NewEntry.GetType().BaseType.Name + Number);
			}
			return NewEntry;
		}

		/// <summary>
		/// The entry's ToolName; null for an entry without one (an image).
		/// </summary>
		private static object EntryName(object Entry)
		{
			PropertyDescriptor ToolName = TypeDescriptor.GetProperties(Entry).Find("ToolName", false);

			return (ToolName != null) ? ToolName.GetValue(Entry) : null;
		}
	}
}
