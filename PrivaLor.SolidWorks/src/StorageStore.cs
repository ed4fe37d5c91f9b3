/*
 * Wraps an OLE IStorage so callers can list, open, create and delete its child storages and
 * streams. Each child storage becomes a new StorageStore that inherits ReadOnly and records this
 * store as ParentStore. Streams become StorageStream objects. GetFlags builds the access mode: it
 * always requests exclusive sharing and adds read-write and create as needed. Open, create and
 * delete catch exceptions and return null or false instead of throwing. Close commits a writable
 * storage, releases the COM object and runs the optional close action.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio.OLE.Interop;

namespace PrivaLor.SolidWorks
{
    public class StorageStore : IDisposable
    {
        /// <summary>
        /// closeAction runs in Close after the storage is released. Child stores and streams
        /// created by this class receive no close action.
        /// </summary>
        internal StorageStore(IStorage storage, string name, bool readOnly, StorageStore parentStore = null, Action closeAction = null)
        {
            Storage = storage;
            Name = name;
            ParentStore = parentStore;
            ReadOnly = readOnly;
            CloseAction = closeAction;
        }

        public IStorage Storage { get; private set; }
        public string Name { get; }
        public bool ReadOnly { get; }
        public StorageStore ParentStore { get; }
        private Action CloseAction { get; }

        /// <summary>
        /// Fetches one element per Next call and stops when Next reports zero fetched. Because this
        /// is an iterator, EnumElements runs only when enumeration starts, so Storage must still be
        /// open at that point.
        /// </summary>
        public IEnumerable<StorageElement> GetStorageElements()
        {
            Storage.EnumElements(0, IntPtr.Zero, 0, out var enumSTATSTG);
            uint actualCount = 1;
            while (actualCount > 0)
            {
                var enumSTATSTGArray = new STATSTG[1];
                enumSTATSTG.Next(1, enumSTATSTGArray, out actualCount);
                if (actualCount > 0)
                {
                    var current = enumSTATSTGArray[0];
                    // The 64-bit byte count is wrapped in a FileSize with
                    // MultiplicationFactorE.Binary.
                    yield return new StorageElement(current.pwcsName, (STGTY)current.type, new FileSize(current.cbSize.QuadPart, MultiplicationFactorE.Binary));
                }
            }
        }

        /// <summary>
        /// Any exception from DestroyElement, such as for a name that does not exist, becomes
        /// false.
        /// </summary>
        public bool DeleteStorageElement(string name)
        {
            try
            {
                Storage.DestroyElement(name);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A FILETIME whose two halves are both zero maps to null. Otherwise the halves are joined
        /// into one 64-bit value (high 1, low 0 gives 4294967296) and converted to local time by
        /// DateTime.FromFileTime.
        /// </summary>
        private DateTime? GetDateTime(FILETIME fileTime)
        {
            if (fileTime.dwLowDateTime > 0 || fileTime.dwHighDateTime > 0)
            {
                return DateTime.FromFileTime((long)fileTime.dwHighDateTime << 32 | fileTime.dwLowDateTime);
            }

            return null;
        }

        /// <summary>
        /// Tries to open the sub-storage first and creates it only if opening returns null. On a
        /// read-only store creation also returns null, so the result may still be null.
        /// </summary>
        public StorageStore GetOrCreateSubStorageStore(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            return GetSubStorageStore(name) ?? CreateSubStorageStore(name);
        }
        public StorageStore GetSubStorageStore(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            try
            {
                // Opens without the create flag. Any failure, such as a missing name, is caught
                // and returns null.
                Storage.OpenStorage(name, null, (uint)GetFlags(), IntPtr.Zero, 0, out var subStorage);
                return subStorage == null ? null : new StorageStore(subStorage, name, ReadOnly, this);
            }
            catch (Exception)
            {
                return null;
            }
        }
        public StorageStore CreateSubStorageStore(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            // A read-only store never creates child storages and returns null without calling into
            // COM.
            if (ReadOnly)
            {
                return null;
            }

            try
            {
                // Because the flags include STGM.CREATE, an existing element with the same name is
                // replaced by a new, empty storage.
                Storage.CreateStorage(name, (uint)GetFlags(true), 0, 0, out var subStorage);
                return subStorage == null ? null : new StorageStore(subStorage, name, ReadOnly, this);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public StorageStream GetOrCreateStream(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            // Opens the stream first and creates it only when opening returns null.
            return GetStream(name) ?? CreateStream(name);
        }
        public StorageStream GetStream(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            try
            {
                Storage.OpenStream(name, IntPtr.Zero, (uint)GetFlags(), 0, out var stream);
                // A result that is not a ComTypes IStream gives null, the same as a failure.
                return stream is System.Runtime.InteropServices.ComTypes.IStream s ? new StorageStream(s, name, ReadOnly) : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
        public StorageStream CreateStream(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            try
            {
                // With STGM.CREATE, an existing stream with this name is replaced by an empty one.
                Storage.CreateStream(name, (uint)GetFlags(true), 0, 0, out var stream);
                return stream is System.Runtime.InteropServices.ComTypes.IStream s ? new StorageStream(s, name, ReadOnly) : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Example: a writable store with create set gives SHARE_EXCLUSIVE | READWRITE | CREATE. A
        /// read-only open gives only SHARE_EXCLUSIVE, which means read access because the STGM read
        /// flag is zero.
        /// </summary>
        private STGM GetFlags(bool create = false)
        {
            var flags = STGM.SHARE_EXCLUSIVE;

            if (!ReadOnly)
            {
                flags |= STGM.READWRITE;
            }

            if (create)
            {
                flags |= STGM.CREATE;
            }

            return flags;
        }

        /// <summary>
        /// Commit runs before the release so writes are kept. Setting Storage to null makes a
        /// second Close or Dispose do nothing, so the close action runs at most once.
        /// </summary>
        public void Close()
        {
            if (Storage != null)
            {
                if (!ReadOnly)
                {
                    Storage.Commit(0);
                }

                if (Marshal.IsComObject(Storage))
                    Marshal.ReleaseComObject(Storage);
                CloseAction?.Invoke();
            }

            Storage = null;
        }
        public void Dispose() => Close();

        /// <summary>
        /// The level counts ParentStore links: a root store is level 0 and its direct child is
        /// level 1, giving for example "Sub (Level 1) [Writable]".
        /// </summary>
        public override string ToString()
        {
            var i = 0;
            var p = ParentStore;
            while (p != null)
            {
                p = p.ParentStore;
                i++;
            }

            return $"{Name} (Level {i}) [{(ReadOnly ? "Read Only" : "Writable")}]";
        }
    }
}
