// Stand-in for ZXing.Mobile on Android (BarcodeWriter, BitmapRenderer and its Resource ids): the encoding is
// ZXing.Net's; the renderer draws the BitMatrix black on white into an Android.Graphics.Bitmap.
using Android.Graphics;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing.Mobile
{
    public class BarcodeWriter : BarcodeWriter<Bitmap>
    {
        // The barcode at the encoder's own size: ZXing.Net's 100x100 default cannot fit short PDF417 texts.
        public BarcodeWriter() { Options = new EncodingOptions(); }
    }

    public class BitmapRenderer : IBarcodeRenderer<Bitmap>
    {
        private const int BLACK = unchecked((int)0xFF000000);
        private const int WHITE = unchecked((int)0xFFFFFFFF);

        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content) { return Render(matrix, format, content, null); }

        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            Bitmap oBitmap = Bitmap.CreateBitmap(matrix.Width, matrix.Height, Bitmap.Config.Argb8888);
            for (int y = 0; y < matrix.Height; y++)
                for (int x = 0; x < matrix.Width; x++)
                    oBitmap.SetPixel(x, y, matrix[x, y] ? BLACK : WHITE);
            return oBitmap;
        }
    }

    /// <summary>The library's resource ids, set by the app's Resource.UpdateIdValues.</summary>
    public static class Resource
    {
        public static class Id
        {
            public static int contentFrame;
        }

        public static class Layout
        {
            public static int zxingscanneractivitylayout;
            public static int zxingscannerfragmentlayout;
        }
    }
}
