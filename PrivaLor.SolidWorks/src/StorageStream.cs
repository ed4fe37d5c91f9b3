/*
 * Wraps a COM IStream so its whole content can be read as bytes or text, and bytes or encoded text
 * can be written to it. Reads and writes return false on failure instead of throwing. On a
 * read-only stream, writes return false and the commit is skipped. Close optionally commits,
 * releases the COM object, runs the close action and clears Stream so later calls skip all of
 * this.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace PrivaLor.SolidWorks
{
    public class StorageStream : IDisposable
    {
        internal StorageStream(IStream stream, string name, bool readOnly, Action closeAction = null)
        {
            Stream = stream;
            Name = name;
            ReadOnly = readOnly;
            CloseAction = closeAction;
        }

        public IStream Stream { get; private set; }
        public string Name { get; }
        public bool ReadOnly { get; }
        private Action CloseAction { get; }

        /// <summary>
        /// Returns false both when the bytes cannot be read and when decoding throws; data stays
        /// null in either case.
        /// </summary>
        public bool LoadData(Encoding encoding, out string data)
        {
            data = null;
            if (!LoadData(out var bytes))
            {
                return false;
            }

            try
            {
                data = encoding.GetString(bytes);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Sizes the buffer from the cbSize reported by Stat, seeks to the start, and reads the
        /// whole length in one call. The seek is needed because an earlier read or write leaves the
        /// position elsewhere.
        /// </summary>
        public bool LoadData(out byte[] bytes)
        {
            try
            {
                Stream.Stat(out var streamStatus, (int)Microsoft.VisualStudio.OLE.Interop.STATFLAG.STATFLAG_DEFAULT);
                bytes = new byte[streamStatus.cbSize];
                Stream.Seek(0, (int)Microsoft.VisualStudio.OLE.Interop.STREAM_SEEK.STREAM_SEEK_SET, IntPtr.Zero);
                Stream.Read(bytes, bytes.Length, IntPtr.Zero);
                return true;
            }
            catch (Exception)
            {
                bytes = null;
                return false;
            }
        }

        /// <summary>
        /// GetBytes runs outside any try block, so a null string or encoding throws instead of
        /// returning false.
        /// </summary>
        public bool WriteData(string data, Encoding encoding)
        {
            if (ReadOnly)
            {
                return false;
            }

            var bytes = encoding.GetBytes(data);
            return WriteData(bytes);
        }
        /// <summary>
        /// Writes at the stream's current position without seeking first. After LoadData that
        /// position is the end, so the new bytes are appended.
        /// </summary>
        public bool WriteData(byte[] bytes)
        {
            if (ReadOnly)
            {
                return false;
            }

            try
            {
                Stream.Write(bytes, bytes.Length, IntPtr.Zero);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Commits with default flags, and only for a writable stream.
        /// </summary>
        public void SaveData()
        {
            if (!ReadOnly)
            {
                Stream.Commit(0);
            }
        }
        /// <summary>
        /// Pass false to release the stream without committing. Setting Stream to null makes
        /// repeated Close or Dispose calls do nothing.
        /// </summary>
        public void Close(bool saveData = true)
        {
            if (Stream != null)
            {
                if (saveData)
                {
                    SaveData();
                }

                if (System.Runtime.InteropServices.Marshal.IsComObject(Stream))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(Stream);
                CloseAction?.Invoke();
            }

            Stream = null;
        }
        public void Dispose() => Close();

        public override string ToString()
        {
            return Name + " [" + (ReadOnly ? "Read Only" : "Writable") + "]";
        }
    }
}
