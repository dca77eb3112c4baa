/*
 * Nested helpers of frmLRReport that drive the hosted page through JavaScript. ParameterRedirector
 * reads bIsSuccess, schedules one of two page buttons to appear after 2000 ms, and on success
 * packs PublicClass.SourceParameter and PublicClass.LandPageParameter into a string passed to
 * netDataSourceToParent in the "Modules_" frame. Each talk-type formatter turns one key/value pair
 * into a string built from string-table pieces, picking one of two pieces by whether the key is in
 * its listTalkType. The public fields must be set before the methods are called.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using Net.HtmlUI;
using Chromium;
using CymeRia.Code;
using System.Data;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CymeRia
{
    public class frmLRReport : HtmlUIForm
    {
        private sealed class ParameterRedirector
        {
            /// <summary>
            /// Execute reads this to choose its branch, so it must be assigned before Execute runs.
            /// </summary>
            public bool bIsSuccess;

            internal void Execute()
            {
                // On failure only the MButton22 element is revealed, two seconds later, and
                // nothing is sent to the frame.
                if (bIsSuccess == false)
                {
                    FormHost.hb.ExecuteJavascript("setTimeout(function(){$(\".MControl_MButton22\").show()},2000 )");
                    return;
                }
                FormHost.hb.ExecuteJavascript("setTimeout(function(){$(\".MControl_MButton21\").show()},2000 )");

                // Each pair becomes "key":"value" with both parts URL-encoded and pairs joined by
                // "&"; for example the pair a → "b c" gives "a":"b+c".
                string sourceparameter = string.Join("&", PublicClass.SourceParameter.Select(p => "\"" + HttpUtility.UrlEncode(p.Key) + "\":\"" + HttpUtility.UrlEncode(p.Value) + "\""));
                string landpageparameter = string.Join("&", PublicClass.LandPageParameter.Select(p => "\"" + HttpUtility.UrlEncode(p.Key) + "\":\"" + HttpUtility.UrlEncode(p.Value) + "\""));
                string strparameter = "{\"sourceparameter\":" + sourceparameter + ",\"landpageparameter\":" + landpageparameter + "}";
                // The frame call runs only when a frame named Modules_ exists; otherwise the built
                // parameter string is discarded.
                bool bHasNext = FormHost.hb.Chromium.Browser.GetFrame("Modules_") != null;
                if (bHasNext)
                {
                    FormHost.hb.Chromium.Browser.GetFrame("Modules_").ExecuteJavaScript("netDataSourceToParent('success'," + strparameter + ",[],[])");
                }
            }
        }

        private sealed class TalkTypeLabelFormatter
        {
            /// <summary>
            /// Keys found here select the first of the two alternative pieces; the list must be
            /// non-null before FormatTalkType is called.
            /// </summary>
            public List<int> listTalkType;

            internal string FormatTalkType(KeyValuePair<int, string> p)
            {
                // Joins fixed string-table pieces around the pair's key and value, with one piece
                // chosen by whether the key is in listTalkType.
                return string.Concat(new string[]
                {
                    Strings.StringTable.ol99ukmDA(102196),
                    p.Key.ToString(),
                    Strings.StringTable.ol99ukmDA(102214),
                    p.Value,
                    Strings.StringTable.ol99ukmDA(102238),
                    listTalkType.Contains(p.Key) ? Strings.StringTable.ol99ukmDA(5802) : Strings.StringTable.ol99ukmDA(5796),
                    Strings.StringTable.ol99ukmDA(102096)
                });
            }
        }

        private sealed class TalkTypeTagFormatter
        {
            /// <summary>
            /// Same role as in TalkTypeLabelFormatter: membership of a key here picks which
            /// alternative piece is used.
            /// </summary>
            public List<int> listTalkType;

            internal string FormatTalkType(KeyValuePair<int, string> p)
            {
                return string.Concat(new string[]
                {
                    Strings.StringTable.ol99ukmDA(102196),
                    p.Key.ToString(),
                    Strings.StringTable.ol99ukmDA(102214),
                    p.Value,
                    Strings.StringTable.ol99ukmDA(102238),
                    listTalkType.Contains(p.Key) ? Strings.StringTable.ol99ukmDA(5802) : Strings.StringTable.ol99ukmDA(5796),
                    Strings.StringTable.ol99ukmDA(102096)
                });
            }
        }

        private sealed class TalkTypeTextFormatter
        {
            /// <summary>
            /// Must be assigned before FormatTalkType, which calls Contains on it for every pair.
            /// </summary>
            public List<int> listTalkType;

            internal string FormatTalkType(KeyValuePair<int, string> p)
            {
                return string.Concat(new string[]
                {
                    Strings.StringTable.ol99ukmDA(102196),
                    p.Key.ToString(),
                    Strings.StringTable.ol99ukmDA(102214),
                    p.Value,
                    Strings.StringTable.ol99ukmDA(102238),
                    listTalkType.Contains(p.Key) ? Strings.StringTable.ol99ukmDA(5802) : Strings.StringTable.ol99ukmDA(5796),
                    Strings.StringTable.ol99ukmDA(102096)
                });
            }
        }
    }
}
