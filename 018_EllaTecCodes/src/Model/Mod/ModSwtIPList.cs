// ConvertTo stands in part 006 (ObdaNor, referenced): its IP, time and text conversions.
using ConvertTo = ObdaNor.ConvertTo;
using System.Linq;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Model.Mod
{
    public class ModSwtIPList : PoolListBase<ModSwtIPItem>
    {

        /// <summary>
        /// Returns the first item whose Lng equals lng and whose inclusive range IP1..IP2 holds the
        /// address as converted by ConvertTo.IpToInt, or null when none matches.
        /// </summary>
        public ModSwtIPItem GetIPItemByIPAndLng(string ip, string lng)
        {
            ModSwtIPItem iPItem = null;

            try
            {
                this.m_Lock.AcquireReaderLock(-1);
                long intip = ConvertTo.IpToInt(ip);
                // Items are tested in list order, so overlapping ranges resolve to the earliest
                // one.
                iPItem = this.m_List.Where(o => o.Lng == lng && o.IP1 <= intip && o.IP2 >= intip).FirstOrDefault();
            }
            catch
            {
            }
            finally
            {
                this.m_Lock.ReleaseReaderLock();
            }

            return iPItem;
        }

        public ModSwtIPList()
        {
            this.InitalizeLoad();
        }
    }
}
