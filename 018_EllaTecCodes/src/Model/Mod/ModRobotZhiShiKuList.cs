/*
 * Keeps an in-memory list of knowledge-base items that is guarded by a reader-writer lock and
 * filled from database rows or JSON objects. Both AddList overloads build one item per row or
 * object under the writer lock and append it to the shared base list. The JSON overload first
 * removes existing items selected by Kid, so it acts as a replace. GetList takes the reader lock
 * and returns a separate list of items not flagged IsDel. Every method swallows exceptions, so a
 * failure part-way leaves whatever items were already added.
 */
using System.Linq;

namespace EllaTec.Codes.Model.Mod
{
    public class ModRobotZhiShiKuList : PoolListBase<ModRobotZhiShiKuItem>
    {
        /// <summary>
        /// Appends one item per row and never removes existing items, so loading the same table
        /// twice stores each row twice.
        /// </summary>
        public void AddList(System.Data.DataTable dt)
        {
            ModRobotZhiShiKuItem ModRobotZhiShiKuItem;
            try
            {
                // A null or empty table returns without taking the lock, and the finally block
                // then finds no writer lock to release.
                if (!((dt == null) || (dt.Rows.Count == 0)))
                {
                    // A timeout of -1 waits indefinitely for readers and other writers to leave.
                    this.m_Lock.AcquireWriterLock(-1);
                    foreach (System.Data.DataRow DataRow in dt.Rows)
                    {
                        // Each column is converted through the ToInt, ToLong, ToBool or
                        // ToObjectString helpers; a column missing from the table throws and ends
                        // the loop, keeping the rows added before it.
                        ModRobotZhiShiKuItem = new ModRobotZhiShiKuItem() {
                            Kid = DataRow[(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(159982))].ToObjectString(),
                            Content = DataRow[(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(30964))].ToObjectString(),
                            IsOpen = DataRow[(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(107500))].ToInt(),
                            Keyword = DataRow[(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(101492))].ToObjectString(),
                            MatchType = DataRow[(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(160014))].ToInt(),
                            QuanZhong = DataRow[(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(159992))].ToInt(),
                            Title = DataRow[(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(121002))].ToObjectString(),
                            Ticks = DataRow[(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(120714))].ToLong(),
                            IsDel = DataRow[(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(160036))].ToBool(),
                            mark4 = DataRow[(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(115996))].ToObjectString()
                        };
                        base.m_List.Add(ModRobotZhiShiKuItem);
                    }
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // Checked because the lock is only taken when there is data, or an exception may
                // occur before it is acquired.
                if (this.m_Lock.IsWriterLockHeld)
                {
                    this.m_Lock.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// Replaces items: removes existing entries whose Kid is found in kidlist, then appends one
        /// item per JSON object.
        /// </summary>
        public void AddList(string kidlist, Newtonsoft.Json.Linq.JArray ja)
        {
            try
            {
                if (!((ja == null) || (ja.Count == 0)))
                {
                    this.m_Lock.AcquireWriterLock(-1);
                    // kidlist is a plain string, so this is a substring test; with kidlist
                    // "12,34", items with Kid "12", "34" or "2" are all removed. The matches are
                    // copied into a list first so that m_List is not changed while it is being
                    // enumerated.
                    System.Collections.Generic.List<ModRobotZhiShiKuItem> list = base.m_List.Where<ModRobotZhiShiKuItem>(o => kidlist.Contains(o.Kid)).ToList<ModRobotZhiShiKuItem>();
                    foreach (ModRobotZhiShiKuItem modRobotZhiShiKuItem in list)
                    {
                        this.m_List.Remove(modRobotZhiShiKuItem);
                    }

                    System.Collections.Generic.IEnumerator<Newtonsoft.Json.Linq.JToken> enumerator = ja.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            // A token that is not a JSON object fails this cast; the outer catch
                            // then ends the method with the removals done and only the earlier
                            // objects added.
                            Newtonsoft.Json.Linq.JObject JObject = (Newtonsoft.Json.Linq.JObject)enumerator.Current;
                            // Unlike the DataTable overload, IsDel is not read from the JSON, so
                            // it keeps whatever value the item is constructed with.
                            ModRobotZhiShiKuItem ModRobotZhiShiKuItem = new ModRobotZhiShiKuItem() {
                                Kid = JObject[(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(159982))].ToObjectString(),
                                Content = JObject[(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(30964))].ToObjectString(),
                                IsOpen = JObject[(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(107500))].ToInt(),
                                Keyword = JObject[(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(101492))].ToObjectString(),
                                MatchType = JObject[(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(160014))].ToInt(),
                                QuanZhong = JObject[(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(159992))].ToInt(),
                                Title = JObject[(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(121002))].ToObjectString(),
                                Ticks = JObject[(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(120714))].ToLong(),
                                mark4 = JObject[(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(115996))].ToObjectString()
                            };
                            base.m_List.Add(ModRobotZhiShiKuItem);
                        }
                    }
                    finally
                    {
                        if (enumerator != null)
                        {
                            enumerator.Dispose();
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                if (this.m_Lock.IsWriterLockHeld)
                {
                    this.m_Lock.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// Returns a new list, so callers can enumerate it without holding the lock while writers
        /// keep changing m_List.
        /// </summary>
        public System.Collections.Generic.List<ModRobotZhiShiKuItem> GetList()
        {
            // Starts as an empty list so that callers get an empty list rather than null if the
            // query throws.
            System.Collections.Generic.List<ModRobotZhiShiKuItem> result = new System.Collections.Generic.List<ModRobotZhiShiKuItem>();
            try
            {
                this.m_Lock.AcquireReaderLock(-1);
                result = base.m_List.Where<ModRobotZhiShiKuItem>(o => !o.IsDel).ToList<ModRobotZhiShiKuItem>();
            }
            catch (System.Exception)
            {
            }
            finally
            {
                this.m_Lock.ReleaseReaderLock();
            }

            return result;
        }
    }
}
