/*
 * Forwards an input-state notice for one chat to the matching advertising platform, and separately
 * refreshes the chat list for an app type, then may run a script. NVVqcDdSPq parses its argument
 * as JSON, reads a chat ID and an aid, finds the ModChatItem in AsApplication.ChatList and
 * branches once on its EnumAppType. Each of the five branches needs its platform's sync switch on,
 * a matching source type, a passing kijngklnOySaW8pAfn6 check on aid and a non-empty value from
 * gioMGxlY41x6BuqFI8h. The first three branches queue a payload to a Dao method on the thread
 * pool; the last two call a method with the ModSwtPoolSyncItem found in AsApplication.SwtTaskList.
 * Both methods log every exception to ErrorLog and never rethrow.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.JsonEntity.ShenMaTG;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod {
    public partial class ModSwtPoolSyncItem {

        /// <summary>
        /// Works only by side effect and returns early, without logging, when the chat ID or aid is
        /// empty, the chat is not in ChatList, or Gs1Jljl5MjOB3wZFdtF rejects
        /// vPWp1sBfXyrChah6bWT(chatItem). This is the same check KKhqf6DjaC applies to its
        /// appTypeName.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NVVqcDdSPq(object obj) {
            try {
                // Any exception from here to the end of the try, including a payload that is not
                // valid JSON, lands in the catch and is only logged.
                JObject Jo = BelnoRix.ToJObject((string)ToObjectString(obj), true);
                // Key 6546 is also the chat ID key written into the Baidu and Sogou payloads, so
                // the value read here goes out under the same name.
                string chatID = (string)ToObjectString(Jo[(string)pwYWIuBq8tRtNmqW81a(6546)]);
                var aid = (string)ToObjectString(Jo[(string)pwYWIuBq8tRtNmqW81a(134192)]);
                if (IsNullOrEmptyText(chatID) || IsNullOrEmptyText(aid)) return;
                ModChatItem chatItem = (ModChatItem)AsApplication.ChatList[chatID];
                // The null test comes first so vPWp1sBfXyrChah6bWT is never handed a missing chat.
                if (chatItem == null || !Gs1Jljl5MjOB3wZFdtF(vPWp1sBfXyrChah6bWT(chatItem))) return;
                // 百度推广
                if (KcdfMxWHJqQJm0rphSO(chatItem) == EllaTec.Codes.Model.Enum.EnumAppType.BDTG) {
                    if (PeldetraManager.IsOpenSyncInputStateToBaidu) {
                        // Only the NewZhiNengZiXun and BaiduBox sources are forwarded, and the
                        // null test keeps zODdZGKfXnBHkMUPb1a from receiving null.
                        if (zJuT5TlOPwhBFFwtFhV(chatItem) != null
                            && (zODdZGKfXnBHkMUPb1a(zJuT5TlOPwhBFFwtFhV(chatItem)) == EllaTec.Codes.Model.Enum.EnumBdtgSourceType.NewZhiNengZiXun
                                || zODdZGKfXnBHkMUPb1a(zJuT5TlOPwhBFFwtFhV(chatItem)) == EllaTec.Codes.Model.Enum.EnumBdtgSourceType.BaiduBox)) {
                            // This test on YtfNarmaRUyhvMweqFRm(chatItem) and aid guards every
                            // branch, and nothing is sent when it fails.
                            if (kijngklnOySaW8pAfn6(YtfNarmaRUyhvMweqFRm(chatItem), aid)) {
                                var freeword = string.Empty;
                                // When gioMGxlY41x6BuqFI8h returns null, freeword stays empty and
                                // the next check ends the method.
                                if (gioMGxlY41x6BuqFI8h(chatItem) != null) {
                                    freeword = (string)UU6RIOg9MiYL3q0hmeA(gioMGxlY41x6BuqFI8h(chatItem));
                                }
                                // Because the branches are else-if, returning here means no other
                                // platform is tried either.
                                if (IsNullOrEmptyText(freeword) || IsNullOrEmptyText(chatID)) return;
                                JObject json = new JObject();
                                // Newtonsoft's JObject.Add throws on a repeated property name, so
                                // each pwYWIuBq8tRtNmqW81a lookup used here must yield a distinct
                                // key.
                                json.Add((string)pwYWIuBq8tRtNmqW81a(9798), phSmlHZZZ2aAUADvvU1(chatItem));
                                json.Add((string)pwYWIuBq8tRtNmqW81a(5740), heSy3rgVCp9NYrEPEFK(chatItem));
                                json.Add((string)pwYWIuBq8tRtNmqW81a(33612), freeword);
                                json.Add((string)pwYWIuBq8tRtNmqW81a(6546), chatID);
                                // Only Baidu sends key 139902; the Sogou payload uses the same
                                // shared keys but adds 98876 in its place.
                                json.Add((string)pwYWIuBq8tRtNmqW81a(139902), oChNVUWCCceYtYZwTxA(zJuT5TlOPwhBFFwtFhV(chatItem)));
                                json.Add((string)pwYWIuBq8tRtNmqW81a(5756), (string)ToObjectString(uebUyCBaAVUE61vqYCj(chatItem)));
                                json.Add((string)pwYWIuBq8tRtNmqW81a(30964), aid);
                                json.Add((string)pwYWIuBq8tRtNmqW81a(98696), UserID);
                                // QueueUserWorkItem returns at once, and ficewQjYTG runs later on
                                // a pool thread, so its exceptions are not caught by this try.
                                ThreadPool.QueueUserWorkItem(DaoBdtgServer.ficewQjYTG, json);
                            }
                        }
                    }
                }
                // 搜狗推广
                else if (KcdfMxWHJqQJm0rphSO(chatItem) == EllaTec.Codes.Model.Enum.EnumAppType.SouGouTG) {
                    if (SoGouTGManage.IsOpenSyncInputStateToSoGou) {
                        // Only the Chat_SoGouZNZX source is forwarded.
                        if (wOaY5QZB0peyCxIOPlU(chatItem) != null
                            && aG1jLFKQ2DoAZaPt8qX(wOaY5QZB0peyCxIOPlU(chatItem)) == EllaTec.Codes.Model.Enum.EnumSoGouTG.EnumSoGouTGSourceType.Chat_SoGouZNZX) {
                            if (kijngklnOySaW8pAfn6(YtfNarmaRUyhvMweqFRm(chatItem), aid)) {
                                var freeword = string.Empty;
                                if (gioMGxlY41x6BuqFI8h(chatItem) != null) {
                                    freeword = (string)UU6RIOg9MiYL3q0hmeA(gioMGxlY41x6BuqFI8h(chatItem));
                                }
                                if (IsNullOrEmptyText(freeword) || IsNullOrEmptyText(chatID)) return;
                                JObject clone = new JObject();
                                clone.Add((string)pwYWIuBq8tRtNmqW81a(9798), phSmlHZZZ2aAUADvvU1(chatItem));
                                clone.Add((string)pwYWIuBq8tRtNmqW81a(33612), freeword);
                                clone.Add((string)pwYWIuBq8tRtNmqW81a(6546), chatID);
                                // The value comes from qSy520K3uOFPb1Qwmct on the same object
                                // whose source type was just checked.
                                clone.Add((string)pwYWIuBq8tRtNmqW81a(98876), (string)ToObjectString(qSy520K3uOFPb1Qwmct(wOaY5QZB0peyCxIOPlU(chatItem))));
                                clone.Add((string)pwYWIuBq8tRtNmqW81a(30964), aid);
                                clone.Add((string)pwYWIuBq8tRtNmqW81a(5756), (string)ToObjectString(uebUyCBaAVUE61vqYCj(chatItem)));
                                clone.Add((string)pwYWIuBq8tRtNmqW81a(98696), UserID);
                                clone.Add((string)pwYWIuBq8tRtNmqW81a(5740), heSy3rgVCp9NYrEPEFK(chatItem));
                                // Like the Baidu call, kmeQyWoGvk runs asynchronously, outside
                                // this method's catch.
                                ThreadPool.QueueUserWorkItem(DaoSoGouTGServer.kmeQyWoGvk, clone);
                            }
                        }
                    }
                }
                // 神马搜索推广
                else if (KcdfMxWHJqQJm0rphSO(chatItem) == EllaTec.Codes.Model.Enum.EnumAppType.ALiOcpcTG) {
                    if (ShenMaTGManage.IsOpenSyncInputStateToShenMa) {
                        // Only the Chat_ShenMaZNZX source is forwarded.
                        if (zrRhrgZrvBD2sbcTGK6(chatItem) != null
                            && qaXZPGKwJ5YS1ilMdKM(zrRhrgZrvBD2sbcTGK6(chatItem)) == EllaTec.Codes.Model.Enum.EnumShenMaTG.EnumShenMaTGSourceType.Chat_ShenMaZNZX) {
                            if (kijngklnOySaW8pAfn6(YtfNarmaRUyhvMweqFRm(chatItem), aid)) {
                                // The same gioMGxlY41x6BuqFI8h value the other branches call
                                // freeword is sent here as xm_token.
                                string CS_Url = string.Empty;
                                if (gioMGxlY41x6BuqFI8h(chatItem) != null) {
                                    CS_Url = (string)UU6RIOg9MiYL3q0hmeA(gioMGxlY41x6BuqFI8h(chatItem));
                                }
                                if (IsNullOrEmptyText(CS_Url) || IsNullOrEmptyText(chatID)) return;
                                // This branch sends a typed object rather than a JObject. Its
                                // keywordId is the hash code text of
                                // uebUyCBaAVUE61vqYCj(chatItem), not the ToObjectString form the
                                // other branches use, and a null value would throw into the catch.
                                ShenMaTGCSInputState CsInput = new ShenMaTGCSInputState {
                                    from = phSmlHZZZ2aAUADvvU1(chatItem),
                                    xm_token = CS_Url,
                                    xm_value = chatID,
                                    keyword = Wj5yx9KkfUoqi8WQfw1(zrRhrgZrvBD2sbcTGK6(chatItem)),
                                    URL = JeOxsRKIY5GWTMh1MWp(zrRhrgZrvBD2sbcTGK6(chatItem)),
                                    requestId = aid,
                                    keywordId = uebUyCBaAVUE61vqYCj(chatItem).GetHashCode().ToString(),
                                    userId = UserID
                                };
                                // Like the other queued calls, FZUQaeKWQl runs asynchronously,
                                // outside this method's catch.
                                ThreadPool.QueueUserWorkItem(DaoShenMaTGServer.FZUQaeKWQl, CsInput);
                            }
                        }
                    }
                }
                // 腾讯推广
                else if (KcdfMxWHJqQJm0rphSO(chatItem) == EllaTec.Codes.Model.Enum.EnumAppType.QQAdvert
                    && lTr8h4K9t5kQLVMCX9S(Wu5OECZxvM4qNU056rl(chatItem)) == EllaTec.Codes.Model.Enum.EnumTencentTG.EnumTencentTGSourceType.Chat_TencentZNZX) {
                    // The source type is tested in the else-if itself. A QQAdvert chat with
                    // another source falls through to the Bilibili test, fails on app type, and
                    // nothing is sent.
                    if (QQAdvertUtil.IsOpenSyncInputStateToTencentAdvert) {
                        if (kijngklnOySaW8pAfn6(YtfNarmaRUyhvMweqFRm(chatItem), aid)) {
                            var freeword = string.Empty;
                            if (gioMGxlY41x6BuqFI8h(chatItem) != null) {
                                freeword = (string)UU6RIOg9MiYL3q0hmeA(gioMGxlY41x6BuqFI8h(chatItem));
                            }
                            if (IsNullOrEmptyText(freeword) || IsNullOrEmptyText(chatID)) return;
                            // The task is looked up by phSmlHZZZ2aAUADvvU1(chatItem) and UserID,
                            // so it need not be this instance, and a null result sends nothing.
                            var objModSwtPoolSyncItem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList[phSmlHZZZ2aAUADvvU1(chatItem), UserID];
                            if (objModSwtPoolSyncItem != null) {
                                // Unlike the first three branches, this call runs synchronously on
                                // the calling thread, so its exceptions reach this catch.
                                HPTT12maTKiFn38BDTyK(objModSwtPoolSyncItem, freeword, chatID, KNt50VKxGUHJAyck3mb(Wu5OECZxvM4qNU056rl(chatItem)), fQZ1n6KcvF96OXseP47(Wu5OECZxvM4qNU056rl(chatItem)), aid, ToObjectString(uebUyCBaAVUE61vqYCj(chatItem)));
                            }
                        }
                    }
                }
                // B站推广
                else if (KcdfMxWHJqQJm0rphSO(chatItem) == EllaTec.Codes.Model.Enum.EnumAppType.Bilibili
                    && Vs6rxxK5u3nSybbPmEU(NYhOUjZ5uhYxa8ms9vw(chatItem)) == EllaTec.Codes.Model.Enum.EnumBilibiliTG.EnumBilibiliTGSourceType.Chat_BilibiliZNZX) {
                    // As with QQAdvert, the source type is tested in the else-if before this
                    // switch is read.
                    if (BilibiliAdvertUtil.IsOpenSyncInputStateToBilibiliAdvert) {
                        if (kijngklnOySaW8pAfn6(YtfNarmaRUyhvMweqFRm(chatItem), aid)) {
                            var freeword = string.Empty;
                            if (gioMGxlY41x6BuqFI8h(chatItem) != null) {
                                freeword = (string)UU6RIOg9MiYL3q0hmeA(gioMGxlY41x6BuqFI8h(chatItem));
                            }
                            if (IsNullOrEmptyText(freeword) || IsNullOrEmptyText(chatID)) return;
                            var objModSwtPoolSyncItem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList[phSmlHZZZ2aAUADvvU1(chatItem), UserID];
                            if (objModSwtPoolSyncItem != null) {
                                // Called with the same argument order as the QQAdvert call, but
                                // the two values come from the object returned by
                                // NYhOUjZ5uhYxa8ms9vw.
                                NYOpWKmappKulOv0GkWs(objModSwtPoolSyncItem, freeword, chatID, kKEuYxKtuZ88GfcorIb(NYhOUjZ5uhYxa8ms9vw(chatItem)), P5nbv0KOKIvYsmQgLov(NYhOUjZ5uhYxa8ms9vw(chatItem)), aid, ToObjectString(uebUyCBaAVUE61vqYCj(chatItem)));
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                // The message comes from a fixed lookup, so the log does not show which chat or
                // platform failed.
                ErrorLog.AddErrorLog(ex, (string)pwYWIuBq8tRtNmqW81a(153854));
            }
        }

        /// <summary>
        /// Runs eLDGoymafWh9LJFGhoTm over the whole ChatList, then makes one ExecuteJavaScript call
        /// only if appTypeName passes Gs1Jljl5MjOB3wZFdtF and YFwK3RBb3BWfUa3CUJH returns true for
        /// the current chat's value against appTypeName.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void KKhqf6DjaC(string appTypeName, string accountAppID) {
            try {
                // Runs before either check, so the list update happens even when no script runs.
                eLDGoymafWh9LJFGhoTm(AsApplication.ChatList, appTypeName, accountAppID);
                var isContainChatUrl = Gs1Jljl5MjOB3wZFdtF(appTypeName);
                if (isContainChatUrl == true) {
                    var currentUrl = YFwK3RBb3BWfUa3CUJH(Bh5tFOBp7nK3FohElGy(AsApplication.CurrentChatInfo), appTypeName);
                    if (currentUrl == true) {
                        // The third argument is null.
                        ExecuteJavaScript((string)pwYWIuBq8tRtNmqW81a(153942), (string)pwYWIuBq8tRtNmqW81a(13452), null);
                    }
                }
            } catch (Exception ex) {
                // The log text combines a fixed lookup with accountAppID, so failures can be
                // traced to the account.
                ErrorLog.AddErrorLog(ex, (string)lnokIdBAJbO3lZ3jmwb(pwYWIuBq8tRtNmqW81a(153984), accountAppID));
            }
        }
    }
}
