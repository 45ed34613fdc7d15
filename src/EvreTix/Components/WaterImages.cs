/*
 * Watermarks a picture on disk with a logo image or a line of text set in Water.config, and writes
 * the result in the source picture's own format. Both drawing methods load through Load, place the
 * mark with At on a 3×3 grid, and write through Save. Water.config is read when each method runs,
 * so a change applies to the next picture.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;

namespace EvreTix.Components
{
    /// <summary>
    /// 给图片加水印，位置取 lopostion（1-9，从左上到右下），源文件与目标文件可以是同一路径
    /// </summary>
    public class WaterImages
    {
        /// <summary>
        /// 画上图片水印
        /// </summary>
        public void DrawImage(string sourcePath, string logoPath, string targetPath)
        {
            ImageFormat format, logoFormat;
            using (Bitmap picture = Load(sourcePath, out format))
            using (Bitmap logo = Load(logoPath, out logoFormat))
            {
                using (Graphics g = Graphics.FromImage(picture))
                {
                    g.DrawImage(logo, new Rectangle(At(picture.Size, logo.Size, WaterModuleConfig.WaterConfig.lopostion), logo.Size));
                }
                Save(picture, format, targetPath);
            }
        }

        /// <summary>
        /// 以 WaterWordType 字体写上文字水印 WaterWord
        /// </summary>
        public void DrawFont(string sourcePath, string targetPath)
        {
            WaterConfig config = WaterModuleConfig.WaterConfig;
            ImageFormat format;
            using (Bitmap picture = Load(sourcePath, out format))
            using (Font font = new Font(new FontFamily((GenericFontFamilies)config.WaterWordType), Math.Max(8, picture.Height / 10), GraphicsUnit.Pixel))
            {
                using (Graphics g = Graphics.FromImage(picture))
                {
                    // The measured text box is placed like a logo of the same size and drawn in
                    // white.
                    g.DrawString(config.WaterWord, font, Brushes.White, At(picture.Size, g.MeasureString(config.WaterWord, font).ToSize(), config.lopostion));
                }
                Save(picture, format, targetPath);
            }
        }

        private static Point At(Size picture, Size mark, int position)
        {
            // Positions outside 1 to 9 fall back to the bottom-right corner.
            if (position < 1 || position > 9)
            {
                position = 9;
            }
            // The column (position − 1) % 3 and the row (position − 1) / 3 take none, half or all
            // of the free space, multiplying before dividing. For a 200×100 picture and a 32×16
            // logo, position 9 gives (168, 84) and position 5 gives (84, 42).
            return new Point((picture.Width - mark.Width) * ((position - 1) % 3) / 2, (picture.Height - mark.Height) * ((position - 1) / 3) / 2);
        }

        private static Bitmap Load(string path, out ImageFormat format)
        {
            // Reading the bytes into memory leaves the file unlocked, so targetPath can equal
            // sourcePath. RawFormat is kept first because the copied Bitmap no longer carries the
            // source format.
            using (Image image = Image.FromStream(new MemoryStream(File.ReadAllBytes(path))))
            {
                format = image.RawFormat;
                return new Bitmap(image);
            }
        }

        private static void Save(Bitmap picture, ImageFormat format, string path)
        {
            // FileMode.Create truncates an existing file, which lets the source be overwritten.
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                picture.Save(stream, format);
            }
        }
    }
}
