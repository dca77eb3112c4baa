/*
 * Uploads a base64 image to a remote service for the current site and opens or checks that site's
 * publicity page. SaveImg parses a JSON request holding a data URL, a target file name and the
 * previous image URL, posts them with the site id to an upload endpoint, and rewrites the reply as
 * JSON with success, error and imgurl. ShowView either opens the site's page in the default
 * browser or asks the service whether that page exists. Both methods catch every exception and
 * return its message rather than throwing.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;

namespace TalleRel.Dal
{
    public class DaoSaveImg
    {

        /// <summary>
        /// Whatever happens, the result is a JSON string with success, error and imgurl; on an
        /// exception success stays false and error carries the exception message.
        /// </summary>
        public static String SaveImg(String para)
        {
            String imgurl = "";
            Boolean b = false;
            String msg = "";

            JObject returnData = new JObject();
            try
            {
                JObject paraJson = (JObject)JObject.Parse(para);
                // Splitting a data URL such as "data:image/png;base64,iVBOR..." on commas gives
                // the header at index 0 and the payload at index 1; with no comma, reading index 1
                // throws and is reported through the catch.
                String[] database = paraJson["database"].ToString().Split(',');
                String oldimg = paraJson["oldimg"].ToString();

                JObject objPara = new JObject();

                String oldfilename = "";
                //海报、邀请函宣传示例图片不作为旧图片
                if (!oldimg.Equals("https://service.example/PublicityPage/model/images/huihua.png") && !oldimg.Equals("https://service.example/PublicityPage/model/images/yaoqing.png"))
                {
                    // Only the file name is sent, so ".../images/abc.png" becomes "abc.png"; the
                    // two sample images leave it empty.
                    oldfilename = System.IO.Path.GetFileName(oldimg);
                }

                String filename = paraJson["filename"].ToString();
                String imgbase64 = database[1];

                // Stays "jpg" when the header names neither jpeg nor png.
                String namesuffix = "jpg";
                if (database[0].Contains("data:image/jpeg;base64,"))
                {
                    namesuffix = "jpeg";
                }
                else if (database[0].Contains("data:image/png;base64"))
                {
                    namesuffix = "png";
                }

                objPara.Add("siteid", JToken.FromObject(Common.SystemPara.Siteid));
                objPara.Add("filename", JToken.FromObject(filename));
                // 文件后缀名
                objPara.Add("namesuffix", JToken.FromObject(namesuffix));
                // 文件内容编码
                objPara.Add("imgbase64", JToken.FromObject(imgbase64));
                // 旧图片文件名
                objPara.Add("oldimg", JToken.FromObject(oldfilename));

                String returnstr = Common.HttpUtil.SendHttpPost("https://service.example/api/MnSettings.ashx?action=uppublicitypageimg", objPara.ToString());

                JObject returnJobject = (JObject)JObject.Parse(returnstr);

                b = Boolean.Parse(returnJobject["success"].ToString());
                msg = returnJobject["error"].ToString();
                imgurl = "https://service.example/" + returnJobject["imgurl"].ToString().Replace("\\", "/");
            }
            catch (Exception ex) { msg = ex.Message; }
            // Built after the try so a reply exists even when parsing or the request failed.
            returnData.Add("success", JToken.FromObject(b));
            returnData.Add("error", JToken.FromObject(msg));
            returnData.Add("imgurl", JToken.FromObject(imgurl));
            return returnData.ToString();

        }

        /// <summary>
        /// Returns an empty string after opening the page or when the service reports that it
        /// exists; otherwise a message. A null para throws at Equals and its message is returned.
        /// </summary>
        public static String ShowView(String para)
        {
            String mess = "";

            try
            {
                String url = "https://service.example/PublicityPage/" + Common.SystemPara.Siteid + "/index.html";

                Boolean ShowType = para.Equals("2");//如果值为2 则打开宣传页 否则检查宣传页是否存在
                if (ShowType)
                {
                    System.Diagnostics.Process.Start(url);
                }
                else
                {
                    JObject OwnJson = new JObject();

                    OwnJson.Add("siteid", JToken.FromObject(Common.SystemPara.Siteid));

                    String returnstr = Common.HttpUtil.SendHttpPost("https://service.example/api/Client.ashx?action=ifexistshtmlpage", OwnJson.ToString());

                    JObject returnJobject = (JObject)JObject.Parse(returnstr);
                    // True when the service answers success false, meaning no page exists for this
                    // site.
                    bool isre = !Boolean.Parse(returnJobject["success"].ToString());

                    if (isre)
                    {
                        mess = "请联系管理员创建该宣传页！";
                    }
                }
            }

            catch (Exception ex) { mess = ex.Message; }
            return mess;
        }


    }
}
