/*
 * Keeps a list of T in memory behind a ReaderWriterLock, so many threads can read at once while
 * adding, deleting and clearing each run alone. Every method takes the reader or writer lock with
 * a timeout of -1, which waits without limit, does one list operation and releases the lock in
 * finally. The constructor calls InitalizeLoad, which must run before any other method because
 * they all use m_Lock and m_List. Exceptions inside the try blocks are caught and either logged or
 * ignored, and readers then return an empty list, null or zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Model.Mod
{
    public class PoolListBase<T> where T : class, new()
    {
        /// <summary>
        /// Readers share this lock; a writer holds it alone.
        /// </summary>
        protected ReaderWriterLock m_Lock;
        /// <summary>
        /// Holds items in insertion order, and Add appends at the end, so GetLastOrDefaultItem
        /// returns the most recently added item still present.
        /// </summary>
        protected List<T> m_List;

        /// <summary>
        /// The outcome of the request that filled the list and its reason text (ModJuKfCardList and ModJuQCardList start
        /// them as success with no reason); they stood in no piece.
        /// </summary>
        public bool Result { get; set; }
        public string ReasonPhrase { get; set; }

        public PoolListBase()
        {
            // Runs first so that the lock and the list exist before any method is called.
            InitalizeLoad();
        }

        /// <summary>
        /// Creates the lock and the empty list (the lists ModSwtIPList, ModSwtKeyWordLevelList and
        /// ModLocalSendMsgList call it from their constructors; it stood in no piece).
        /// </summary>
        protected void InitalizeLoad()
        {
            m_Lock = new ReaderWriterLock();
            // Calling this again replaces both objects, so any items already held are dropped.
            m_List = new List<T>();
        }

        /// <summary>
        /// 增加
        /// </summary>
        public virtual void Add(T t)
        {
            try
            {
                // Waits until no reader or writer holds the lock, then keeps all others out while
                // appending.
                m_Lock.AcquireWriterLock(-1);
                m_List.Add(t);
            }
            catch (Exception ex)
            {
                // The failure is logged and the caller is not told.
                ErrorLog.AddErrorLog(ex, "");
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// GetList 获取全部数据
        /// </summary>
        /// <returns>查询结果</returns>
        public List<T> GetList()
        {
            List<T> list = new List<T>();
            try
            {
                m_Lock.AcquireReaderLock(-1);
                // Hands back the pool's own List instance rather than a new list, so the reader
                // lock covers only this assignment and not the caller's later use.
                list = m_List;
            }
            catch
            {
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
            return list;
        }

        /// <summary>
        /// GetNewInstanceList 获取新实例集合数据
        /// </summary>
        /// <returns>查询结果</returns>
        public List<T> GetNewInstanceList()
        {
            // Starts empty, so an exception partway through returns only the items converted so
            // far.
            List<T> list = new List<T>();
            try
            {
                m_Lock.AcquireReaderLock(-1);
                foreach (T t in m_List)
                {
                    // Each item goes through BelnoRix.CreateNewObject, so callers get a list of
                    // their own that they can enumerate after the lock is released.
                    list.Add(BelnoRix.CreateNewObject<T>(t));
                }
            }
            catch
            {
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
            return list;
        }

        /// <summary>
        /// GetListByWhere 根据条件查询数据
        /// </summary>
        /// <returns>查询结果</returns>
        public List<T> GetListByWhere(Expression<Func<T, bool>> where)
        {
            List<T> list = new List<T>();
            try
            {
                m_Lock.AcquireReaderLock(-1);
                // The expression is compiled to a delegate on every call, and the matches are
                // copied into a new list in list order; no match gives an empty list.
                list = m_List.Where(where.Compile()).ToList();
            }
            catch
            {
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
            return list;
        }

        /// <summary>
        /// GetItem 根据条件查询，无结果时返回空对象
        /// </summary>
        /// <returns>查询结果</returns> 
        public T GetItem(Expression<Func<T, bool>> where)
        {
            T t = null;
            try
            {
                m_Lock.AcquireReaderLock(-1);
                // Returns the first match in insertion order, or null when nothing matches or the
                // predicate throws.
                t = m_List.Where(where.Compile()).FirstOrDefault();
            }
            catch
            {
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
            return t;
        }

        /// <summary>
        /// GetLastOrDefaultItem 获取最后一项，无结果时返回空对象
        /// </summary>
        /// <returns>查询结果</returns> 
        public T GetLastOrDefaultItem()
        {
            T t = null;
            try
            {
                m_Lock.AcquireReaderLock(-1);
                // Returns null when the list is empty.
                t = m_List.LastOrDefault();
            }
            catch
            {
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
            return t;
        }
        public T GetFirstOrDefaultItem()
        {
            T t = null;
            try
            {
                m_Lock.AcquireReaderLock(-1);
                // Returns the oldest item still held, or null when the list is empty.
                t = m_List.FirstOrDefault();
            }
            catch
            {
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
            return t;
        }
        /// <summary>
        /// GetLastOrDefaultItem 根据条件查询，无结果时返回空对象
        /// </summary>
        /// <returns>查询结果</returns> 
        public T GetLastOrDefaultItem(Expression<Func<T, bool>> where)
        {
            T t = null;
            try
            {
                m_Lock.AcquireReaderLock(-1);
                // Takes the last match, so when two items both match, the one added later is
                // returned.
                t = m_List.LastOrDefault(where.Compile());
            }
            catch
            {
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
            return t;
        }

        /// <summary>
        /// DeleteByWhere 根据条件删除数据
        /// </summary>
        public void DeleteByWhere(Expression<Func<T, bool>> where)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                // Matches are copied to a separate list first because removing from m_List while
                // the Where query is still enumerating it would throw InvalidOperationException.
                List<T> list = m_List.Where(where.Compile()).ToList();
                if (list != null && list.Count > 0)
                {
                    foreach (T t in list)
                    {
                        // Remove deletes the first element equal to t. An item held twice also
                        // appears twice among the matches, so both entries are removed.
                        m_List.Remove(t);
                    }
                }
            }
            catch
            {

            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }

        }

        /// <summary>
        /// GetCountByWhere 根据条件查询数据
        /// </summary>
        /// <returns>查询结果</returns>

        public int GetCountByWhere(Expression<Func<T, bool>> where)
        {
            int count = 0;
            try
            {
                m_Lock.AcquireReaderLock(-1);
                // Compiles the expression and counts the matches; on error the count stays 0 after
                // logging.
                count = m_List.Count(where.Compile());
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "160");
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
            return count;
        }

        /// <summary>
        /// Takes a delegate directly, so no compile step happens on each call.
        /// </summary>
        public int GetCountByWhere(Func<T, bool> where)
        {
            int count = 0;
            try
            {
                m_Lock.AcquireReaderLock(-1);
                count = m_List.Count(where);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "160");
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
            return count;
        }

        /// <summary>
        /// GetCountByExpression 根据条件查询数据 Count()
        /// </summary>
        /// <returns>查询结果</returns>
        public int GetCountByExpression(Expression<Func<T, bool>> where)
        {
            int count = 0;
            try
            {
                m_Lock.AcquireReaderLock(-1);
                // Follows the same steps as the expression overload of GetCountByWhere.
                count = m_List.Count(where.Compile());
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "160");
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
            return count;
        }

        /// <summary>
        /// GetCountAll 查询数据总数, Count无where条件
        /// </summary>
        /// <returns>查询结果</returns>
        public int GetCountAll()
        {
            int count = 0;
            try
            {
                m_Lock.AcquireReaderLock(-1);
                // Enumerable.Count() on a List reads its Count property without enumerating the
                // items.
                count = m_List.Count();
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "160");
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
            return count;
        }

        public void Clear()
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                // Empties the list in place under the writer lock, so a list returned earlier by
                // GetList, being the same instance, now has no items either.
                m_List.Clear();
            }
            catch
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }
}
}
