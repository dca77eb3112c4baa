/*
 * Turns codes into display text: a visitor-type index given as a string is matched to one of 37
 * color constants, and a numeric chat category ID is looked up by name in the history init data
 * held by PublicData.Instance. Both methods return a fallback value for unknown codes, and the
 * category lookup catches its own failures.
 */
using HistoryRecord.Model;
using HistoryRecord.Model.Jsons;
using System;
using Net.HtmlUI;
using System.Windows.Forms;

namespace HistoryRecord.Common
{
    public static partial class PublicClass
    {
        /// <summary>
        /// Matches the index by exact ordinal string comparison against the decimal texts "0" to
        /// "36", so variants such as "07", " 7" or "7.0" find no case; each matched case copies one
        /// Constants color field into r.
        /// </summary>
        public static string GetVisitorTypeColorByIndex(string index) {
            // Fallback result for a null index or any text outside "0" to "36"; a switch on a null
            // string matches no case and does not throw.
            var r = Constants.Empty_Word;
            // For example "3" selects color_media, while "37" falls through every case and leaves
            // r as Empty_Word.
            switch (index) {
                case "0":
                    r = Constants.color_assign;
                    break;
                case "1":
                    r = Constants.color_source;
                    break;
                case "2":
                    r = Constants.color_medium;
                    break;
                case "3":
                    r = Constants.color_media;
                    break;
                case "4":
                    r = Constants.color_href;
                    break;
                case "5":
                    r = Constants.color_device;
                    break;
                case "6":
                    r = Constants.color_area;
                    break;
                case "7":
                    r = Constants.color_browser;
                    break;
                case "8":
                    r = Constants.color_os;
                    break;
                case "9":
                    r = Constants.color_keyword;
                    break;
                case "10":
                    r = Constants.color_reportKeyword;
                    break;
                case "11":
                    r = Constants.color_lastSource;
                    break;
                case "12":
                    r = Constants.color_assignContent;
                    break;
                case "13":
                    r = Constants.color_firstSource;
                    break;
                case "14":
                    r = Constants.color_sourceType;
                    break;
                case "15":
                    r = Constants.color_utm_content;
                    break;
                case "16":
                    r = Constants.color_utm_term;
                    break;
                case "17":
                    r = Constants.color_firstHref;
                    break;
                case "18":
                    r = Constants.color_realFullHref;
                    break;
                case "19":
                    r = Constants.color_referHost;
                    break;
                case "20":
                    r = Constants.color_sessionId;
                    break;
                case "21":
                    r = Constants.color_kInfo;
                    break;
                case "22":
                    r = Constants.color_type22;
                    break;
                case "23":
                    r = Constants.color_type23;
                    break;
                case "24":
                    r = Constants.color_type24;
                    break;
                case "25":
                    r = Constants.color_type25;
                    break;
                case "26":
                    r = Constants.color_type26;
                    break;
                case "27":
                    r = Constants.color_type27;
                    break;
                case "28":
                    r = Constants.color_type28;
                    break;
                case "29":
                    r = Constants.color_type29;
                    break;
                case "30":
                    r = Constants.color_type30;
                    break;
                case "31":
                    r = Constants.color_type31;
                    break;
                case "32":
                    r = Constants.color_type32;
                    break;
                case "33":
                    r = Constants.color_type33;
                    break;
                case "34":
                    r = Constants.color_type34;
                    break;
                case "35":
                    r = Constants.color_type35;
                    break;
                case "36":
                    r = Constants.color_type36;
                    break;
            }
            return r;
        }

        /// <summary>
        /// Returns the Name of the first category in chatCategoryList whose ID equals kid, reading
        /// the list from the PublicData singleton at call time, so the init data must already be
        /// loaded for a real name to come back.
        /// </summary>
        public static string FindChatKind(int kid) {
            var res = string.Empty;
            try {
                // If no category matches, Find yields no item and reading Name on it throws; a
                // null HistoryInitData or a null list throws the same way.
                res = PublicData.Instance.HistoryInitData.chatCategoryList.Find(c => c.ID == kid).Name;
            } catch (Exception ex) {
                // Each such failure is only logged at debug level, so the caller cannot tell an
                // unknown ID apart from missing init data.
                Logger.debug("FindChatKind", ex);
            }
            // Holds string.Empty when the lookup threw; a matched category whose Name is null
            // returns null rather than an empty string.
            return res;
        }
    }
}
