/*
 * Turns a WPF BitmapSource into display objects: a frozen BitmapImage decoded again from PNG
 * bytes, an Image control, or a ContentControl that holds that Image inside a Border. Each layer
 * calls the one below it: the ContentControl methods call GetAsWindowsMediaImage, which calls
 * GetAsBitmapImage, and CreateContentControl does the wrapping. A null source yields null at every
 * level.
 */
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Xaml.Behaviors;
 
namespace MILATIA.WPF.Extensions
{
    public static class BitmapSourceExtensions
    {
        public static BitmapImage GetAsBitmapImage(this BitmapSource source)
        {
            if (null == source)
            {
                return null;
            }

            // The frame is encoded to PNG in memory and then decoded into a BitmapImage. The
            // OnLoad cache option reads all pixels during EndInit, so the stream can be disposed
            // when this block ends.
            using (var memoryStream = new MemoryStream())
            {
                var encoder = new PngBitmapEncoder();

                encoder.Frames.Add(BitmapFrame.Create(source));
                encoder.Save(memoryStream);

                var bitmapImage = new BitmapImage();

                bitmapImage.BeginInit();
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = memoryStream;
                bitmapImage.EndInit();
                // Freezing makes the image read-only, which lets it be used from threads other
                // than the one that created it.
                bitmapImage.Freeze();

                return bitmapImage;
            }
        }

        public static Image GetAsWindowsMediaImage(this BitmapSource source, bool useOriginalSize)
        {
            // An 800x600-pixel source gives an 800x600 Image with no stretching.
            if (useOriginalSize)
            {
                var image = source?.GetAsBitmapImage();

                if (image != null)
                {
                    return new Image
                    {
                        Source = image,
                        Width = source.PixelWidth,
                        Height = source.PixelHeight,
                        Stretch = Stretch.None,
                        StretchDirection = StretchDirection.Both
                    };
                }
            }

            // Reached when useOriginalSize is false, or when the source is null, in which case
            // this returns null.
            return source?.GetAsWindowsMediaImage(Stretch.Fill);
        }

        public static Image GetAsWindowsMediaImage(this BitmapSource source, Stretch stretch = Stretch.Fill)
        {
            var image = source?.GetAsBitmapImage();

            // The 50-unit minimums stop the Fill-stretched image from shrinking below 50x50 in
            // layout.
            return image != null ? new Image
            {
                MinHeight = 50,
                MinWidth = 50,
                Source = image,
                Stretch = stretch,
                StretchDirection = StretchDirection.Both,
            } : default;
        }

        public static ContentControl GetAsContentControlImage(
            this BitmapSource source, Stretch stretch = Stretch.Fill, Behavior behavior = default)
        {
            var windowsMediaImage = source?.GetAsWindowsMediaImage(stretch);

            return CreateContentControl(windowsMediaImage, behavior);
        }

        public static ContentControl GetAsContentControlImage(this BitmapSource source,
            double maxWidth, double maxHeight, Stretch stretch = Stretch.Fill, Behavior behavior = default)
        {
            var windowsMediaImage = source?.GetAsWindowsMediaImage(stretch);

            if (windowsMediaImage != null)
            {
                // These limits are set after creation, so they cap the stretched size without
                // changing the 50-unit minimums.
                windowsMediaImage.MaxWidth = maxWidth;
                windowsMediaImage.MaxHeight = maxHeight;
            }

            return CreateContentControl(windowsMediaImage, behavior);
        }

        /// <summary>
        /// Returns null for a null image, and in that case the behavior is never attached.
        /// </summary>
        private static ContentControl CreateContentControl(Image image, Behavior behavior = default)
        {
            ContentControl contentControl = null;

            if (image != null)
            {
                // The brush has no visible effect while the thickness stays 0.
                var imageBorder = new Border
                {
                    Child = image,
                    BorderBrush = Brushes.LightBlue,
                    BorderThickness = new System.Windows.Thickness(0)
                };

                contentControl = new ContentControl
                {
                    Content = imageBorder
                };

                if (behavior != null)
                {
                    // The behavior is attached to the ContentControl, not to the inner Image.
                    Interaction.GetBehaviors(contentControl)?.Add(behavior);
                }
            }

            return contentControl;
        }
    }
}
