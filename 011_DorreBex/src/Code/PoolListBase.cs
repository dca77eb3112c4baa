using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;

namespace DorreBex.Code
{
    /// <summary>
    /// The in-memory cache that AsApplication keeps three of (operators, QR-code states, webhook robots), guarded by
    /// one ReaderWriterLock. 018 has the fuller base class (Model/Mod/PoolListBase.cs, in EllaTec.exe); this one has
    /// the members 011 calls and creates its lock and list itself, since 011 uses it without a derived class.
    /// </summary>
    public class PoolListBase<T> where T : class, new()
    {
        protected ReaderWriterLock m_Lock = new ReaderWriterLock();
        protected List<T> m_List = new List<T>();

        public virtual void Add(T t)
        {
            m_Lock.AcquireWriterLock(-1);
            try { m_List.Add(t); }
            catch (Exception ex) { ErrorLog.AddErrorLog(ex, ""); }
            finally { m_Lock.ReleaseWriterLock(); }
        }

        /// <summary>The shared list itself, not a copy (as in 018).</summary>
        public List<T> GetList()
        {
            m_Lock.AcquireReaderLock(-1);
            try { return m_List; }
            finally { m_Lock.ReleaseReaderLock(); }
        }

        /// <summary>A new list of the matches; a predicate that throws gives an empty list.</summary>
        public List<T> GetListByWhere(Expression<Func<T, bool>> where)
        {
            m_Lock.AcquireReaderLock(-1);
            try { return m_List.Where(where.Compile()).ToList(); }
            catch { return new List<T>(); }
            finally { m_Lock.ReleaseReaderLock(); }
        }

        /// <summary>The first match, or null.</summary>
        public T GetItem(Expression<Func<T, bool>> where)
        {
            m_Lock.AcquireReaderLock(-1);
            try { return m_List.Where(where.Compile()).FirstOrDefault(); }
            catch { return null; }
            finally { m_Lock.ReleaseReaderLock(); }
        }

        public void Clear()
        {
            m_Lock.AcquireWriterLock(-1);
            try { m_List.Clear(); }
            finally { m_Lock.ReleaseWriterLock(); }
        }
    }
}
