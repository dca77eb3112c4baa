/*
 * Finds the first pooled keyword entry, in list order, whose URL occurs anywhere inside the given
 * url and whose KeyWord equals keyword exactly.
 */
using System;
using System.Linq;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtKeyWordLevelList : PoolListBase<ModSwtKeyWordLevelItem>
    {

        public ModSwtKeyWordLevelItem GetByUrlAndKeyWord(string url, string keyword)
        {
            ModSwtKeyWordLevelItem item = new ModSwtKeyWordLevelItem();

            try
            {
                this.m_Lock.AcquireReaderLock(-1);

                // FirstOrDefault replaces the preset empty item, so no match yields null.
                item = this.m_List.Where(o => url.Contains(o.URL) && o.KeyWord == keyword).FirstOrDefault();
            }
            catch
            {
            }
            finally
            {
                this.m_Lock.ReleaseReaderLock();
            }

            return item;
        }

        public ModSwtKeyWordLevelList()
        {
            this.InitalizeLoad();
        }
    }
}
