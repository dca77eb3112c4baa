/*
 * Wraps the calls to a remote binding service that load, save or update, and delete a site's
 * QR-code bindings, and that create a new guid together with its QR image. Each binding method
 * takes a JSON string and posts to the service. It returns a JSON string with success and error
 * fields, and any exception raised in its work is logged and turned into the error text.
 * SetBindInfo first uploads an inline JPEG data URL and replaces it with the stored image's
 * address. GetGuidAndQRCode passes the new guid to GetQRCodeImage, which calls GetAccessToken when
 * the shared token on PublicData is empty or expired, then converts the returned image into a JPEG
 * data URL.
 */
using TalleRel.Common;
using TalleRel.Model.Jsons.UploadImage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using TalleRel.Model.Jsons;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web;


namespace TalleRel.Dal
{
    /// <summary>
    /// All members are static; the only shared state they read or write is SystemPara.Siteid and
    /// the token and expiry pair on PublicData.Instance.
    /// </summary>
    public class DaoSetBindInfor
    {
        /// <summary>
        /// 绑定配置界面初始化数据
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string InitBindInfoFrm(string para)
        {
            string m = "";
            JObject o = new JObject();
            JObject s = new JObject();
            bool e = false;
            try
            {
                // The caller's JSON is posted as the body unchanged; the site id comes from
                // SystemPara, not from para.
                string u = "https://bindservice.example/api/Appbind.ashx?action=get&siteid=" + SystemPara.Siteid + "&sn=1";
                string d = HttpUtil.SendHttpPost(u, para);
                // An empty reply is reported as a timeout, and that message becomes the error
                // text.
                if (d.Length == 0)
                    throw new Exception("初始化数据超时");
                s = JObject.Parse(d);
                // If the reply has no success field, indexing gives null and ToString throws, so
                // the case ends in the catch block.
                bool success = Convert.ToBoolean(s["success"].ToString());
                if (success)
                {
                    e = true;
                }
                else
                {
                    m =Convert.ToString(s["error"]);
                }
            }
            catch (Exception ex)
            {
                m = ex.Message;
                MyDebug.debug("二维码初始化绑定数据异常", ex);
            }
            o.Add("success", e);
            o.Add("error", m);
            // The whole service reply is returned, even when success is false; if the call throws
            // before parsing, result stays an empty object.
            o.Add("result", s);
            return o.ToString();
        }

        /// <summary>
        /// para must carry imgurl and isadd, or indexing them throws into the catch block. The
        /// remaining fields are forwarded to the service as they are.
        /// </summary>
        public static string SetBindInfo(string para) {
            string m = "";
            JObject o = new JObject();
            JObject s = new JObject();
            bool e = false;
            try
            {
                JObject j = (JObject)JObject.Parse(para);
                string base64 = j["imgurl"].ToString();
                // Only values with this exact jpg data-URL prefix are uploaded; any other value,
                // such as an address that is already stored, passes through unchanged.
                if (base64.Contains("data:image/jpg;base64"))
                {
                    string b64 = base64.Replace("data:image/jpg;base64,", "");
                    UploadImgResult result = ServiceHelper.UploadImg(".jpg", SystemPara.Siteid, b64);

                    if (!result.success)
                    {
                        throw new Exception("存储图片失败!");
                    }
                    else
                    {
                        // The image host is the service base with its api segment swapped for
                        // cimg, followed by the relative path the upload returned.
                        base64 = "https://bindservice.example/api/".Replace("api", "cimg") + result.imgurl;
                    }
                }
                string isadd = j["isadd"].ToString();
                string u = "";
                // isadd is dropped so that it is not sent. imgurl is removed and added again so
                // the body carries the stored address instead of the base64 data.
                j.Remove("isadd");
                j.Remove("imgurl");
                j.Add("imgurl", base64);
                // "0" selects save; every other value, including an empty string, selects update.
                if (isadd == "0")
                {
                    u = "https://bindservice.example/api/appbind.ashx?action=save&siteid=" + SystemPara.Siteid + "&sn=xxxxxxxxxx";
                }
                else
                {
                    u = "https://bindservice.example/api/appbind.ashx?action=update&siteid=" + SystemPara.Siteid + "&sn=xxxxxxxxxx";
                }
                string d = HttpUtil.SendHttpPost(u, j.ToString());
                if (d.Length == 0)
                    throw new Exception("保存二维码信息超时");
                s = JObject.Parse(d);
                bool success = Convert.ToBoolean(s["success"].ToString());
                if (success)
                {
                    e = true;
                }
                else
                {
                    m = Convert.ToString(s["error"]);
                }
            }
            catch (Exception ex)
            {
                m = ex.Message;
                MyDebug.debug("存,修改 二维码信息异常", ex);
            }
            o.Add("success", e);
            o.Add("error", m);
            // Unlike the initialisation call, only success and error are returned, without the
            // service reply.
            return o.ToString();
        }
        
        /// <summary>
        /// 删除二维码配置
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string DeleteBindInfo(string para) {
            string m = "";
            JObject o = new JObject();
            JObject s = new JObject();
            bool e = false;
            try
            {
                // No site id is added here, so para alone must identify the binding to delete.
                string u = "https://bindservice.example/api/Appbind.ashx?action=del";
                string d = HttpUtil.SendHttpPost(u, para);
                if (d.Length == 0)
                    throw new Exception("删除二维码信息信息超时");
                s = JObject.Parse(d);
                bool success = Convert.ToBoolean(s["success"].ToString());
                if (success)
                {
                    e = true;
                }
                else
                {
                    m = Convert.ToString(s["error"]);
                }
            }
            catch (Exception ex)
            {
                m = ex.Message;
                MyDebug.debug("删除二维码信息异常", ex);
            }
            o.Add("success", e);
            o.Add("error", m);
            return o.ToString();
        }

        public static string GetGuidAndQRCode(string para) {
            string m = "";
            JObject o = new JObject();
            bool e = false;
            try
            {
                Guid g = Guid.NewGuid();
                //生成guid
                string s = g.ToString("n");
                JObject j = (JObject)JObject.Parse(para);
                // JObject.Add throws on a duplicate key, so para must not already contain a guid.
                j.Add("guid", s);
                //获取二维码
                string d = GetQRCodeImage(j.ToString());
                // GetQRCodeImage returns an empty string on every failure, so any failure is
                // reported here as a timeout.
                if (d.Length == 0)
                    throw new Exception("获取微信二维码超时，请重试!");
                else {
                    o.Add("guid", s);
                    o.Add("qrimage", d);
                    e = true;
                }
            }
            catch (Exception ex)
            {
                m = ex.Message;
                MyDebug.debug(" 获取活动二维码和guid异常", ex);
            }
            // On failure, guid and qrimage are absent and only error and success are present.
            o.Add("error", m);
            o.Add("success", e);
            return o.ToString();
        }
        
        /// <summary>
        /// 获取二维码
        /// </summary>
        /// <param name="para"></param>
        private static string GetQRCodeImage(object para)
        {
            string m = "";
            {
                try
                {
                    JObject s = (JObject)JObject.Parse((string)para);
                    // An empty guid short-circuits to an empty result without contacting the token
                    // or QR services.
                    if (s["guid"].ToString().Length > 0)
                    {
                        // A refresh happens when the token is empty or DateTime.Now has reached
                        // the stored expiry. If the refresh fails, the old or empty token is still
                        // sent below.
                        if (PublicData.Instance.StraccessToken == "" || DateTime.Now >= PublicData.Instance.EffecTiveTime)
                        {
                            GetAccessToken();
                        }
                        string appname = "";
                        // qrtype values "0" to "3" each choose an app name; any other value leaves
                        // appname empty.
                        if (s["qrtype"].ToString() == "0")
                        {
                            appname = "toutiao";
                        }
                        else if (s["qrtype"].ToString() == "1")
                        {
                            //抖音
                            appname = "douyin";
                        }
                        else if (s["qrtype"].ToString() == "2")
                        {
                            appname = "pipixia";
                        }
                        else if (s["qrtype"].ToString() == "3")
                        {
                            appname = "huoshan";
                        }
                        string url = " https://developer.toutiao.com/api/apps/qrcode";
                        JObject json = new JObject();
                        string path = "pages/loading/loading?scene=" + s["guid"].ToString();
                        // The whole path is URL-encoded, so its '?' and '=' are escaped as well.
                        path =HttpUtility.UrlEncode(path);
                        json.Add("access_token", PublicData.Instance.StraccessToken);
                        json.Add("path", path);
                        json.Add("appname", appname);

                        
                        // The reply stream is expected to contain image bytes; a null stream
                        // yields an empty result.
                        Stream stream= HttpUtil.PostMoths(url, json.ToString(Formatting.None));

                        if (stream == null)
                        {
                            m = "";
                        }
                        else
                        {
                            // The image is re-encoded as JPEG whatever its source format, and the
                            // same data:image/jpg prefix is added that SetBindInfo later
                            // recognises and uploads.
                            Image img = new Bitmap(stream);
                            MemoryStream ms = new MemoryStream();
                            img.Save(ms, ImageFormat.Jpeg);
                            byte[] arr = new byte[ms.Length];
                            ms.Position = 0;
                            ms.Read(arr, 0, (int)ms.Length);
                            ms.Close();
                            string base64 = "data:image/jpg;base64," + Convert.ToBase64String(arr);
                            m = base64;
                        }
                    }
                    else
                    {
                        m = "";
                    }

                }
                catch (Exception ex)
                {
                    // Only logged; m keeps whatever it held, which is an empty string unless the
                    // data URL was already built.
                    MyDebug.debug("获取微信二维码异常", ex);
                }

            }
            return m;
        }

        /// <summary>
        /// 获取access_token
        /// </summary>
        public static void GetAccessToken()
        {
            // On success the token and its expiry are stored on the shared PublicData instance. A
            // failure reply or exception is only logged and leaves the previous values in place.
            JObject json = new JObject();

            try
            {
                JObject o = new JObject();
                o.Add("siteid", SystemPara.Siteid);
                string url = "https://bindservice.example/api/AppletService.ashx?action=gettoken";
                string val = HttpUtil.SendHttpPost(url, o.ToString());
                if (val.Length == 0)
                    throw new Exception("获取 GetAccessToken超时");
                json = (JObject)JObject.Parse(val);
                bool success = Convert.ToBoolean(json["success"].ToString());
                if (success)
                {
                    PublicData.Instance.StraccessToken = json["access_token"].ToString();
                    // The expiry is parsed with Convert.ToDateTime, which uses the current
                    // culture; GetQRCodeImage compares it with DateTime.Now.
                    PublicData.Instance.EffecTiveTime = Convert.ToDateTime(json["effectivetime"].ToString());
                }
                else {
                    MyDebug.debug("获取 GetAccessToken失败" + json["error"].ToString());
                }
             
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取 GetAccessToken异常", ex);
            }

        }


    }
}
