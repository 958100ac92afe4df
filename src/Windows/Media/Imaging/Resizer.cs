/*
 * Resizes JPEG images and writes the output as JPEG at a chosen quality. The source can be a whole
 * directory tree, one file or a Bitmap. The tree overloads fill in defaults and reach the full
 * Resize, which counts the *.jpg files first and builds one Settings object. That object holds the
 * encoder, the quality parameter and the progress callback, and is shared through the recursive
 * walk. The walk mirrors each subdirectory name under the destination. The single-image overloads
 * use a count of 1 and no callback.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Drawing;
using System.Drawing.Imaging;


namespace Quasaren.Core.Windows.Media.Imaging
{
    public static class Resizer
    {
        /// <summary>
        /// Receives a completion percentage from 0 to 100.
        /// </summary>
        public delegate void ReportProgressHandler(int percent);

        /// <summary>
        /// FileCount is a double, so the progress percentage is computed in floating point before
        /// it is truncated.
        /// </summary>
        private class Settings
        {
            public int Quality { get; set; }
            public int NewWidth { get; set; }
            public int NewHeight { get; set; }
            public ReportProgressHandler Progress { get; set; }
            public double FileCount { get; set; }
            public ImageCodecInfo JpegCodec { get; set; }
            public EncoderParameters JpegCodecParams { get; set; }
            public Stretch StretchMode { get; set; }
            public string Suffixe { get; set; }
            /// <summary>
            /// A null Progress makes reporting a no-op.
            /// </summary>
            public void ReportProgress(int percent)
            {
                if (Progress != null)
                {
                    Progress(percent);
                }
            }
        }
        /// <summary>
        /// Defaults to Stretch.Fill, which forces the exact target size.
        /// </summary>
        public static void Resize(
            string sourceDir,
            string destinationDir,
            int quality,
            int newWidth,
            int newHeight,
            ReportProgressHandler progress)
        {
            Resize(sourceDir, destinationDir, quality, newWidth, newHeight, progress, Stretch.Fill);
        }

        public static void Resize(
            string sourceDir,
            string destinationDir,
            int quality,
            int newWidth,
            int newHeight,
            ReportProgressHandler progress
            , Stretch stretchMode)
        {
            // An empty suffix keeps each output name equal to its source name.
            Resize(sourceDir, destinationDir, quality, newWidth, newHeight,progress, stretchMode, string.Empty);
        }

        public static void Resize(
            string sourceDir,
            string destinationDir,
            int quality,
            int newWidth,
            int newHeight,
            ReportProgressHandler progress
            , Stretch stretchMode
            , string suffixe)
        {
            // The whole tree is counted before any resizing, so percentages are measured against
            // the total and not against each folder.
            Settings settings = CreateSetting(
                GetSubFileCount(sourceDir),
                quality,
                newWidth,
                newHeight,
                progress,
                stretchMode,
                suffixe);


            // The file counter starts at 0; its final value is discarded.
            ResizeImages(sourceDir, destinationDir, 0, settings);
        }



        private static Settings CreateSetting(
            int fileCount,
            int quality,
            int newWidth,
            int newHeight,
            ReportProgressHandler progress
            , Stretch stretchMode
            , string suffixe)
        {
            // Looks up the installed JPEG encoder by MIME type.
            ImageCodecInfo codec = GetEncoderInfo("image/jpeg");

            EncoderParameters codecParams = new EncoderParameters(1);
            // The only encoder parameter is the JPEG quality level; GDI+ uses a scale of 0 to 100.
            codecParams.Param[0] = new EncoderParameter(Encoder.Quality, quality);

            Settings settings = new Settings
            {
                Quality = quality,
                NewWidth = newWidth,
                NewHeight = newHeight,
                Progress = progress,
                JpegCodec = codec,
                JpegCodecParams = codecParams,
                FileCount = fileCount,
                StretchMode = stretchMode,
                Suffixe = suffixe,
            };

            // Sends an initial 0 percent before any work starts.
            settings.ReportProgress(0);

            return settings;
        }




        /// <summary>
        /// Returns the running file counter, so the caller's next sibling directory continues the
        /// count instead of restarting it.
        /// </summary>
        private static int ResizeImages(
            string sourceDir,
            string destinationDir,
            int currentFile,
            Settings settings)
        {
            // Create the destination
            // dir if it doesn't exist
            if (!Directory.Exists(destinationDir))
            {
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(destinationDir);
            }


            // Resize all files in the source directory
            string[] fileList = Directory.GetFiles(sourceDir, "*.jpg");
            foreach (string file in fileList)
            {
                ResizeImage(destinationDir, settings, file);
                currentFile++;
                // For example, with 8 files counted, the third file gives 100 * 3 / 8 = 37.5,
                // which is reported as 37.
                settings.ReportProgress((int)(100 * currentFile / settings.FileCount));
            }

            // Recursively resize files in the sub-directories
            string[] subDirs = Directory.GetDirectories(sourceDir);
            foreach (string subDir in subDirs)
            {
                // Takes only the last segment of the path, so the source folder structure is
                // rebuilt under destinationDir.
                string destSubDir = Path.GetFileName(subDir);

                // The counter is passed down and read back, so progress keeps rising across nested
                // folders.
                currentFile = ResizeImages(
                                                                    subDir,
                                                                    Path.Combine(destinationDir, destSubDir),
                                                                    currentFile,
                                                                    settings);
            }
            return currentFile;
        }


        /// <summary>
        /// Writes into destinationDir under the source file name, with no suffix and no progress
        /// reporting.
        /// </summary>
        public static void ResizeImage(
            string sourceFile,
            string destinationDir,
            int quality,
            int newWidth,
            int newHeight,
            Stretch stretchMode)
        {
            Settings settings = CreateSetting(
                1, quality, newWidth, newHeight, null, stretchMode, string.Empty);

            ResizeImage(destinationDir, settings, sourceFile);
        }

        /// <summary>
        /// destinationFile is a full output path. The caller keeps ownership of image, which this
        /// method does not dispose.
        /// </summary>
        public static void ResizeImage(
            Bitmap image,
            string destinationFile,
            int quality,
            int newWidth,
            int newHeight,
            Stretch stretchMode)
        {
            Settings settings = CreateSetting(
                1, quality, newWidth, newHeight, null, stretchMode, string.Empty);

            ResizeImage(destinationFile, settings, image);
        }


        private static void ResizeImage(
            string destinationDir,
            Settings settings,
            string sourceFile)
        {
            // The suffix goes before the extension, so photo.jpg with suffix _small becomes
            // photo_small.jpg. The source extension is kept even though the data is always JPEG.
            string fileName = Path.GetFileNameWithoutExtension(sourceFile) + settings.Suffixe + Path.GetExtension(sourceFile);
            string destFile = Path.Combine(destinationDir, fileName);

            // Create a temporary Bitmap
            // and a Graphic object
            using (Bitmap bmpSource = new Bitmap(sourceFile))
            {
                // The using block disposes the source Bitmap after the save, which releases the
                // file lock that GDI+ holds on its source file.
                ResizeImage(destFile, settings, bmpSource);
            }
        }

        private static void ResizeImage(
            string destinationFile,
            Settings settings,
            Bitmap bmpSource)
        {
            // Compute new image size
            int newWidth = settings.NewWidth;
            int newHeight = settings.NewHeight;
            int oldWidth = bmpSource.Width;
            int oldHeight = bmpSource.Height;

            // A width of zero or less is derived from the height with the aspect ratio kept, e.g.
            // 4000x3000 with height 600 gives width 800.
            if (newWidth <= 0)
            {
                // Keep image ratio
                newWidth = (int)(oldWidth * ((double)newHeight / oldHeight));
            }

            // This runs after the width step, so if both sizes are zero or less, both become zero
            // or less and the Bitmap constructor throws.
            if (newHeight <= 0)
            {
                // Keep image ratio
                newHeight = (int)(oldHeight * ((double)newWidth / oldWidth));
            }

            // Uniform scales by the smaller of both ratios, so the result fits within the requested
            // box. For example, 3000x4000 into 800x600 uses factor 0.15 and gives 450x600.
            if (settings.StretchMode == Stretch.Uniform)
            {
                double factor = System.Math.Min((double)newWidth / oldWidth, (double)newHeight / oldHeight);

                newWidth = (int)(oldWidth * factor);
                newHeight = (int)(oldHeight * factor);

            }

            // For any stretch mode except Uniform, the image is drawn into exactly the requested
            // box, so its aspect ratio is distorted when the box's ratio differs.
            using (Bitmap bmp = new Bitmap(newWidth, newHeight))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    // SourceCopy writes source pixels directly instead of blending them with the
                    // blank bitmap.
                    g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                    g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    g.DrawImage(bmpSource, 0, 0, newWidth, newHeight);
                }


                // Save resized picture
                bmp.Save(destinationFile, settings.JpegCodec, settings.JpegCodecParams);
            }
        }

        /// <summary>
        /// Uses the same *.jpg filter and recursion as ResizeImages, so the total matches the files
        /// the walk will process.
        /// </summary>
        private static int GetSubFileCount(string sourceDir)
        {
            int qty = 0;

            qty += Directory.GetFiles(sourceDir, "*.jpg").Length;

            string[] subDirs = Directory.GetDirectories(sourceDir);
            foreach (string subDir in subDirs)
            {
                qty += GetSubFileCount(subDir);
            }

            return qty;
        }

        /// <summary>
        /// Returns the first encoder whose MIME type matches exactly, or null if none matches.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            int j;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }



    }



}
