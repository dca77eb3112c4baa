/*
 * Two JavaScript-callable handlers on the Speech object each read a JSON string from the first V8
 * argument, copy some of its fields plus the current user id from PublicData into a new object,
 * and POST it as compact JSON to a path under SystemPara.WTBotUrl with a 30000 ms timeout. A reply
 * whose GetString(3162) field is non-blank leads to a message box and an error state string. A
 * reply of zero length does the same with its own message. The outcome goes back to the page as a
 * JSON object of success and state, run as script in a named frame of the owning HtmlUIForm.
 * UsingTemplate chains a check request and a second request. Updateusing sends one request and may
 * also write an operation log.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Chromium;
using Chromium.Remote.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;

namespace ZalneZo
{
  internal partial class Speech : Net.HtmlUI.JSObject
  {
    /// <summary>
    /// Sends a check request with the template id and company keys. Only if that reply has a blank
    /// GetString(3162) field does it send a second request without the keys.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void UsingTemplate(object sender, CfrV8HandlerExecuteEventArgs e)
    {
      JObject retObj = new JObject();
      bool success = false;
      string state = "";
      string body = string.Empty;
      JObject jObjBody;
      string templateId;
      string companyKeys;
      JObject checkBody;
      JObject postBody;
      string checkBodyJson;
      string postBodyJson;
      string result;
      JObject objResult;
      string postResult;
      JObject jObjResult;

      try
      {
        // With no argument, body stays empty and no JObject comes back from parsing. A missing key
        // makes the indexer return null. In either case the ToString calls below throw and the
        // catch block answers the page.
        if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
        {
          body = e.Arguments[0].ToString();
        }

        jObjBody = (JObject)JsonConvert.DeserializeObject(body);
        templateId = jObjBody[GetString(72462)].ToString();
        companyKeys = jObjBody[GetString(42026)].ToString();

        // Both bodies share the user id and template id. Only checkBody also carries companyKeys.
        checkBody = new JObject();
        postBody = new JObject();
        checkBody.Add(GetString(2848), PublicData.Instance.InitData.Userid);
        checkBody.Add(GetString(72462), templateId);
        checkBody.Add(GetString(42026), companyKeys);
        postBody.Add(GetString(2848), PublicData.Instance.InitData.Userid);
        postBody.Add(GetString(72462), templateId);
        checkBodyJson = JsonConvert.SerializeObject(checkBody, Newtonsoft.Json.Formatting.None);
        postBodyJson = JsonConvert.SerializeObject(postBody, Newtonsoft.Json.Formatting.None);

        // An empty reply string is treated as a failed call. For example, a zero-length result
        // shows the GetString(6864) message and sets state to GetString(3026).
        result = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + GetString(72472), checkBodyJson, 30000);
        if (result.Length == 0)
        {
          System.Windows.Forms.MessageBox.Show(GetString(6864));
          state = GetString(3026);
        }
        else
        {
          objResult = (JObject)JsonConvert.DeserializeObject(result);
          if (!string.IsNullOrWhiteSpace(objResult[GetString(3162)].ToString()))
          {
            System.Windows.Forms.MessageBox.Show(GetString(6894) + objResult[GetString(3180)].ToString());
            // The reply's GetString(3180) value picks the state. A match with GetString(3194) maps
            // to GetString(3212). Any other value maps to the check-specific GetString(72550).
            if (objResult[GetString(3180)].ToString() == GetString(3194))
            {
              state = GetString(3212);
            }
            else
            {
              state = GetString(72550);
            }
          }
          else
          {
            // Success is set as soon as the check passes, before the second request is sent. A
            // failure of that second request changes state but leaves success true in the reply
            // object.
            success = true;
            postResult = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + GetString(72568), postBodyJson, 30000);
            if (postResult.Length == 0)
            {
              System.Windows.Forms.MessageBox.Show(GetString(6864));
              state = GetString(3026);
            }
            else
            {
              jObjResult = (JObject)JsonConvert.DeserializeObject(postResult);
              // On an error in the second reply, the page gets a fixed JavaScript-string-encoded
              // message in addition to the final retObj script. The message is wrapped between
              // GetString(1660) and GetString(1700).
              if (!string.IsNullOrWhiteSpace(jObjResult[GetString(3162)].ToString()))
              {
                System.Windows.Forms.MessageBox.Show(GetString(6894) + jObjResult[GetString(3180)].ToString());
                if (jObjResult[GetString(3180)].ToString() == GetString(3194))
                {
                  state = GetString(3212);
                }
                else
                {
                  state = GetString(72654);
                }
                ((Net.HtmlUI.HtmlUIForm)pForm).Chromium.Browser.GetFrame(GetString(1634)).ExecuteJavaScript(GetString(1660) + System.Web.HttpUtility.JavaScriptStringEncode(GetString(72676)) + GetString(1700));
              }
            }
          }
        }

        // The reply object reuses the server's GetString(3162) and GetString(3180) key names.
        retObj.Add(GetString(3162), success);
        retObj.Add(GetString(3180), state);
        ((Net.HtmlUI.HtmlUIForm)pForm).Chromium.Browser.GetFrame(GetString(1634)).ExecuteJavaScript(GetString(72702) + retObj.ToString() + GetString(1700));
      }
      catch (System.Exception ex)
      {
        // Any failure here is logged through MyDebug, and the page gets a fixed encoded message
        // instead of retObj.
        MyDebug.debug(ex);
        ((Net.HtmlUI.HtmlUIForm)pForm).Chromium.Browser.GetFrame(GetString(1634)).ExecuteJavaScript(GetString(1660) + System.Web.HttpUtility.JavaScriptStringEncode(GetString(72746)) + GetString(1700));
      }
    }

    /// <summary>
    /// Forwards four fields from the page's JSON, plus the user id, in a single request. It uses
    /// the same empty-reply and error-field handling as UsingTemplate.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void Updateusing(object sender, CfrV8HandlerExecuteEventArgs e)
    {
      JObject retObj = new JObject();
      bool success = false;
      string state = "";
      string body = string.Empty;
      JObject jObjBody;
      string companyName;
      string agentId;
      string companyKeys;
      string pft;
      JObject postBody;
      string postBodyJson;
      string result;
      JObject objResult;

      try
      {
        if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
        {
          body = e.Arguments[0].ToString();
        }

        jObjBody = (JObject)JsonConvert.DeserializeObject(body);
        companyName = jObjBody[GetString(44372)].ToString();
        agentId = jObjBody[GetString(41994)].ToString();
        companyKeys = jObjBody[GetString(42026)].ToString();
        pft = jObjBody[GetString(37784)].ToString();

        postBody = new JObject();
        postBody.Add(GetString(2848), PublicData.Instance.InitData.Userid);
        postBody.Add(GetString(41994), agentId);
        postBody.Add(GetString(44372), companyName);
        postBody.Add(GetString(42026), companyKeys);
        postBody.Add(GetString(37784), pft);
        postBodyJson = JsonConvert.SerializeObject(postBody, Newtonsoft.Json.Formatting.None);

        result = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + GetString(72768), postBodyJson, 30000);
        if (result.Length == 0)
        {
          System.Windows.Forms.MessageBox.Show(GetString(6864));
          state = GetString(3026);
        }
        else
        {
          objResult = (JObject)JsonConvert.DeserializeObject(result);
          // The error branch picks between the shared GetString(3212) state and the
          // update-specific GetString(44690).
          if (!string.IsNullOrWhiteSpace(objResult[GetString(3162)].ToString()))
          {
            System.Windows.Forms.MessageBox.Show(GetString(6894) + objResult[GetString(3180)].ToString());
            if (objResult[GetString(3180)].ToString() == GetString(3194))
            {
              state = GetString(3212);
            }
            else
            {
              state = GetString(44690);
            }
          }
          else
          {
            success = true;
          }
        }

        // The log entry depends only on the raw body text containing GetString(72842). It is
        // written whether or not the request succeeded.
        if (body.Contains(GetString(72842)))
        {
          OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.MORENHUASHU, "");
        }

        // The result is sent through a different script prefix, GetString(72860), than the one
        // UsingTemplate uses.
        retObj.Add(GetString(3162), success);
        retObj.Add(GetString(3180), state);
        ((Net.HtmlUI.HtmlUIForm)pForm).Chromium.Browser.GetFrame(GetString(1634)).ExecuteJavaScript(GetString(72860) + retObj.ToString() + GetString(1700));
      }
      catch (System.Exception ex)
      {
        MyDebug.debug(ex);
        ((Net.HtmlUI.HtmlUIForm)pForm).Chromium.Browser.GetFrame(GetString(1634)).ExecuteJavaScript(GetString(1660) + System.Web.HttpUtility.JavaScriptStringEncode(GetString(72746)) + GetString(1700));
      }
    }
  }
}
