/*
 * Sends image uploads and page checks to a remote service and wraps the replies. SaveImg takes a
 * JSON string holding a data-URI image, posts it with the site id to an upload endpoint, and
 * returns JSON with success, error and the full image URL. ShowView builds the site's publicity
 * page address and either opens it directly or asks the service whether the page exists. Both
 * methods use SystemPara.Siteid and report failures through an error string instead of throwing.
 */
using TalleRel.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace TalleRel.Dal
{
    public class DaoSaveImg
    {
        /// <summary>
        /// 保存图片至发布数据库
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string SaveImg(string para)
        {
            JObject jObject = new JObject();
            string error = "";
            string resultStr = "";
            bool success = false;
            string imgurl = "";
            try
            {
                JObject pa = (JObject)JObject.Parse(para);
                // The database field is a data URI split on its comma: element 0 is the header
                // that chooses the suffix, and element 1 is the base64 payload. Input without a
                // comma throws on the next index, and the exception message becomes the error
                // text.
                string[] pas = pa["database"].ToString().Split(',');
                //处理裁剪时生成的临时文件名
                var oldimg = pa["oldimg"].ToString();
                string Filenameoldwitha = "";
                //删除已发布的目录底图
                if (!oldimg.Equals("https://service.example/PublicityPage/model/images/huihua.png") && !oldimg.Equals("https://service.example/PublicityPage/model/images/yaoqing.png"))
                {
                    // For the two shared default images, Filenameoldwitha stays empty. Only the
                    // bare file name of any other prior image is sent to the service as oldimg.
                    Filenameoldwitha = System.IO.Path.GetFileName(oldimg);
                }
                var filename = pa["filename"].ToString();
                var imgbase64 = pas[1];
                // The suffix stays jpg when the header matches neither the JPEG nor the PNG test.
                var namesufix = "jpg";
                if (pas[0].Contains("data:image/jpeg;base64,"))
                {
                    namesufix = "jpeg";
                }
                else if (pas[0].Contains("data:image/png;base64"))
                {
                    namesufix = "png";
                }

                JObject jObject1 = new JObject();
                jObject1.Add("siteid", SystemPara.Siteid);
                jObject1.Add("filename", filename);
                jObject1.Add("namesuffix", namesufix);
                jObject1.Add("imgbase64", imgbase64);
                jObject1.Add("oldimg", Filenameoldwitha);
                JObject joImg = (JObject)JObject.Parse(HttpUtil.SendHttpPost("https://service.example/api/MnSettings.ashx?action=uppublicitypageimg", jObject1.ToString()));
                success = bool.Parse(joImg["success"].ToString());
                error = joImg["error"].ToString();
                string joImgTo = joImg["imgurl"].ToString();
                // Removing "api/" leaves the service root. A returned path such as images\a.png
                // becomes images/a.png, which is appended to that root.
                imgurl = "https://service.example/api/".Replace("api/", "") + (joImgTo.Replace(@"\", "/"));
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            // The reply always carries all three fields. After an exception, success is still
            // false and imgurl is still empty.
            jObject.Add("success", success);
            jObject.Add("error", error);
            jObject.Add("imgurl", imgurl);
            resultStr = jObject.ToString();
            return resultStr;
        }


        /// <summary>
        /// 跳转宣传页生成页面
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string ShowView(string para)
        {
            string error = "";
            JObject jObject = new JObject();
            try
            {
                //发布时显示链接
                string urlAdrress = @"https://service.example/api/".Replace("api/", @"PublicityPage/") + SystemPara.Siteid + "/index.html";

                //如果是编辑过来的，直接跳过该验证
                if (para.Equals("2"))
                {
                    // When para is "2", the page is opened with the system's default handler and
                    // no existence check is made.
                    System.Diagnostics.Process.Start(urlAdrress);
                }
                else
                {
                    //打开之前校验是否存在宣传页
                    jObject.Add("siteid", SystemPara.Siteid);
                    string jsonStr = HttpUtil.SendHttpPost("https://service.example/api/Client.ashx?action=ifexistshtmlpage", jObject.ToString());

                    JObject jObjectTo = (JObject)JObject.Parse(jsonStr);
                    // If the page exists, error stays empty and nothing is opened on this path.
                    if (!bool.Parse(jObjectTo["success"].ToString()))
                    {
                        error = "请联系管理员创建该宣传页！";
                    }
                }

            }
            catch (Exception ex)
            {
                error = ex.Message;
            }

            return  error;
        }
        


    }
}
