// Stand-in for the maker's Brimerel.GCMS.IO library, which is not part of this product: the
// structured-storage file and stream that this library uses, handing the work on to OpenMcdf.
using System;
using System.IO;
using Brimerel.GCMS.Win32;
using OpenMcdf;

namespace Brimerel.GCMS.IO
{
    /// <summary>
    /// A storage of a compound file: the file's root storage, or a sub-storage opened from another
    /// OLEStorage. Disposing the root writes the file and closes it.
    /// </summary>
    public class OLEStorage : IStorage, IDisposable
    {
        private readonly RootStorage m_root;
        private readonly Storage m_storage;

        /// <summary>
        /// Create makes a new file, replacing any old one; otherwise the file is opened, for
        /// writing with ReadWrite.
        /// </summary>
        public OLEStorage(string file, StgMode mode)
        {
            if ((mode & StgMode.Create) != 0)
            {
                m_root = RootStorage.Create(file);
            }
            else if ((mode & StgMode.ReadWrite) != 0)
            {
                m_root = RootStorage.Open(file, FileMode.Open);
            }
            else
            {
                m_root = RootStorage.OpenRead(file);
            }

            m_storage = m_root;
        }

        private OLEStorage(Storage storage)
        {
            m_storage = storage;
        }

        public OLEStorage OpenStorage(string name, StgMode mode)
        {
            if ((mode & StgMode.Create) != 0)
            {
                m_storage.Delete(name);
                return new OLEStorage(m_storage.CreateStorage(name));
            }

            return new OLEStorage(m_storage.OpenStorage(name));
        }

        public Stream OpenStream(string name, StgMode mode)
        {
            if ((mode & StgMode.Create) != 0)
            {
                m_storage.Delete(name);
                return m_storage.CreateStream(name);
            }

            return m_storage.OpenStream(name);
        }

        public void Dispose()
        {
            if (m_root != null)
            {
                m_root.Dispose();
            }
        }
    }

    /// <summary>
    /// A named stream of a storage. Create makes it new, replacing any old one; otherwise it is
    /// opened.
    /// </summary>
    public class OLEStream : Stream
    {
        private readonly Stream m_stream;

        public OLEStream(IStorage storage, string name, StgMode mode)
        {
            m_stream = storage.OpenStream(name, mode);
        }

        public override bool CanRead { get { return m_stream.CanRead; } }
        public override bool CanSeek { get { return m_stream.CanSeek; } }
        public override bool CanWrite { get { return m_stream.CanWrite; } }
        public override long Length { get { return m_stream.Length; } }

        public override long Position
        {
            get { return m_stream.Position; }
            set { m_stream.Position = value; }
        }

        public override void Flush()
        {
            m_stream.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return m_stream.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return m_stream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            m_stream.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            m_stream.Write(buffer, offset, count);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_stream.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
