/*
 * Converts images between WPF BitmapImage, System.Drawing.Image and raw encoded bytes, and resizes
 * them. The WPF loaders decode fully during EndInit (OnLoad cache) and then freeze the image, so
 * their source streams can be closed at once. Encoding without a given format or encoder defaults
 * to PNG. Null or empty input returns null, an empty array or the input itself, depending on the
 * method.
 */
namespace MILATIA.WPF.Helpers
{
    using System;
    using System.IO;
    using System.Net;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public static class ImageHelper
    {
        /// <summary>
        /// Returns null for a null or empty array; otherwise decodes the bytes into a frozen
        /// BitmapImage.
        /// </summary>
        public static BitmapImage ToBitmapImage(this byte[] array)
        {
            if (array == null || array.Length == 0)
            {
                return null;
            }

            using (var ms = new MemoryStream(array))
            {
                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad reads the whole stream during EndInit, which is why the MemoryStream can
                // be disposed when the using block ends; Freeze then makes the image read-only and
                // usable from other threads.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = ms;
                image.EndInit();
                image.Freeze();

                return image;
            }
        }

        /// <summary>
        /// A null image gives null; a missing format falls back to PNG before the image is
        /// re-encoded and decoded as a BitmapImage.
        /// </summary>
        public static BitmapImage ToBitmapImage(this System.Drawing.Image image, System.Drawing.Imaging.ImageFormat imageFormat = default(System.Drawing.Imaging.ImageFormat))
        {
            BitmapImage result = null;

            if (image != null)
            {
                if (imageFormat == default(System.Drawing.Imaging.ImageFormat))
                {
                    imageFormat = System.Drawing.Imaging.ImageFormat.Png;
                }

                using (MemoryStream stream = new MemoryStream())
                {
                    image.Save(stream, imageFormat);
                    // Save leaves the position at the end of the data, so it is rewound or the
                    // decoder would find nothing to read.
                    stream.Position = 0;

                    result = new BitmapImage();
                    result.BeginInit();
                    result.CacheOption = BitmapCacheOption.OnLoad;
                    result.StreamSource = stream;
                    result.EndInit();
                    result.Freeze();
                }
            }

            return result;
        }

        /// <summary>
        /// A null image gives an empty array; with no encoder given, a PngBitmapEncoder is used.
        /// </summary>
        public static byte[] ToByteArray(this BitmapImage bitmapImage, BitmapEncoder encoder = default(BitmapEncoder))
        {
            if (bitmapImage == null)
            {
                return new byte[0];
            }

            byte[] result = null;

            if (encoder == null)
            {
                encoder = new PngBitmapEncoder();
            }
            encoder.Frames.Add(BitmapFrame.Create(bitmapImage));

            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                result = stream.ToArray();
            }

            return result;
        }

        /// <summary>
        /// Same contract for System.Drawing images: null gives an empty array and a missing format
        /// means PNG.
        /// </summary>
        public static byte[] ToByteArray(this System.Drawing.Image image, System.Drawing.Imaging.ImageFormat imageFormat = default(System.Drawing.Imaging.ImageFormat))
        {
            if (image == null)
            {
                return new byte[0];
            }

            if (imageFormat == default(System.Drawing.Imaging.ImageFormat))
            {
                imageFormat = System.Drawing.Imaging.ImageFormat.Png;
            }
            using (var stream = new MemoryStream())
            {
                image.Save(stream, imageFormat);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Scales the image to fit inside size while keeping its aspect ratio, and draws it at the
        /// origin, so the output has the scaled size rather than the box size. The smaller of the
        /// two axis ratios wins: a 400x200 source into 100x100 gives 0.25 and 0.5, so the ratio is
        /// 0.25 and the result is 100x50. A null source returns null.
        /// </summary>
        public static ImageSource Resize(this BitmapImage source, System.Drawing.Size size)
        {
            if (source == null)
            {
                return source;
            }
            // Width and Height are in device-independent units; the result is rendered at 96 DPI,
            // where one such unit equals one pixel.
            int imageWidtn = (int)source.Width;
            int imageHeight = (int)source.Height;

            float f_ratio = 0F;
            float ImageRatio = 0F;
            float f_ratio_expected = 0F;

            //Determine the resizing ratio
            ImageRatio = (float)size.Width / (float)imageWidtn;
            f_ratio_expected = (float)size.Height / (float)imageHeight;
            if (f_ratio_expected < ImageRatio)
            {
                f_ratio = f_ratio_expected;
                Convert.ToInt16((float)((float)size.Width - (imageWidtn * f_ratio)) / 2);
            }
            else
            {
                f_ratio = ImageRatio;
                Convert.ToInt16((float)((float)size.Height - (imageHeight * f_ratio)) / 2);
            }

            int i_newWidth = (int)(imageWidtn * f_ratio);
            int i_newHeight = (int)(imageHeight * f_ratio);
            Rect rect1 = new Rect(0, 0, i_newWidth, i_newHeight);


            // Create the Drawing Visual and Context
            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                // Use the DrawingContext to draw the scaled bitmap.
                drawingContext.DrawImage(source, rect1);
            }

            // Use RenderTargetBitmap to resize the original image.
            RenderTargetBitmap resizedImage = new RenderTargetBitmap(
                (int)rect1.Width, (int)rect1.Height,  // Resized dimensions
                96, 96,                               // Default DPI values
                PixelFormats.Default);                // Default pixel format
            resizedImage.Render(drawingVisual);

            return resizedImage;
        }

        /// <summary>
        /// Stretches the image to exactly size without keeping its aspect ratio, renders it at 96
        /// DPI, and writes it as PNG whatever the extension of path is; File.Create replaces any
        /// existing file.
        /// </summary>
        public static void ResizeAndSave(this BitmapImage source, System.Drawing.Size size, string path)
        {
            Rect rect1 = new Rect(0, 0, size.Width, size.Height);


            // Create the Drawing Visual and Context
            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                // Use the DrawingContext to draw the scaled bitmap.
                drawingContext.DrawImage(source, rect1);
            }

            // Use RenderTargetBitmap to resize the original image.
            RenderTargetBitmap resizedImage = new RenderTargetBitmap(
                (int)rect1.Width, (int)rect1.Height,  // Resized dimensions
                96, 96,                               // Default DPI values
                PixelFormats.Default);                // Default pixel format
            resizedImage.Render(drawingVisual);

            // Create a PngBitmapEncoder and add the scaled image to its Frames collection.
            PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
            pngEncoder.Frames.Add(BitmapFrame.Create(resizedImage));

            // Save the PNG image.
            using (var fileStream = System.IO.File.Create(path))
            {
                pngEncoder.Save(fileStream);
            }
        }

        /// <summary>
        /// Shrinks an image only when it is larger than the box, scaling by the larger of the width
        /// and height factors; 800x400 into 200x200 gives factors 4 and 2, so 4 is used and the
        /// result is 200x100. Smaller images are copied at their own size. The caller owns the
        /// returned Bitmap.
        /// </summary>
        public static System.Drawing.Image ResizeToFixedSize(this System.Drawing.Image image, int fixedWidth, int fixedHeight)
        {
            var resizeFactor = 1.0;

            if (image.Width > fixedWidth || image.Height > fixedHeight)
            {
                resizeFactor = Math.Max(Convert.ToDouble(image.Width) / fixedWidth, Convert.ToDouble(image.Height) / fixedHeight);
            }

            var resized = new System.Drawing.Bitmap(Convert.ToInt32(image.Width / resizeFactor), Convert.ToInt32(image.Height / resizeFactor));

            using (var graphics = System.Drawing.Graphics.FromImage(resized))
            {
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, 0, 0, resized.Width, resized.Height);

                return resized;
            }
        }

        /// <summary>
        /// Decodes the bytes and re-encodes them in imageFormat. A null or empty input, or an
        /// encode that writes nothing, returns the input array unchanged.
        /// </summary>
        public static byte[] ChangeImageFormat(this byte[] array, System.Drawing.Imaging.ImageFormat imageFormat)
        {
            if (array == null || array.Length == 0)
            {
                return array;
            }

            using (var msOutput = new MemoryStream())
            {
                using (var msInput = new MemoryStream(array))
                {
                    var image = System.Drawing.Image.FromStream(msInput, true);
                    image.Save(msOutput, imageFormat);
                }

                if (msOutput.Length > 0)
                {
                    return msOutput.ToArray();
                }

                return array;
            }
        }

        /// <summary>
        /// Decodes the buffer and writes it to filePath in the given format.
        /// </summary>
        public static void SaveImage(this byte[] buffer, string filePath, System.Drawing.Imaging.ImageFormat imageFormat)
        {
            using (var image = System.Drawing.Image.FromStream(new MemoryStream(buffer), true))
            {
                image.Save(filePath, imageFormat);
            }
        }

        public static System.Drawing.Image ToImage(this byte[] array)
        {
            if (array == null || array.Length == 0)
            {
                return null;
            }

            // The stream stays open for the lifetime of the image, as GDI+ requires.
            MemoryStream ms = new MemoryStream(array);
            return System.Drawing.Image.FromStream(ms, true);
        }

        /// <summary>
        /// Loads a file into a frozen BitmapImage; because of OnLoad the file is read completely
        /// and closed when the using block ends.
        /// </summary>
        public static BitmapImage GetImageFromFile(string source)
        {
            using (System.IO.FileStream stream = System.IO.File.OpenRead(source))
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();

                return image;
            }
        }

        /// <summary>
        /// Downloads the bytes at source, decodes their first frame, re-encodes that frame as PNG
        /// and loads the PNG into a frozen BitmapImage.
        /// </summary>
        public static BitmapImage GetImageFromUrl(string source)
        {
            using (var client = new WebClient())
            {
                var mem = new MemoryStream(client.DownloadData(source));

                using (var memoryStream = new MemoryStream())
                {
                    var coder = new PngBitmapEncoder();
                    var image = new BitmapImage();

                    coder.Frames.Add(BitmapFrame.Create(mem));
                    coder.Save(memoryStream);
                    // Rewinding is needed because Save leaves the stream positioned after the PNG
                    // data.
                    memoryStream.Position = 0;

                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = memoryStream;
                    image.EndInit();
                    image.Freeze();

                    return image;
                }
            }
        }
    }
}
