// The client's cache of granted functions that SettingsManage.GetPC reads (LRAuthCache is in no part of the repo).
// A licence / paid-function check stays in force: the cache holds no grant, so nothing is found for any key.
namespace SyvoNo
{
    internal static class LRAuthCache
    {
        internal static object GetPC(int authkey)
        {
            return null;
        }
    }
}
