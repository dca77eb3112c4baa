/*
 * Keeps a list of operator state items and finds them by name, ignoring case, while holding the
 * base class's lock. SetOperatorState updates the matching item or appends a new one,
 * SetOperatorName renames the first match, and Get hands its name test to the base GetItem.
 */
using System;
using System.Data;
using System.Linq;

namespace EllaTec.Codes.Model.Mod
{
    public class ModSwtOperatorStatesList : PoolListBase<ModSwtOperatorStatesItem>
    {
        public bool SetOperatorState(string operatorName, int state, int iscurrentuserid)
        {
            var result = false;
            try
            {
                // A timeout of -1 waits without limit for the writer lock.
                m_Lock.AcquireWriterLock(-1);
                // Both names are lowercased before comparing, so a null name on either side
                // throws; the catch logs it and the method returns false.
                ModSwtOperatorStatesItem o = m_List.Where(l => (l.OperatorName).ToLower() == (operatorName).ToLower()).FirstOrDefault();
                if (o != null)
                {
                    o.States = state;
                    o.IsCurrentUserID = iscurrentuserid;
                }
                else
                {
                    // A new item gets only the name, state and flag, so its counters start at 0
                    // and ServerKind is null.
                    ModSwtOperatorStatesItem oo = new ModSwtOperatorStatesItem();
                    oo.OperatorName = operatorName;
                    oo.States = state;
                    oo.IsCurrentUserID = iscurrentuserid;
                    m_List.Add(oo);
                }
                result = true;
            }
            catch (Exception ex)
            {
                 EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex,"SetOperatorState");
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
            return result;
        }

        public void SetOperatorName(string operatorName, string operatorNameNew)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                // Only the first item whose name matches is renamed. If nothing matches, the list
                // stays the same and the caller is not told.
                for (var i = 0; i < m_List.Count; i++)
                {
                    if ((m_List[i].OperatorName).ToLower() == (operatorName).ToLower())
                    {
                        m_List[i].OperatorName = operatorNameNew;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                 EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex,"SetOperatorName");
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }

        public ModSwtOperatorStatesItem Get(string operatorname)
        {
            // Matches with the same lowercase comparison as the setters, so "Alice" finds an item
            // stored as "alice".
            return GetItem(o => o.OperatorName.ToLower() == operatorname.ToLower());
        }
    }
}
