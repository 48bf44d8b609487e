/*
 * Holds a language's id, description and an image decoded once from raw bytes into a frozen WPF
 * BitmapImage; null or empty bytes give a null Image.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace Next.Shell.Common.Translations
{
	public class Language
	{
		public Language(short id, string description, byte[] imageBytes)
		{
			this.LanguageId = id;
			this.Description = description;
			this.Image = this.LoadImage(imageBytes);
		}

		public string Description { get; }

		public short LanguageId { get; }

		public BitmapImage Image { get; }

		private BitmapImage LoadImage(byte[] imageData)
		{
			if (imageData == null || imageData.Length == 0)
			{
				return null;
			}
			var image = new BitmapImage();
			using (var mem = new MemoryStream(imageData))
			{
				mem.Position = 0;

				image.BeginInit();
				image.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
				// OnLoad reads the whole stream during EndInit, so the image stays usable after
				// the MemoryStream is disposed.
				image.CacheOption = BitmapCacheOption.OnLoad;
				image.UriSource = null;
				image.StreamSource = mem;
				mem.Flush();
				image.EndInit();
			}
			
			// Freezing makes the bitmap read-only so it can be used from other threads.
			image.Freeze();
			return image;
		}
	}
}
