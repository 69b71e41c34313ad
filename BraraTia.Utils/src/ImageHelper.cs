using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace BraraTia.Utils
{
    public class ImageHelper
    {
        private ImageHelper() 
        {
        }

        public static ImageCodecInfo GetCodecInfo(string mimeType)
        {
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();

            foreach (ImageCodecInfo ici in codecs)
            {

                if (ici.MimeType == mimeType) return ici;
            }
            return null;
        }

   
        public static void SaveImage(Image image, string savePath, ImageCodecInfo ici)
        {
         
            EncoderParameters ep = new EncoderParameters(1);

            // Quality 90 is sent to every encoder; codecs other than JPEG may reject or ignore the
            // parameter.
            ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, ((long)90));

            image.Save(savePath, ici, ep);

            ep.Dispose();
        }

       
        public static void ToThumbnailImages(string SourceImagePath, string ThumbnailImagePath, int ThumbnailImageWidth)
        {            
            // The extension is taken from the last dot, so a path without one makes Substring(-1)
            // throw before any file is opened.
            string IMAGETYPE = SourceImagePath.Substring(SourceImagePath.LastIndexOf(".")).ToLower();            
            string strMimeType;

            switch (IMAGETYPE)
            {
                case ".jpg":
                case ".jpeg":
                case ".jpe":
                    strMimeType = "image/jpeg";
                    break;
                case ".tif":
                case ".tiff":
                    strMimeType = "image/tiff";
                    break;
                case ".png":
                    strMimeType = "image/png";
                    break;
                case ".gif":
                    strMimeType = "image/gif";
                    break;
                case ".bmp":
                    strMimeType = "image/bmp";
                    break;
                // For an unlisted extension GetCodecInfo returns null for the empty MIME type, and
                // the save then fails inside SaveImage.
                default:
                    strMimeType = "";
                    break;
            }

            Image imageFromFile = Image.FromFile(SourceImagePath);         
            // Integer division runs before the multiply, so widths not divisible by 4 lose
            // precision: 203 gives 50*3 = 150.
            int ThumbnailImageHeight = ThumbnailImageWidth / 4 * 3;           
            int imageWidth = imageFromFile.Width;
            int imageHeight = imageFromFile.Height;

         
            // Keeps the source aspect ratio inside a 4:3 box. Wider than 4:3 keeps the requested
            // width and derives the height; otherwise the height stays at width/4*3 and the width
            // shrinks. Example: width 200 gives box height 150; a 1000x500 source yields 200x100,
            // and a 600x900 source yields 100x150.
            if ((double)imageWidth / (double)imageHeight >= 4f / 3f)
                ThumbnailImageHeight = imageHeight * ThumbnailImageWidth / imageWidth;
            else
                ThumbnailImageWidth = imageWidth * ThumbnailImageHeight / imageHeight;

            // A tiny request or an extreme aspect ratio can round a side to zero, and a zero-sized
            // Bitmap would throw, so nothing is written and the source image stays open.
            if (ThumbnailImageWidth < 1 || ThumbnailImageHeight < 1) 
                return;


            Bitmap b = new Bitmap(ThumbnailImageWidth, ThumbnailImageHeight, PixelFormat.Format32bppArgb);
            Graphics g = Graphics.FromImage(b);

            // The thumbnail uses 32bpp ARGB, so a transparent clear keeps transparency for PNG and
            // GIF sources.
            g.Clear(Color.Transparent);

            g.DrawImage(imageFromFile,
                new Rectangle(0, 0, ThumbnailImageWidth, ThumbnailImageHeight));
            
            imageFromFile.Dispose();

            try
            {               
                // An empty target path writes the thumbnail over the source file; this only works
                // because the source image was disposed above, releasing the file lock
                // Image.FromFile holds.
                string filename = ThumbnailImagePath == "" ? SourceImagePath : ThumbnailImagePath;

                ImageHelper.SaveImage(b, filename, ImageHelper.GetCodecInfo(strMimeType));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
               
                b.Dispose();
                g.Dispose();
            }
        }

      
        public static Image GetThumbnailImage(string ImageFile, double Percent)
        {
            if (!File.Exists(ImageFile))
                return null;

            Image imageFromFile = Image.FromFile(ImageFile);

            Image.GetThumbnailImageAbort _callback = new Image.GetThumbnailImageAbort(ThumbnailCallback);
            
            // Percent is a fraction, not a percentage: 0.5 halves each side, and 50 enlarges fifty
            // times.
            int imageWidth = Convert.ToInt32(imageFromFile.Width * Percent);
            int imageHeight = Convert.ToInt32(imageFromFile.Height * Percent);

            // GetThumbnailImage may return an embedded EXIF thumbnail upscaled, so large
            // reductions can look blurry. The source image is disposed, which frees its file.
            Image imgTmp = imageFromFile.GetThumbnailImage(imageWidth, imageHeight, _callback, IntPtr.Zero);
            imageFromFile.Dispose();

            return imgTmp;
        }

        public static bool GetThumbnailImage(string ImageFile, double Percent, string SavePath)
        {
            Image tempImg = null;
            try
            {
                tempImg = GetThumbnailImage(ImageFile, Percent);

                if (tempImg == null)
                    return false;

                // Always saved as JPEG whatever the extension of SavePath.
                tempImg.Save(SavePath, ImageFormat.Jpeg);

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (tempImg != null)
                    tempImg.Dispose();
            }
        }

        public static Image GetThumbnailImage(string ImageFile, int Width, int Height)
        {
            if (!File.Exists(ImageFile))
                return null;

            Image imageFromFile = Image.FromFile(ImageFile);

            Image.GetThumbnailImageAbort _callback = new Image.GetThumbnailImageAbort(ThumbnailCallback);
            
            Image imgTmp = imageFromFile.GetThumbnailImage(Width, Height, _callback, IntPtr.Zero);
            imageFromFile.Dispose();

            return imgTmp;
        }

        public static bool GetThumbnailImage(string ImageFile, int Width, int Height, string targetFilePath)
        {
            Image tempImg = null;
            try
            {
                tempImg = GetThumbnailImage(ImageFile, Width, Height);

                if (tempImg == null)
                    return false;

                // Without a format argument the image is saved in its own raw format, not one
                // inferred from targetFilePath's extension.
                tempImg.Save(targetFilePath);

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (tempImg != null)
                    tempImg.Dispose();
            }
        }

        /// <summary>
        /// The abort delegate is required by GetThumbnailImage but is never invoked by GDI+;
        /// returning false means "do not abort".
        /// </summary>
        private static bool ThumbnailCallback()
        {
            return false;
        }

     
        public static Size GetScreenSize()
        {
            IntPtr screenDC = Api.CreateDC("DISPLAY", null, null, (uint)0);
            // GetDeviceCaps indices 8 and 10 are HORZRES and VERTRES, the primary display's pixel
            // size under the process's DPI awareness.
            int width = Api.GetDeviceCaps(screenDC, 8);
            int height = Api.GetDeviceCaps(screenDC, 10);

            Api.DeleteDC(screenDC);

            return new Size(width, height);
        }

    
        public static Bitmap GetScreenImage()
        {
            Point pt1 = new Point(0, 0);
            Point pt2 = new Point(GetScreenSize());

            return GetScreenImage(pt1, pt2);
        }

        public static Bitmap GetScreenImage(Point pt1, Point pt2)
        {
            IntPtr screenDC = Api.CreateDC("DISPLAY", null, null, (uint)0);

            IntPtr memdc = Api.CreateCompatibleDC(screenDC);
            IntPtr image;
            IntPtr oldimg;

            // pt2 must be below and right of pt1; otherwise width or height is zero or negative
            // and the bitmap creation fails.
            int width = pt2.X - pt1.X;
            int height = pt2.Y - pt1.Y;

            image = Api.CreateCompatibleBitmap(screenDC, width, height);
            oldimg = Api.SelectObject(memdc, image);
            // 0x00CC0020 is SRCCOPY, a straight pixel copy from the screen at pt1 into the memory
            // bitmap.
            Api.BitBlt(memdc, 0, 0, width, height, screenDC, pt1.X, pt1.Y, 0x00CC0020u);
            // The bitmap must be selected out of the memory DC before FromHbitmap copies it; that
            // call reselects the original bitmap and gives back the capture handle.
            image = Api.SelectObject(memdc, oldimg);


            Api.DeleteDC(screenDC);
            Api.DeleteDC(memdc);
         

            // FromHbitmap copies the pixels, so the GDI handle in image is deleted after it.
            Image captured = Image.FromHbitmap(image);
            Api.DeleteObject(image);
            return captured;
        }

      
        public static Image TextWatermark(Image source, string text, int size, int percent, string color, int opacity, 
            string font, int style, bool shadow, string shadowColor, int shadowOpacity, int shadowOffsetX, 
            int shadowOffsetY, int location, int margin)
        {

            int defaultPercent = 40;
            double tmpMargin = (double)margin / 100;

            int imageWidth = source.Width;
            int imageHeight = source.Height;

            Bitmap newBitmap = new Bitmap(source);

            Graphics g = Graphics.FromImage(newBitmap);

            // This 12-point measurement is only used when size is negative; positive and zero
            // sizes replace it below.
            Font tempFont = new Font(font, 12);

            SizeF tempSizeF = g.MeasureString(text, tempFont);

            FontStyle tempFontStyle = (FontStyle)style;

    
            if (size > 0)
            {
                tempFont = new Font(font, size, tempFontStyle);
                tempSizeF = g.MeasureString(text, tempFont);
                // An explicit size that would overflow the image width falls back to steps of 2
                // points down to 4, aiming at 40% of the margin-reduced width. If even 4 points is
                // too wide the original image is returned unchanged.
                if (tempSizeF.Width >= imageWidth)
                {
                    int maxWidth = Convert.ToInt32(imageWidth * (1 - tmpMargin) * defaultPercent / 100);
                    for (int i = size; i >= 4; i-=2)
                    {
                        tempFont = new Font(font, i, tempFontStyle);
                        tempSizeF = g.MeasureString(text, tempFont);
                        if (tempSizeF.Width <= maxWidth)
                            break;
                        else if (i == 4)
                            return source;
                    }
                }
            }

            else
            {
                if (percent == 0)
                    percent = defaultPercent;

                int maxWidth = Convert.ToInt32(imageWidth * (1 - tmpMargin) * percent / 100);

                // Auto-size grows the font by 2 points until the text reaches the target width,
                // which is percent of the width less the margin. Example: a 1000px image with
                // margin 10 and percent 40 gives 360px.
                for (int i = 2; i < maxWidth; i+=2)
                {
                    tempFont = new Font(font, i, tempFontStyle);
                    tempSizeF = g.MeasureString(text, tempFont);
                    if (tempSizeF.Width >= maxWidth - 2)
                        break;
                }
                // If the target width was 2 or less the loop never ran and the font is still the
                // 12-point default, so this check only trips on exact 2-point fonts.
                if (tempFont.Size <= 2)
                    return source;
            }


            int tempMarginX = (int)(imageWidth * tmpMargin);
            int tempMarginY = (int)(imageHeight * tmpMargin);

            int addMarginX = (int)((imageWidth - tempSizeF.Width) / 2) - tempMarginX;
            int addMarginY = (int)((imageHeight - tempSizeF.Height) / 2) - tempMarginY;

            // Location is a 3x3 grid numbered row by row: 1 top-left (the default for any other
            // value), 2 top-centre, 3 top-right, 4 to 6 middle, 7 to 9 bottom. Margin is a
            // percentage of each image dimension. addMargin converts the margin offset into a
            // centred one.
            switch (location)
            {
                case 2:     tempMarginX += addMarginX; break;
                case 3:     tempMarginX = imageWidth - tempMarginX - (int)tempSizeF.Width; break;
                case 4: tempMarginY += addMarginY; break;
                case 5: tempMarginX += addMarginX; tempMarginY += addMarginY; break;
                case 6: tempMarginX = imageWidth - tempMarginX - (int)tempSizeF.Width; tempMarginY += addMarginY; break;
                case 7: tempMarginY = imageHeight - tempMarginY - (int)tempSizeF.Height; break;
                case 8: tempMarginX += addMarginX; tempMarginY = imageHeight - tempMarginY - (int)tempSizeF.Height; break;
                case 9: tempMarginX = imageWidth - tempMarginX - (int)tempSizeF.Width; tempMarginY = imageHeight - tempMarginY - (int)tempSizeF.Height; break;
            }


            // The shadow is drawn first so the main text paints over it.
            if (shadow)
            {
                SolidBrush sb = new SolidBrush(GetArgb(shadowColor, shadowOpacity));
                g.DrawString(text, tempFont, sb, tempMarginX + shadowOffsetX, tempMarginY + shadowOffsetY);
            }

            SolidBrush drawBrush = new SolidBrush(GetArgb(color, opacity));
            g.DrawString(text, tempFont, drawBrush, tempMarginX, tempMarginY);

            // The original source is not disposed; the caller owns both images.
            source = newBitmap;

            g.Dispose();

            return source;
        }

   
        public static Image ImageWatermark(Image source, string path, int opacity, int location,
          int width, int widthP, int height, int heightP, int margin)
        {
            double tmpMargin = (double)margin / 100;

            int imageWidth = source.Width;
            int imageHeight = source.Height;

            Bitmap newBitmap = new Bitmap(source);

            newBitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);

            Bitmap tempBitmap = (Bitmap)Image.FromFile(path);

            Graphics g = Graphics.FromImage(newBitmap);

            int tempImageWidth = tempBitmap.Width;
            int tempImageHeight = tempBitmap.Height;

            if (width > 0)
                tempImageWidth = width;
            else if (widthP > 0)
                tempImageWidth = Convert.ToInt32(imageWidth * (1 - tmpMargin) * widthP / 100);

            if (height > 0)
                tempImageHeight = height;
            else if (heightP > 0)
                tempImageHeight = Convert.ToInt32(imageHeight * (1 - tmpMargin) * heightP / 100);

            // Fits the requested box to the watermark's aspect ratio by shrinking the longer side.
            // Example: a 200x100 watermark with a requested 100x100 gives 100x50.
            CalculateSize(tempBitmap.Width, tempBitmap.Height, ref tempImageWidth, ref tempImageHeight);

            // A watermark larger than the target is skipped and the unchanged source returned.
            if (tempImageWidth > imageWidth || tempImageHeight > imageHeight)
            {
                g.Dispose();
                newBitmap.Dispose();
                tempBitmap.Dispose();
                return source;
            }

            // The loaded watermark is disposed once resized, which frees its file.
            Bitmap loadedBitmap = tempBitmap;
            tempBitmap = new Bitmap(loadedBitmap, tempImageWidth, tempImageHeight);
            loadedBitmap.Dispose();


            //计算水印位置
            int tempMarginX = (int)(imageWidth * tmpMargin);
            int tempMarginY = (int)(imageHeight * tmpMargin);

            int addMarginX = (imageWidth - tempImageWidth) / 2 - tempMarginX;
            int addMarginY = (imageHeight - tempImageHeight) / 2 - tempMarginY;

            switch (location)
            {
                case 2: tempMarginX += addMarginX; break;
                case 3: tempMarginX = imageWidth - tempMarginX - tempImageWidth; break;
                case 4: tempMarginY += addMarginY; break;
                case 5: tempMarginX += addMarginX; tempMarginY += addMarginY; break;
                case 6: tempMarginX = imageWidth - tempMarginX - tempImageWidth; tempMarginY += addMarginY; break;
                case 7: tempMarginY = imageHeight - tempMarginY - tempImageHeight; break;
                case 8: tempMarginX += addMarginX; tempMarginY = imageHeight - tempMarginY - tempImageHeight; break;
                case 9: tempMarginX = imageWidth - tempMarginX - tempImageWidth; tempMarginY = imageHeight - tempMarginY - tempImageHeight; break;
            }

            //绘制水印
            int tempOpacity = Convert.ToInt16((double)opacity * 255 / 100);
            int red;
            int blue;
            int green;

            // Each pixel is brightened by 25 per channel, with channels near 255 left alone, and
            // plotted as a 1px ellipse at the chosen alpha, scaled by the pixel's own, so
            // transparent parts stay transparent. Row 0 and column 0 are never drawn.
            for (int x = 1; x < tempImageWidth; x++)
            {
                for (int y = 1; y < tempImageHeight; y++)
                {
                    Color tmpColor = tempBitmap.GetPixel(x, y);
                    red = tmpColor.R;
                    tmpColor = tempBitmap.GetPixel(x, y);
                    green = tmpColor.G;
                    blue = tempBitmap.GetPixel(x, y).B;
                    if (red + 25 < 255)
                        red += 25;
                    if (green + 25 < 255)
                        green += 25;
                    if (blue + 25 < 255)
                        blue += 25;
                    using (SolidBrush brush = new SolidBrush(Color.FromArgb(tempOpacity * tmpColor.A / 255, red, green, blue)))
                    using (Pen pen = new Pen(brush))
                        g.DrawEllipse(pen, tempMarginX + x, tempMarginY + y, 1, 1);
                }
            }

            source = newBitmap;

            g.Dispose();
            tempBitmap.Dispose();

            return source;
        }

       
        public static Color GetArgb(string color, int opacity)
        {
            try
            {
          
                color = color.Replace("#", "");

              
                // Opacity above about 12849 overflows Int16 and falls into the catch; values over
                // 100 give an alpha above 255, which FromArgb rejects, also caught.
                int tempColor = Convert.ToInt16((double)opacity * 255 / 100);
                int[] c = new int[3];
                // Expects six hex digits after removing '#'; shorter strings throw and yield
                // Color.Empty, which draws transparent.
                c[0] = Convert.ToInt16(color.Substring(0, 2), 16);
                c[1] = Convert.ToInt16(color.Substring(2, 2), 16);
                c[2] = Convert.ToInt16(color.Substring(4, 2), 16);

             
                return Color.FromArgb(tempColor, c[0], c[1], c[2]);
            }
            catch
            {
                return Color.Empty;
            }
        }


        private static void CalculateSize(int width, int height, ref int width1, ref int height1)
        {


            double wWidth = width;
            double wHeight = height;

            // Equal ratios leave both dimensions untouched. A zero requested side divides to
            // infinity, and the other side is then derived from it.
            double rateP = wWidth / width1;
            double rateH = wHeight / height1;
            double rateW = wWidth / wHeight;

            if (rateP > rateH)
            {
                height1 = Convert.ToInt32(width1 / rateW);
            }
            else if (rateP < rateH)
            {
                width1 = Convert.ToInt32(height1 * rateW);
            }
        }
    }

}
