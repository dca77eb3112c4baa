/*
 * Exchanges system-level settings with a remote server over HTTP and reports each outcome as a
 * JObject holding a numeric "status" code. Both methods build a wwHttp request carrying the
 * "vcode" serial from PublicData. They form the URL from the server URL plus a save or load path,
 * add vcode to the query in CDN mode, and fill its first placeholder with the site ID minus its
 * first three characters. The reply is judged by its "result" header, and loading also parses the
 * body into a "data" object. Exceptions become the highest status code instead of propagating.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using IxreDor.Common;
using System.Web;
using System.IO;
using HistoryRecord.Common.Http;

namespace IxreDor.BusinessLogic
{
  public class SettingManage
  {
    //保存设置
    /// <summary>
    /// 保存系统级设置
    /// </summary>
    /// <param name="settings"></param>
    /// <returns>0,成功;3,请求失败;4,保存失败;5,异常</returns>
    public JObject SaveSettings(JObject settings)
    {
      JObject res = new JObject();

      try
      {
        wwHttp http = new wwHttp();
        http.PostMode = 2;
        http.KeepAlive = true;
        http.AddPostKey("vcode", PublicData.Instance.InitData.sn);
        foreach (JProperty item in settings.Properties())
        {
          //keys containing '|' are decoded before being posted
          if (HttpUtility.UrlDecode(item.Name).Split('|').Length > 1)
          {
            string key = HttpUtility.UrlDecode(item.Name);
            string val = item.Value.ToString();
            // The decoded name is posted in place of the encoded one; the value is posted
            // unchanged.
            http.AddPostKey(key, item.Value.ToString());
          }
          else
          {
            http.AddPostKey(item.Name, item.Value.ToString());
          }
        }
        string url = PublicData.Instance.InitData.Swt_ServerURL;
        url += SystemPara.Save_URL + (PublicClass.CDNMode ? "?vcode=" + PublicData.Instance.InitData.sn : "");
        // A site ID shorter than three characters makes Remove throw, which ends up as status 5.
        http.GetUrl(string.Format(url, PublicData.Instance.InitData.WebSiteID.Remove(0, 3)));
        if (http.Error)
        {
          res.Add("status", 3);

          return res;
        }

        string head = http.Headers["result"];

        // A missing header yields null, and null compares unequal to "ok", so it gives status 4.
        if (string.Compare(head, "ok") == 0)
        {
          res.Add("status", 0);
        }
        else
        {
          res.Add("status", 4);
        }
      }
      catch (Exception)
      {
        res.Add("status", 5);
      }

      return res;
    }

    /// <summary>
    /// 获取系统级设置
    /// </summary>
    /// <param name="keys">要获取的设置项</param>
    /// <param name="act">请求类型,为空时使用默认值</param>
    /// <returns>0,成功;3,获取失败;4,返回内容为空;5,返回格式错误;6,异常</returns>
    public JObject GetSettings(List<string> keys, string act)
    {
      JObject res = new JObject();

      try
      {
        wwHttp http = new wwHttp();
        http.PostMode = 2;
        http.KeepAlive = true;
        http.AddPostKey("vcode", PublicData.Instance.InitData.sn);
        if (keys != null && keys.Count > 0)
        {
          for (int i = 0; i < keys.Count; i++)
          {
            if (HttpUtility.UrlDecode(keys[i]).Split('|').Length > 1)
            {
              // The caller's list is overwritten with the decoded key, so the response lines below
              // are matched against decoded names.
              keys[i] = HttpUtility.UrlDecode(keys[i]);
              http.AddPostKey(keys[i], "");
            }
            else
            {
              http.AddPostKey(keys[i], "");
            }
          }
        }
        string url = PublicData.Instance.InitData.Swt_ServerURL;
        url += SystemPara.Load_URL + (PublicClass.CDNMode ? "?vcode=" + PublicData.Instance.InitData.sn : "");
        // When act is null or empty, "s" fills the second placeholder.
        var resStream = http.GetUrlStream(string.Format(url, PublicData.Instance.InitData.WebSiteID.Remove(0, 3), string.IsNullOrEmpty(act) ? "s" : act));
        if (http.Error)
        {
          res.Add("status", 3);

          return res;
        }

        string head = http.Headers["result"];

        if (string.Compare(head, "system.setting.list") == 0)
        {
          MemoryStream ms1 = http.jieya_Stream(resStream, false);
          if (ms1.Length > 0)
          {
            StreamReader read = new StreamReader(ms1);
            string line;
            JObject data = new JObject();
            while ((line = read.ReadLine()) != null)
            {
              string[] lineTxt = line.Split(' ');
              // The first space-separated token is the key and the second is its URL-encoded
              // value. For example, "a|b x%20y" with key "a|b" gives data["a|b"] = "x y". A null
              // keys list, a matching line with no space, or a key repeated in the response
              // throws, which gives status 6.
              if (keys.Contains(lineTxt[0]))
              {
                string key = "";
                key = lineTxt[0];
                data.Add(key, System.Web.HttpUtility.UrlDecode(lineTxt[1]));
              }
            }
            res.Add("status", 0);
            res.Add("data", data);
          }
          else
          {
            // Unlike the other failure branches, this one returns immediately.
            res.Add("status", 4);
            return res;
          }
        }
        else
        {
          res.Add("status", 5);
        }
      }
      catch (Exception)
      {
        res.Add("status", 6);
      }

      return res;
    }
  }
}
