/*
 * Decodes image bytes with WPF, derives either a thumbnail or a copy with a caption, and encodes
 * the result back to bytes in a format chosen by file extension. CreateImage is the shared decoder
 * and can scale while decoding. The thumbnail and caption methods both start from it and end in
 * GetEncodedImageData. When the bytes fail to decode, both of those paths give the input bytes
 * back unchanged. GetBitmapSourceFromExtension separately decodes a stream with a decoder picked
 * by extension.
 */
using System;
using System.Drawing.Text;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Quasaren.Core.Exceptions;

namespace Quasaren.Core.Windows.Media.Imaging
{
    public static class ImageHelper
    {
        /// <summary>
        /// Default width and height bounds used by the two-argument thumbnail overload.
        /// </summary>
        public const int DefaultThumbnailWidth = 40;
        public const int DefaultThumbnailHeight = 40;

        #region getter ImageDefaultTag

        /// <summary>
        /// Draws textStr in a half-transparent white band at the bottom-right corner of the image,
        /// then encodes the result in the extension's format.
        /// </summary>
        public static byte[] GetImageWithDefaultTagFromBytes(byte[] imageBytes, string extension, string textStr)
        {
            ImageSource source = CreateImage(imageBytes, 0, 0);
            
            var img = source as BitmapImage;

            // Bytes that can't be decoded are given back as they are, as the thumbnail does.
            if (img == null)
                return imageBytes;

            // The band width grows with the character count: 5 characters give 5*6+4 = 34 units.
            // It is an estimate from the length, not a measured text width.
            int fontSize = textStr.Length * 6 + 4;
                
            // The target bitmap keeps the source's pixel size and DPI, so the output has the same
            // dimensions as the input and img.Width and img.Height, in units, span it.
            var bmp = new RenderTargetBitmap(img.PixelWidth, img.PixelHeight, img.DpiX, img.DpiY, PixelFormats.Default);

            // The caption is Arial at size 11, in black, formatted with the invariant culture.
            var formattedText = new FormattedText(textStr, new System.Globalization.CultureInfo(""), FlowDirection.LeftToRight, new Typeface("Arial"), 11, Brushes.Black);

            var visual = new DrawingVisual();
            DrawingContext drawingContext = visual.RenderOpen();

            // The full image is drawn first so that the band and the text are painted over it.
            drawingContext.DrawImage(img, new Rect(new Point(0, 0), new Point(Convert.ToInt32(img.Width), Convert.ToInt32(img.Height))));


            Brush whiteFillBrush = new SolidColorBrush(Colors.White); 
            // Half opacity lets the image show through the band.
            whiteFillBrush.Opacity = 0.5;

            // The band is as wide as its offset, so it runs from the label's start to the right
            // edge.
            drawingContext.DrawRectangle(whiteFillBrush, new Pen(), new Rect(Convert.ToInt32(img.Width) - fontSize, Convert.ToInt32(img.Height) - 12, fontSize, 12));
           
            // The text starts 2 units inside the band's left edge, and its top lines up with the
            // band's top, 12 units above the bottom.
            drawingContext.DrawText(formattedText, new Point(Convert.ToInt32(img.Width) - (fontSize - 2), Convert.ToInt32(img.Height - 12)));
            
            // The drawing context has to be closed before Render, because the visual's content is
            // committed when the context closes.
            drawingContext.Close();
            
            bmp.Render(visual);

            return GetEncodedImageData(bmp, extension);
        }

        #endregion

        #region getter bitmap source

        /// <summary>
        /// Decodes once at full size to read the dimensions, then decodes again with scaling only
        /// when the image exceeds either bound.
        /// </summary>
        public static byte[] GetThumbnailImageBytesFromBytes(byte[] imageBytes, string extension, int width, int height)
        {
            ImageSource result;

            ImageSource source = CreateImage(imageBytes, 0, 0);

            if (source != null)
            {
                // Images no larger than the width and height passed are kept at their size.
                if (source.Width <= width && source.Height <= height)
                {
                    //smaller than maximal size, save directly
                    result = source;
                }
                else
                {
                    // A square image is decoded at width by height. Other images set only one
                    // dimension, so the decoder keeps the aspect ratio: a 200 by 100 image with 40
                    // by 40 bounds decodes 40 wide and 20 high, and a 100 by 200 image decodes 20
                    // wide and 40 high.
                    if (source.Width == source.Height)
                    {
                        //square
                        result = CreateImage(imageBytes, width, height);
                    }
                    else if (source.Width > source.Height)
                    {
                        //landscape
                        result = CreateImage(imageBytes, width, 0);
                    }
                    else
                    {
                        //portrait
                        result = CreateImage(imageBytes, 0, height);
                    }
                }

                try
                {
                    // If encoding fails, the error is published and the original bytes are
                    // returned instead.
                    return GetEncodedImageData(result, extension);
                }
                catch (Exception ex)
                {
                    ExceptionLogger.Publish(ex, "CorruptLibraryImage");
                    return imageBytes;
                }
            }
            else
            {
                return imageBytes;
            }
        }

    
        /// <summary>
        /// Uses the default 40 by 40 bounds.
        /// </summary>
        public static byte[] GetThumbnailImageBytesFromBytes(byte[] imageBytes, string extension)
        {
            return GetThumbnailImageBytesFromBytes(imageBytes, extension, DefaultThumbnailWidth, DefaultThumbnailHeight);
        }

        private static ImageSource CreateImage(byte[] imageData, int decodePixelWidth, int decodePixelHeight)
        {
            // Null input gives null, which both callers treat like data that cannot be decoded.
            if (imageData == null)
                return null;

            ImageSource result = null;
            try
            {
                BitmapImage image = new BitmapImage();

                // Settings take effect only at EndInit, so every property is set between BeginInit
                // and EndInit.
                image.BeginInit();

                // Only set pixel width if specified because it is an incremental setting.
                if (decodePixelWidth > 0)
                {
                    image.DecodePixelWidth = decodePixelWidth;
                }

                // Only set pixel height if specified because it is an incremental setting.
                if (decodePixelHeight > 0)
                {
                    image.DecodePixelHeight = decodePixelHeight;
                }

                // The MemoryStream wraps the caller's array rather than copying it.
                image.StreamSource = new MemoryStream(imageData);

                image.CreateOptions = BitmapCreateOptions.None;
                image.CacheOption = BitmapCacheOption.Default;

                image.EndInit();
                result = image;
            }
            catch (Exception ex)
            {
                // Any failure is published and swallowed, leaving result null.
                ExceptionLogger.Publish(ex, "CorruptLibraryItem");
            }

            return result;
        }

        /// <summary>
        /// Matching is exact, so the extension must be lowercase and include the dot, unlike
        /// GetEncodedImageData, which lowercases it. An unknown extension gives null, and only the
        /// first frame is returned.
        /// </summary>
        public static BitmapSource GetBitmapSourceFromExtension(System.IO.Stream stream, string extension)
        {
            BitmapDecoder decoder = null;
            switch (extension)
            {
                case ".jpg":
                case ".jpeg":
                    decoder = new JpegBitmapDecoder(stream, BitmapCreateOptions.None, BitmapCacheOption.Default);
                    break;
                case ".bmp":
                    decoder = new BmpBitmapDecoder(stream, BitmapCreateOptions.None, BitmapCacheOption.Default);
                    break;
                case ".png":
                    decoder = new PngBitmapDecoder(stream, BitmapCreateOptions.None, BitmapCacheOption.Default);
                    break;
                case ".tif":
                case ".tiff":
                    decoder = new TiffBitmapDecoder(stream, BitmapCreateOptions.None, BitmapCacheOption.Default);
                    break;
                case ".gif":
                    decoder = new GifBitmapDecoder(stream, BitmapCreateOptions.None, BitmapCacheOption.Default);
                    break;
                case ".wmp":
                    decoder = new WmpBitmapDecoder(stream, BitmapCreateOptions.None, BitmapCacheOption.Default);
                    break;
                case ".ico":
                    decoder = new IconBitmapDecoder(stream, BitmapCreateOptions.None, BitmapCacheOption.Default);
                    break;
            }
            if (decoder != null)
                return decoder.Frames[0];

            return null;
        }

       
        #endregion

        /// <summary>
        /// Picks an encoder from the lowercased extension, so ".PNG" selects PNG. Only a
        /// BitmapSource is encoded; any other ImageSource gives null.
        /// </summary>
        public static byte[] GetEncodedImageData(ImageSource image, string preferredFormat)
        {
            byte[] result = null;

            BitmapEncoder encoder = null;
           
            switch (preferredFormat.ToLower())
            {
                case ".jpg":
                case ".jpeg":
                    encoder = new JpegBitmapEncoder();
                    break;
                case ".bmp":
                    encoder = new BmpBitmapEncoder();
                    break;
                case ".png":
                    encoder = new PngBitmapEncoder();
                    break;
                case ".tif":
                case ".tiff":
                    encoder = new TiffBitmapEncoder();
                    break;
                case ".gif":
                    encoder = new GifBitmapEncoder();
                    break;
                case ".wmp":
                    encoder = new WmpBitmapEncoder();
                    break;
            }

            if (image is BitmapSource)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    // The image is added as a single frame.
                    encoder.Frames.Add(BitmapFrame.Create(image as BitmapSource));
                    encoder.Save(stream);

                    // Rewinds after saving so that the whole encoded stream is copied into result.
                    stream.Seek(0, SeekOrigin.Begin);

                    result = new byte[stream.Length];

                    using (BinaryReader reader = new BinaryReader(stream))
                    {
                        reader.Read(result, 0, (int)stream.Length);
                        reader.Close();
                    }
                    stream.Close();
                }
            }
            return result;
        }

    
    
    }
}
