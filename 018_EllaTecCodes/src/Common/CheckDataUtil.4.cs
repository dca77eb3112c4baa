/*
 * Turns one stored chat record into a display line for a chat history. MakeChatHtml picks a case
 * from the record kind and from which marker strings the text contains. It then strips or rewrites
 * those markers and passes the rest to MakeChatLine, which wraps it with a timestamp formatted by
 * DateTime_ToString between fixed pieces from GetString. Only kinds 1 and 31 produce output, and
 * any other kind returns an empty string. Markers are tested in a fixed order, so when a text
 * holds several, the first match in that order decides the output.
 */
using System;
using System.Linq;
using System.Security;
using System.Data.SQLite;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Web;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Common
{
    public partial class CheckDataUtil
    {
        /// <summary>
        /// NoInlining keeps the JIT from inlining this method, so it stays a separate frame. The
        /// text argument must be non-null because ToString is called before any branch. Reassigning
        /// Operator, guestname and text only changes local copies, since they are passed by value.
        /// If no branch matches, the method returns an empty string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string MakeChatHtml(int kind, object amendtime, Object text, Object Operator, Object guestname)
        {
            string result = "";
            string str = text.ToString();

            if (kind == 1)
            {
                result += MakeChatLine(amendtime, text.ToString());
            }
            else if (kind == 31)
            {
                // This supplies a default name when none is given, so the branches that splice in
                // guestname always have a value to insert.
                if (guestname == null || String.IsNullOrEmpty(guestname.ToString()))
                    guestname = GetString(489336);

                // object.Equals compares the original object, so this case matches only when text
                // equals one of the two values exactly, not when it merely contains them.
                if (object.Equals(text, GetString(143670)) || object.Equals(text, GetString(143704)))
                {
                    result += MakeChatLine(amendtime, string.Concat(GetString(489350), guestname));
                }
                else if (str.Contains(GetString(144024)))
                {
                    result += MakeChatLine(amendtime, string.Concat(GetString(489388), str.Replace(GetString(144024), "").Trim()));
                }
                else if (str.Contains(GetString(144120)))
                {
                    result += MakeChatLine(amendtime, string.Concat(GetString(489442), guestname, str.Replace(GetString(144120), "")));
                }
                else if (str.Contains(GetString(144322)))
                {
                    result += MakeChatLine(amendtime, string.Concat(GetString(489518), str.Replace(GetString(144322), "")));
                }
                else if (str.Contains(GetString(144378)))
                {
                    result += MakeChatLine(amendtime, string.Concat(GetString(144398), str.Replace(GetString(144378), "")));
                }
                else if (str.Contains(GetString(144420)))
                {
                    // The +1 offsets skip exactly one character. The name is therefore the text
                    // between the first two occurrences of the delimiter, and rest is everything
                    // after the second one. For example, if the delimiter stood at positions 3 and
                    // 9, the name would be characters 4 to 8 and rest would start at 10.
                    int index = str.IndexOf(GetString(6568));
                    int lastindex = str.IndexOf(GetString(6568), index + 1);
                    string name = str.Substring(index + 1, lastindex - index - 1);
                    string rest = str.Remove(0, lastindex + 1);
                    result += MakeChatLine(amendtime, string.Concat(GetString(144440), name, rest));
                }
                else if (str.Contains(GetString(144488)))
                {
                    result += MakeChatLine(amendtime, string.Concat(GetString(144508), str.Replace(GetString(144488), "")));
                }
                else if (str.Contains(GetString(144968)))
                {
                    // The sub-markers below are tested in order. When both markers are present,
                    // the longer check at 489546 is made first, so that replacement is the one
                    // used.
                    if (str.Contains(GetString(144988)))
                    {
                        if (str.Contains(GetString(489546)))
                            result += MakeChatLine(amendtime, str.Replace(GetString(489546), ""));
                        else
                            result += MakeChatLine(amendtime, str.Replace(GetString(144988), ""));
                    }
                    else if (str.Contains(GetString(145034)))
                    {
                        result += MakeChatLine(amendtime, str.Replace(GetString(145034), ""));
                    }
                    else if (str.Contains(GetString(145090)))
                    {
                        result += MakeChatLine(amendtime, str.Replace(GetString(145090), ""));
                    }
                    else if (str.Contains(GetString(145138)))
                    {
                        // All three markers are removed in sequence, and whatever remains becomes
                        // the line's content.
                        result += MakeChatLine(amendtime, str.Replace(GetString(145138), "").Replace(GetString(145184), "").Replace(GetString(145202), ""));
                    }
                    else if (str.Contains(GetString(145320)))
                    {
                        // This case builds the line itself instead of calling MakeChatLine. It
                        // uses its own fixed pieces, which put the operator name before the
                        // timestamp and the text.
                        text = str.Replace(GetString(145320), "").Replace(GetString(145362), "");
                        string content = Convert.ToString(text);
                        // If the remaining content carries the marker 145382, that marker is
                        // dropped and the operator becomes the robot name. Otherwise the operator
                        // is the automatic-message name.
                        if (!String.IsNullOrEmpty(content) && content.Contains(GetString(145382)))
                        {
                            text = content.Replace(GetString(145382), "");
                            Operator = TG360Manager.TG360ZNZXRobotZhiNengKFMsgName;
                        }
                        else
                        {
                            Operator = TG360Manager.TG360ZNZXAutoMsgName;
                        }
                        // string.Concat treats the null entries from the conditional expressions
                        // as empty strings, so a missing operator or text leaves a gap rather than
                        // throwing.
                        result = string.Concat(new string[]
                        {
                            result,
                            GetString(489608),
                            Operator != null ? Operator.ToString() : null,
                            GetString(489674),
                            DateTime_ToString(amendtime, GetString(132184)),
                            GetString(489688),
                            text != null ? text.ToString() : null,
                            GetString(131458)
                        });
                    }
                    else if (str.Contains(GetString(145628)))
                    {
                        result += MakeChatLine(amendtime, str.Replace(GetString(145628), "").Replace(GetString(145674), ""));
                    }
                    else if (!str.Contains(GetString(145752)))
                    {
                        if (str.Contains(GetString(148074)))
                        {
                            string info = string.Empty;
                            string data = str.Replace(GetString(148074), "");
                            if (!String.IsNullOrEmpty(data))
                            {
                                // The fourth pipe-separated field is used. For example, "a|b| c |d
                                // |e" splits into five parts, and info becomes "d". With fewer
                                // than four fields, info stays empty and nothing is appended.
                                string[] parts = data.Split(new char[] { '|' });
                                if (parts != null && parts.Length > 3)
                                    info = parts[3].Trim();
                            }
                            if (!String.IsNullOrEmpty(info))
                                result += MakeChatLine(amendtime, info);
                        }
                        else if (str.Contains(GetString(148130)))
                        {
                            string info = string.Empty;
                            string data = str.Replace(GetString(148130), "");
                            if (!String.IsNullOrEmpty(data))
                            {
                                // The second pipe-separated field is used. For example, "x| y "
                                // gives "y". A text with no pipe leaves info empty, and no line is
                                // added.
                                string[] parts = data.Split(new char[] { '|' });
                                if (parts != null && parts.Length > 1)
                                    info = parts[1].Trim();
                            }
                            if (!String.IsNullOrEmpty(info))
                                result += MakeChatLine(amendtime, info);
                        }
                        else if (!str.Contains(GetString(148182)))
                        {
                            // This is the fallback for the outer marker. Only that marker is
                            // removed, and the rest is shown as is.
                            result += MakeChatLine(amendtime, str.Replace(GetString(144968), ""));
                        }
                    }
                }
                else if (str.Contains(GetString(129790)))
                {
                    // The outer marker alone is not enough here. A line is added only when the
                    // inner marker is also present.
                    if (str.Contains(GetString(489800)))
                        result += MakeChatLine(amendtime, str.Replace(GetString(489800), ""));
                }
                else if (str.StartsWith(GetString(148438)))
                {
                    // The notice prefixes came from helpers that stand nowhere (texts out of the repo): placeholders made from their names.
                    result += MakeChatLine(amendtime, string.Concat("#StartNoticePrefix", DateTime.Now));
                }
                else if (str.Contains(GetString(148510)))
                {
                    // The trimmed remainder decides between the two notice forms. An empty
                    // remainder selects the default form without a name.
                    string name = str.Replace(GetString(148510), "").Trim();
                    if (!String.IsNullOrEmpty(name))
                        result += MakeChatLine(amendtime, string.Concat("#InfoNoticePrefix", DateTime.Now, name));
                    else
                        result += MakeChatLine(amendtime, string.Concat("#DefaultNoticePrefix", DateTime.Now));
                }
            }

            return result;
        }

        /// <summary>
        /// The timestamp uses the same format key, 132184, as the operator branch in MakeChatHtml,
        /// so both paths render time the same way.
        /// </summary>
        private static string MakeChatLine(object amendtime, string content)
        {
            return string.Concat(new string[]
            {
                GetString(137510),
                DateTime_ToString(amendtime, GetString(132184)),
                GetString(137554),
                content,
                GetString(137582)
            });
        }
    }
}
