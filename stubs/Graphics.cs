// Stand-in for Android.Graphics (Bitmap, BitmapFactory, Color) and Android.Graphics.Drawables (Drawable,
// BitmapDrawable): ARGB pixels in memory, decoded by StbImageSharp and encoded by StbImageWriteSharp.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        public enum Config { Argb8888 }
        public enum CompressFormat { Jpeg, Png }

        private readonly int[] m_iaPixels;

        private Bitmap(int iWidth, int iHeight)
        {
            Width = iWidth;
            Height = iHeight;
            m_iaPixels = new int[iWidth * iHeight];
        }

        public int Width { get; }
        public int Height { get; }

        public static Bitmap CreateBitmap(int width, int height, Config config) { return new Bitmap(width, height); }

        /// <summary>A bitmap from RGBA bytes (4 a pixel).</summary>
        internal static Bitmap FromRgba(byte[] baData, int iWidth, int iHeight)
        {
            Bitmap oBitmap = new Bitmap(iWidth, iHeight);
            for (int i = 0; i < oBitmap.m_iaPixels.Length; i++)
                oBitmap.m_iaPixels[i] = baData[i * 4 + 3] << 24 | baData[i * 4] << 16 | baData[i * 4 + 1] << 8 | baData[i * 4 + 2];
            return oBitmap;
        }

        /// <summary>The ARGB colour of a pixel.</summary>
        public int GetPixel(int x, int y) { return m_iaPixels[y * Width + x]; }
        public void SetPixel(int x, int y, int color) { m_iaPixels[y * Width + x] = color; }

        /// <summary>Writes the bitmap as PNG (with alpha) or JPEG (at the quality) to the stream.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            bool bPng = format == CompressFormat.Png;
            int iComp = bPng ? 4 : 3;
            byte[] baData = new byte[m_iaPixels.Length * iComp];
            for (int i = 0; i < m_iaPixels.Length; i++)
            {
                int iColor = m_iaPixels[i];
                baData[i * iComp] = (byte)(iColor >> 16);
                baData[i * iComp + 1] = (byte)(iColor >> 8);
                baData[i * iComp + 2] = (byte)iColor;
                if (bPng)
                    baData[i * iComp + 3] = (byte)(iColor >> 24);
            }
            ImageWriter oWriter = new ImageWriter();
            if (bPng)
                oWriter.WritePng(baData, Width, Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            else
                oWriter.WriteJpg(baData, Width, Height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, quality);
            return true;
        }
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// Options has no members here and DecodeByteArray ignores it, so settings Android honours,
        /// such as inSampleSize or inJustDecodeBounds, have no effect.
        /// </summary>
        public class Options : Java.Lang.Object { }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) { return DecodeByteArray(data, offset, length, null); }

        /// <summary>Decodes BMP, PNG or JPEG data; null when it cannot (as Android does).</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            try
            {
                ImageResult oImage = ImageResult.FromMemory(data.AsSpan(offset, length).ToArray(), StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                return Bitmap.FromRgba(oImage.Data, oImage.Width, oImage.Height);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static Bitmap DecodeFile(string pathName)
        {
            try
            {
                byte[] baData = File.ReadAllBytes(pathName);
                return DecodeByteArray(baData, 0, baData.Length);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public struct Color
    {
        private readonly int m_iArgb;

        public Color(int argb) { m_iArgb = argb; }

        public int ToArgb() { return m_iArgb; }

        /// <summary>The ARGB int of the four components (0..255).</summary>
        public static int Argb(int alpha, int red, int green, int blue) { return alpha << 24 | red << 16 | green << 8 | blue; }

        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color LightGray => new Color(unchecked((int)0xFFD3D3D3));
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public interface ICallback { }

        public ICallback Callback { get; private set; }

        /// <summary>
        /// The callback is held by a strong reference in this stub, whereas Android's Drawable
        /// keeps only a weak reference to it.
        /// </summary>
        public void SetCallback(ICallback cb) { Callback = cb; }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }

        public Bitmap Bitmap { get; }
    }
}
