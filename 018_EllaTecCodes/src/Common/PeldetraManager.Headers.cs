// Members of PeldetraManager that stand nowhere in the repo, written from their callers: the header names of the Baidu-TG
// (PELDETRA) store request that DaoBdtgServer.5 sends (store code, user nick, vendor id, the JSON parameters). The callers
// use them as key names (HTTP header names), so each holds its own name.
namespace EllaTec.Codes.Common
{
    public partial class PeldetraManager
    {
        public const string PeldetraStoreNick = "PeldetraStoreNick";
        public const string PeldetraNick = "PeldetraNick";
        public const string PeldetraUniqueVender = "PeldetraUniqueVender";
        public const string PeldetraPostDatas = "PeldetraPostDatas";
    }
}
