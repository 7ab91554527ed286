// Stand-in for Java.IO (File, FileOutputStream, RandomAccessFile, IOException) and Java.Util (UUID, Arrays,
// Scanner) of Xamarin.Android: the same calls on the real file system through System.IO.
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Java.IO
{
    public class IOException : Exception
    {
        public IOException(string message) : base(message) { }
    }

    public class File : Java.Lang.Object
    {
        private readonly string m_sPath;

        public File(string pathname) { m_sPath = pathname; }
        public File(File parent, string child) { m_sPath = Path.Combine(parent.m_sPath, child); }

        /// <summary>
        /// Path.GetFullPath also resolves "." and ".." segments, which Java's getAbsolutePath
        /// leaves in place; there only getCanonicalPath resolves them.
        /// </summary>
        public string AbsolutePath => Path.GetFullPath(m_sPath);

        public bool Exists() { return System.IO.File.Exists(m_sPath) || Directory.Exists(m_sPath); }

        public bool Mkdirs()
        {
            if (Exists())
                return false;
            try
            {
                Directory.CreateDirectory(m_sPath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Delete()
        {
            try
            {
                if (Directory.Exists(m_sPath))
                    Directory.Delete(m_sPath);
                else if (System.IO.File.Exists(m_sPath))
                    System.IO.File.Delete(m_sPath);
                else
                    return false;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Moves the file (replacing dest, as rename(2) does); false if it cannot.</summary>
        public bool RenameTo(File dest)
        {
            try
            {
                if (Directory.Exists(m_sPath))
                    Directory.Move(m_sPath, dest.m_sPath);
                else
                    System.IO.File.Move(m_sPath, dest.m_sPath, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public class FileOutputStream : Java.Lang.Object
    {
        private FileStream m_oStream;

        public FileOutputStream(string name) { m_oStream = new FileStream(name, FileMode.Create, FileAccess.Write); }

        public void Write(byte[] buffer) { m_oStream.Write(buffer, 0, buffer.Length); }

        public void Close()
        {
            m_oStream?.Dispose();
            m_oStream = null;
        }

        protected override void Dispose(bool disposing) { Close(); }
    }

    public class RandomAccessFile : Java.Lang.Object
    {
        private FileStream m_oStream;

        public RandomAccessFile(File file, string mode)
        {
            // Any mode other than "r" opens read-write here, whereas Java accepts only r, rw, rws
            // and rwd and throws IllegalArgumentException for any other.
            bool bRead = mode == "r";
            m_oStream = new FileStream(file.AbsolutePath, bRead ? FileMode.Open : FileMode.OpenOrCreate, bRead ? FileAccess.Read : FileAccess.ReadWrite);
        }

        public long Length() { return m_oStream.Length; }

        /// <summary>Reads until the array is full; throws if the file ends first.</summary>
        public void ReadFully(byte[] b)
        {
            int iDone = 0;
            while (iDone < b.Length)
            {
                int iRead = m_oStream.Read(b, iDone, b.Length - iDone);
                // Java throws EOFException when the file ends early; this stub throws a plain
                // IOException with the message EOF.
                if (iRead <= 0)
                    throw new IOException("EOF");
                iDone += iRead;
            }
        }

        public void Close()
        {
            m_oStream?.Dispose();
            m_oStream = null;
        }

        protected override void Dispose(bool disposing) { Close(); }
    }
}

namespace Java.Util
{
    public class UUID : Java.Lang.Object
    {
        private readonly Guid m_oGuid;

        private UUID(Guid oGuid) { m_oGuid = oGuid; }

        /// <summary>A random (version 4) UUID.</summary>
        public static UUID RandomUUID() { return new UUID(Guid.NewGuid()); }

        public override string ToString() { return m_oGuid.ToString(); }
    }

    public static class Arrays
    {
        public static void Fill(int[] a, int val) { Array.Fill(a, val); }
        public static void Fill(bool[] a, bool val) { Array.Fill(a, val); }
    }

    /// <summary>Splits a text into tokens between matches of the delimiter pattern, as java.util.Scanner does.</summary>
    public class Scanner : Java.Lang.Object
    {
        private readonly string m_sSource;
        private Regex m_oDelimiter = new Regex(@"\s+");
        private int m_iPos;

        public Scanner(Java.IO.File source) { m_sSource = System.IO.File.ReadAllText(source.AbsolutePath); }
        public Scanner(string source) { m_sSource = source; }

        public Scanner UseDelimiter(string pattern)
        {
            m_oDelimiter = new Regex(pattern);
            return this;
        }

        public bool HasNext => TokenStart() < m_sSource.Length;

        public string Next()
        {
            int iStart = TokenStart();
            if (iStart >= m_sSource.Length)
                throw new InvalidOperationException("No more tokens");
            Match m = m_oDelimiter.Match(m_sSource, iStart);
            m_iPos = m.Success ? m.Index : m_sSource.Length;
            return m_sSource.Substring(iStart, m_iPos - iStart);
        }

        /// <summary>
        /// Close does nothing because the constructor has already read the whole file into a
        /// string, and unlike Java's Scanner, calls after Close still work.
        /// </summary>
        public void Close() { }

        /// <summary>Where the next token starts: past a delimiter at the current position.</summary>
        private int TokenStart()
        {
            Match m = m_oDelimiter.Match(m_sSource, m_iPos);
            return m.Success && m.Index == m_iPos ? m_iPos + m.Length : m_iPos;
        }
    }
}
