// Stand-in for Zen.Barcode, a QR drawing package that no registry here serves: only the members the
// program calls. The QR encoding is handed on to ZXing.Net.
using System.Drawing;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace Zen.Barcode
{
    public static class BarcodeDrawFactory
    {
        public static BarcodeDraw CodeQr { get; } = new BarcodeDraw();
    }

    public class BarcodeDraw
    {
        /// <summary>
        /// Draws the QR code of text, each module scale pixels square, with its quiet zone.
        /// maxBarHeight has no meaning for a QR code. A text too long for a QR code throws.
        /// </summary>
        public Image Draw(string text, int maxBarHeight, int scale)
        {
            BitMatrix modules = new QRCodeWriter().encode(text, BarcodeFormat.QR_CODE, 0, 0);
            Bitmap image = new Bitmap(modules.Width * scale, modules.Height * scale);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                for (int y = 0; y < modules.Height; y++)
                    for (int x = 0; x < modules.Width; x++)
                        if (modules[x, y])
                            g.FillRectangle(Brushes.Black, x * scale, y * scale, scale, scale);
            }
            return image;
        }
    }
}
