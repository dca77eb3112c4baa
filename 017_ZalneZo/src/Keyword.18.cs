/*
 * Runs two jobs for a Keyword object and reports each result to a frame of owner.pForm's browser.
 * One job splits text through BaiduQieCi.GetSegmentWord. The other posts a query to
 * SystemPara.WTBotUrl. Each Run method catches its exceptions, builds a JObject with a success
 * flag, a data array and a message, and runs it as script in that frame. A failure therefore still
 * reaches the page, with success false and an empty array.
 */
using ZalneZo.Common;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Web;
using btFy13pd5uf4WC4h18;

namespace ZalneZo
{
  internal partial class Keyword : JSObject
  {
    private sealed class SegmentWordContext
    {
      public string text;
      public Keyword owner;

      internal void Run()
      {
        // msg is never assigned in this method, so the result always carries the fallback message.
        bool success = false;
        string msg = "";
        JArray words = new JArray();
        try
        {
          // If GetSegmentWord returns something other than a JArray, the cast throws. The catch
          // then leaves words as the empty array.
          words = (JArray)BaiduQieCi.GetSegmentWord(text);
          success = true;
        }
        catch (Exception ex)
        {
          MyDebug.debug(kgbOBx7BanbFa22Hp9.ol99ukmDA(113310), ex);
        }
        JObject result = new JObject();
        result[kgbOBx7BanbFa22Hp9.ol99ukmDA(3162)] = success;
        result[kgbOBx7BanbFa22Hp9.ol99ukmDA(8184)] = words;
        result[kgbOBx7BanbFa22Hp9.ol99ukmDA(3180)] = BelnoRix.IsEmpty(msg) ? kgbOBx7BanbFa22Hp9.ol99ukmDA(64644) : msg;
        // The result is serialized on one line and placed between two script fragments before it
        // runs in the named frame.
        owner.pForm.Chromium.Browser.GetFrame(kgbOBx7BanbFa22Hp9.ol99ukmDA(1634)).ExecuteJavaScript(kgbOBx7BanbFa22Hp9.ol99ukmDA(113350) + result.ToString(Formatting.None) + kgbOBx7BanbFa22Hp9.ol99ukmDA(1700));
      }
    }

    private sealed class KeywordQueryContext
    {
      public string para;
      public Keyword owner;

      internal void Run()
      {
        bool success = false;
        string msg = "";
        JArray list = new JArray();
        int total = 0;
        try
        {
          // When para does not parse, msg is set and the throw jumps to the catch, so the page
          // still receives that message.
          JObject request = BelnoRix.ToJObject(para, false);
          if (request == null)
          {
            msg = kgbOBx7BanbFa22Hp9.ol99ukmDA(113398);
            throw new Exception(kgbOBx7BanbFa22Hp9.ol99ukmDA(3180));
          }
          request[kgbOBx7BanbFa22Hp9.ol99ukmDA(2848)] = PublicData.Instance.InitData.Siteid;
          // One is subtracted after ToIntZero, so 3 is sent as 2.
          request[kgbOBx7BanbFa22Hp9.ol99ukmDA(53458)] = BelnoRix.ToIntZero(request[kgbOBx7BanbFa22Hp9.ol99ukmDA(53458)]) - 1;
          string response = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + kgbOBx7BanbFa22Hp9.ol99ukmDA(113410), request.ToString(Formatting.None), 30000);
          JObject reply = BelnoRix.ToJObject(response, false);
          if (reply != null)
          {
            success = BelnoRix.ToBool(reply[kgbOBx7BanbFa22Hp9.ol99ukmDA(3162)]);
            if (!success)
            {
              msg = BelnoRix.ToObjectString(reply[kgbOBx7BanbFa22Hp9.ol99ukmDA(3180)]);
              // One specific server message is swapped for another before it reaches the page.
              if (msg == kgbOBx7BanbFa22Hp9.ol99ukmDA(3194))
                msg = kgbOBx7BanbFa22Hp9.ol99ukmDA(3212);
            }
            else
            {
              // The list field is read as a string and parsed back into an array.
              list = BelnoRix.ToJArray(BelnoRix.ToObjectString(reply[kgbOBx7BanbFa22Hp9.ol99ukmDA(8184)]), true);
              total = BelnoRix.ToIntZero(reply[kgbOBx7BanbFa22Hp9.ol99ukmDA(53594)]);
            }
          }
        }
        catch (Exception ex)
        {
          MyDebug.debug(kgbOBx7BanbFa22Hp9.ol99ukmDA(113490), ex);
        }
        JObject result = new JObject();
        result[kgbOBx7BanbFa22Hp9.ol99ukmDA(3162)] = success;
        result[kgbOBx7BanbFa22Hp9.ol99ukmDA(8184)] = list;
        result[kgbOBx7BanbFa22Hp9.ol99ukmDA(113528)] = total;
        result[kgbOBx7BanbFa22Hp9.ol99ukmDA(3180)] = BelnoRix.IsEmpty(msg) ? kgbOBx7BanbFa22Hp9.ol99ukmDA(64644) : msg;
        owner.pForm.Chromium.Browser.GetFrame(kgbOBx7BanbFa22Hp9.ol99ukmDA(1634)).ExecuteJavaScript(kgbOBx7BanbFa22Hp9.ol99ukmDA(113552) + result.ToString(Formatting.None) + kgbOBx7BanbFa22Hp9.ol99ukmDA(1700));
      }
    }

    private sealed partial class RequestContext
    {
      public string para;
      public Keyword owner;
    }
  }
}
