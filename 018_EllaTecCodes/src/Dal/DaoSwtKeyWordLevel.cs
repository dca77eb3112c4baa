/*
 * Parses a pipe-separated string of records, each made of space-separated URL-encoded fields, into
 * keyword-level items. The items are appended to the keyword-level list of the sync item found for
 * the given site and user. Any exception is logged rather than thrown.
 */
using System;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;


namespace EllaTec.Codes.Dal
{
    public class DaoSwtKeyWordLevel
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void InitData(string siteid, string userid, string allcusmekeywords)
        {
            try
            {
                // Returns without changes when there is no input or no sync item with a site id.
                if (string.IsNullOrEmpty(allcusmekeywords))
                    return;
                ModSwtPoolSyncItem swtItem = AsApplication.SwtTaskList.Get(siteid, userid);
                if (swtItem == null || swtItem.SiteId.IsEmpty())
                    return;
                ModSwtKeyWordLevelItem item = null;
                string[] keyrulelist = allcusmekeywords.Split('|');
                string[] detailitem;
                for (int i = 0; i < keyrulelist.Length; i++)
                {
                    // Example: "a b c 10 d|x y" adds one item with ID 0 and skips "x y", which has
                    // only two fields. IDs are split positions, so skipped records leave gaps, and
                    // fields past the fifth are ignored.
                    detailitem = keyrulelist[i].Split(' ');
                    if (detailitem.Length > 4)
                    {
                        item = new ModSwtKeyWordLevelItem
                        {
                            ID = i,
                            UrlName = HttpUtility.UrlDecode(detailitem[0]),
                            URL = HttpUtility.UrlDecode(detailitem[1]),
                            KeyWord = HttpUtility.UrlDecode(detailitem[2]),
                            Price = HttpUtility.UrlDecode(detailitem[3]).ToDecimal(),
                            Icons = HttpUtility.UrlDecode(detailitem[4])
                        };

                        // Items are appended without clearing, so entries already in the list
                        // remain.
                        swtItem.KeyWordLevelList.Add(item);

                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop, and items added before it stay in the list.
                ErrorLog.AddErrorLog(ex, FZEvalue.SwtKeyWordLevelAdd50011);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DaoSwtKeyWordLevel() { }

    }
}
