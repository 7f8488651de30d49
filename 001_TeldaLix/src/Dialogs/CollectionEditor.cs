using System;
using System.ComponentModel;
using System.Drawing;
using TeldaLix.Collections;

namespace TeldaLix.Dialogs
{
	/// <summary>
	/// The framework's collection editor for the designer's GenericCollection properties: a new
	/// entry is of the same type as the collection's sample object, and an image entry is read
	/// from a file.
	/// </summary>
	public class CollectionEditor : System.ComponentModel.Design.CollectionEditor
	{
		private object m_Sample;

		public CollectionEditor(Type type) : base(type)
		{
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			m_Sample = ((GenericCollection)value).ObjectToAdd;
			return base.EditValue(context, provider, value);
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
			return base.CreateInstance(m_Sample.GetType());
		}
	}
}
