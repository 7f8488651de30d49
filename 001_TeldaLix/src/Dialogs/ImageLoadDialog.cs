using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace TeldaLix.Dialogs
{
	/// <summary>
	/// Property grid editor for Image properties: picks an image file and returns its image. A
	/// cancelled pick keeps the old value.
	/// </summary>
	public class ImageLoadDialog : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			Image NewImage = LoadImage();

			return (NewImage != null) ? NewImage : value;
		}

		/// <summary>
		/// Asks for an image file; null when the user cancels.
		/// </summary>
		public static Image LoadImage()
		{
			OpenFileDialog ofdLoadImage = new OpenFileDialog();
			ofdLoadImage.Filter = "Image Files(*.bmp;*.jpg;*.gif;*.png;*.ico)|*.bmp;*.jpg;*.gif;*.png;*.ico";

			if (ofdLoadImage.ShowDialog() == DialogResult.OK)
			{
				return Image.FromFile(ofdLoadImage.FileName);
			}
			return null;
		}
	}
}
