namespace ZalneZo
{
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using Net.HtmlUI;

    internal partial class CategoriesSpeech : JSObject
    {
        private sealed partial class al
        {
            /// <summary>
            /// Reads three fields from joPara; an absent key gives null and ToString throws,
            /// stopping the send.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void nr()
            {
                string first = joPara[Text(50400)].ToString();
                string second = joPara[Text(51980)].ToString();
                string third = joPara[Text(106448)].ToString();
                string message = string.Concat(new string[] { Text(106460), Environment.NewLine, Text(106504), (string)PublicData.Instance.InitData.Siteid, Environment.NewLine, Text(106518), first, Environment.NewLine, Text(106530), third, Environment.NewLine, Text(106544), second });
                // Trim only strips the ends, so the line breaks between the concatenated fields
                // stay intact.
                message = message.Trim();

                Newtonsoft.Json.Linq.JObject request = new Newtonsoft.Json.Linq.JObject();
                request.Add(Text(49342), Text(106558));
                Newtonsoft.Json.Linq.JObject payload = new Newtonsoft.Json.Linq.JObject();
                payload.Add(Text(41994), message);
                request.Add(Text(106558), payload);

                string response = HttpUtil.SendHttpPost(Text(106578), request.ToString(Newtonsoft.Json.Formatting.None, new Newtonsoft.Json.JsonConverter[0]), 30000);
                MyDebug.debug(string.Concat(new string[] { Text(106760), message, Environment.NewLine, Text(106780), response }));

                // DeserializeObject returns null for an empty reply and a non-object type for JSON
                // arrays or scalars; the "as" cast turns both into null, so only object replies
                // reach the field checks below.
                Newtonsoft.Json.Linq.JObject result = Newtonsoft.Json.JsonConvert.DeserializeObject(response) as Newtonsoft.Json.Linq.JObject;
                if (result == null)
                {
                    MyDebug.debug(Text(106794));
                    return;
                }
                // Comparing the status field's text against one literal is the only success path;
                // any other value falls through to the log line, which also reads a second field
                // that must be present.
                if (result[Text(106848)].ToString() == Text(45444))
                {
                    return;
                }
                MyDebug.debug(string.Concat(Text(106866), result[Text(106848)].ToString(), Text(106928), result[Text(106952)].ToString()));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void DkcQ43H8doqlVKYw0Do()
            {
                cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.g0bmN78zrLKmt();
            }

            private static string Text(int id)
            {
                return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
            }
        }

        private sealed class am
        {
            public Newtonsoft.Json.Linq.JObject joPara;

            public CategoriesSpeech ns;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public am()
            {
                cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.g0bmN78zrLKmt();
                khqdU1HOMOeL0V9L5oU(this);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void nt()
            {
                Newtonsoft.Json.Linq.JObject result = new Newtonsoft.Json.Linq.JObject();
                string status = "";
                bool flag = false;
                Newtonsoft.Json.Linq.JObject request = new Newtonsoft.Json.Linq.JObject();
                string first = joPara[Text(8114)].ToString();
                string second = joPara[Text(106968)].ToString();
                string third = joPara[Text(106988)].ToString();
                request.Add(Text(2848), (string)PublicData.Instance.InitData.Siteid);
                request.Add(Text(8114), first);
                request.Add(Text(106968), second);
                request.Add(Text(106988), third);
                string body = request.ToString(Newtonsoft.Json.Formatting.None, new Newtonsoft.Json.JsonConverter[0]);

                try
                {
                    // An empty reply returns before anything is parsed or sent to the page, so the
                    // frame script below is never run for it.
                    string response = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + Text(107018), body, 30000);
                    if (response.Length == 0)
                    {
                        MyDebug.debug(Text(6864));
                        status = Text(3026);
                        return;
                    }

                    Newtonsoft.Json.Linq.JObject reply = Newtonsoft.Json.Linq.JObject.Parse(response);
                    // bool.Parse accepts only "True" or "False" in any case; other text throws and
                    // lands in the catch below.
                    if (bool.Parse(reply[Text(3162)].ToString()))
                    {
                        // On success the method returns without notifying the embedded page; only
                        // failures are reported back.
                        return;
                    }

                    MyDebug.debug(Text(6894) + reply[Text(3180)].ToString());
                    if (reply[Text(3180)].ToString() == Text(3194))
                    {
                        status = Text(3212);
                    }
                    else
                    {
                        status = Text(44690);
                    }

                    // flag is never set true before this point, so the page always receives false
                    // here.
                    result.Add(Text(3162), flag);
                    result.Add(Text(3180), status);

                    // The frame lookup assumes pForm is an HtmlUIForm; any other form type throws
                    // InvalidCastException, which the catch logs.
                    Chromium.CfxFrame frame = ((HtmlUIForm)ns.pForm).Chromium.Browser.GetFrame(Text(1634));
                    frame.ExecuteJavaScript(Text(107144) + result + Text(1700));
                }
                catch (Exception ex)
                {
                    flag = false;
                    MyDebug.debug(Text(107204) + ex.ToString());
                }
            }

            private static string Text(int id)
            {
                return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
            }
        }
    }
}
