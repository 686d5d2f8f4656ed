/*
 * Loads an image file into an in-memory bitmap, scales a copy to fit width and height limits, and
 * writes that copy as JPEG. The constructor fills SourceImage, ResizeImage builds TransformedImage
 * from it, and the Save overloads chain down to the one that writes TransformedImage, so a resize
 * must come before any save.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;

namespace ImgLib
{
    public class Image
    {
        public static readonly string ENCODER_MIME_TYPE     = "image/jpeg";
        public static readonly string ENCODER_EXTENSION     = ".jpg";

        public string SourceImgPath { get; private set; }
        public System.Drawing.Image SourceImage { get; private set; }
        public System.Drawing.Image TransformedImage { get; private set; }

        /// <summary>
        /// JPEG quality used by the one-argument Save; 100 is the highest setting.
        /// </summary>
        public int Quality = 100;

        public Image(string imgPath)
        {
            SourceImgPath = imgPath;
            // Copying into a new Bitmap and disposing the loaded image keeps GDI+ from holding the
            // source file open.
            using (var loaded = System.Drawing.Image.FromFile(SourceImgPath))
                SourceImage = new Bitmap(loaded);

            // Aby zaladowalo miniaturki dla canona.
            SourceImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
            SourceImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
        }

        public void ResizeImage(int newWidth, int maxHeight)
        {
            ResizeImage(newWidth, maxHeight, true);
        }

        public void ResizeImage(int newWidth, int maxHeight, bool onlyResizeIfWider)
        {
            if (onlyResizeIfWider)
            {
                // With the flag set, a narrower source keeps its own width, so it is never
                // enlarged by width.
                if (SourceImage.Width <= newWidth)
                {
                    newWidth = SourceImage.Width;
                }
            }

            // Height keeps the aspect ratio: for a 4000x3000 source with newWidth 800 this gives
            // 600, and with maxHeight 500 the branch below makes it 666x500 by integer division.
            int newHeight = SourceImage.Height * newWidth / SourceImage.Width;

            if (newHeight > maxHeight)
            {
                // Resize with height instead
                newWidth = SourceImage.Width * maxHeight / SourceImage.Height;
                newHeight = maxHeight;
            }

            var bitmap = new System.Drawing.Bitmap(newWidth, newHeight);
            var g = Graphics.FromImage(bitmap);

            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.DrawImage(SourceImage, 0, 0, newWidth, newHeight);
            g.Dispose();

            TransformedImage = bitmap;
        }

        public void Save(string newFile, EncoderParameters ep, ImageCodecInfo ici)
        {
            string baseImgFile = new FileInfo(SourceImgPath).FullName;
            string targetFile = new FileInfo(newFile).FullName;

            // Comparing full paths means a relative and an absolute form of the same path cannot
            // overwrite the source file.
            if (baseImgFile == targetFile)
                throw new ImgPathException();

            if (ici != null)
            {
                TransformedImage.Save(newFile, ici, ep);
            }
            else
                throw new ImgCodecException();
        }

        public void Save(string newFile, EncoderParameters ep)
        {
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            ImageCodecInfo ici = null;

            // The first installed JPEG encoder is used; if none matches, ici stays null and the
            // call below throws ImgCodecException.
            foreach (ImageCodecInfo i in encoders)
            {
                if (i.MimeType == ENCODER_MIME_TYPE)
                {
                    ici = i;
                    break;
                }
            }

            Save(newFile, ep, ici);
        }

        public void Save(string newFile)
        {
            var ep = new EncoderParameters(1);
            ep.Param[0] = new EncoderParameter(Encoder.Quality, (long)Quality);

            Save(newFile, ep);
        }

        public static string GET_DECODERS_EXTENSIONS()
        {
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageDecoders();

            string filter = string.Empty;

            foreach (var ici in encoders)
            {
                // Each FilenameExtension is itself a semicolon-separated pattern list, so the
                // result is one lowercased list with a trailing semicolon, or empty with no
                // decoders.
                filter += ici.FilenameExtension.ToLower() + ";";
            }

            return filter;
        }

        public static byte[] IMAGE_TO_BYTE_ARRAY(System.Drawing.Image imageIn, ImageFormat format)
        {
            // Encodes the image into memory in the given format and returns those bytes.
            MemoryStream ms = new MemoryStream();
            imageIn.Save(ms, format);
            return ms.ToArray();
        }
    }
}
