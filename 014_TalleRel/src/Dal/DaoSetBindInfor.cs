/*
 * Manages QR-code binding records through a remote HTTP service and builds WeChat mini-program
 * codes for new bindings. Each public method posts JSON and treats an empty reply as a timeout. It
 * then reads the reply's success flag and error text and returns its own JSON string with success
 * and error, catching every exception instead of throwing. GetGuidAndQRCode creates a fresh guid
 * and asks GetQRCodeImage for a code image whose scene is that guid. GetQRCodeImage reuses the
 * access token cached in PublicData.Instance and calls GetAccessToken first when that token is
 * empty or expired. SetBindInfo accepts either an existing image URL or a base64 data URI,
 * uploading the data URI before saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Data;

using System.Data.SQLite;
using TalleRel.Common;
using TalleRel.Model;
using TalleRel.Model.Jsons;
using TalleRel.Model.Jsons.UploadImage;
using System.IO;
using System.Drawing;
using Newtonsoft.Json;


namespace TalleRel.Dal
{
    /// <summary>
    /// Holds only static helpers; the one piece of shared state they touch is the token and expiry
    /// kept in PublicData.Instance.
    /// </summary>
    public class DaoSetBindInfor
    {
        /// <summary>
        /// 初始化绑定信息
        /// </summary>
        public static string InitBindInfoFrm(string para)
        {
            // With these defaults a failure returns success false and the exception or server
            // error text. The result field holds the last parsed reply, or an empty object if the
            // reply was never parsed.
            bool success=false;
            string error="";
            JObject objResult=new JObject();
            JObject objJson=new JObject();
            JArray objArray;
            string sJosn="";
            try{
                 string url = "https://service.example/api/Appbind.ashx?action=get&siteid=" + SystemPara.Siteid+"&sn=1";
                 string strJosn= HttpUtil.SendHttpPost(url, para);

                // An empty reply body is reported as a timeout message rather than passed to the
                // parser.
                bool re = strJosn.Length == 0;
                if (re) {
                     throw new Exception("初始化数据超时");
                }
                 objJson    = (JObject)JObject.Parse(strJosn);
                 bool def   = Convert.ToBoolean(objJson["success"].ToString());
                 if(def){
                    objArray   = (JArray)JArray.Parse(objJson["list"].ToString());
                    // The list is re-sorted by createtime compared as strings, largest first. With
                    // a format such as yyyy-MM-dd HH:mm:ss, this puts the newest record first.
                    objJson["list"]=new JArray(objArray.OrderByDescending(obj=>(string)obj["createtime"]));
                    success    = true;
                 }else{
                    error = Convert.ToString(objJson["error"]);
                 }

            }catch(Exception e){
                error=e.Message;
                MyDebug.debug("二维码初始化绑定数据异常",e);
            }
            objResult.Add("success",success);
            objResult.Add("error",error);
            objResult.Add("result",objJson);
            sJosn=objResult.ToString();
            return sJosn;
        }

        /// <summary>
        /// 修改二维码绑定信息
        /// </summary>
        public static string SetBindInfo(string para)
        {
            bool success=false;
            string error="";
            JObject objJsonResult=new JObject();;
            JObject objJson=new JObject();
            string sJosn="",strJosn="",url="",imgPath="";
            bool isAdd=false,hasNewImg=false,bl=false;
            UploadImgResult uploadResult;
            try{
                 JObject obj=(JObject)JObject.Parse(para);
                // A missing imgurl key makes ToString run on null, and the catch turns that
                // exception into the returned error text.
                imgPath=obj["imgurl"].ToString();
                // GetQRCodeImage produces this same jpg data-URI prefix. Any other value is
                // treated as an already stored image URL and passed on unchanged.
                hasNewImg=imgPath.Contains("data:image/jpg;base64");
                if(hasNewImg){//本次上传了新图片
                    string b64Str=imgPath.Replace("data:image/jpg;base64,","");//去掉头部信息
                    uploadResult=ServiceHelper.UploadImg(".jpg", SystemPara.Siteid,b64Str);
                    bool re= !uploadResult.success;
                    if (re) {
                        throw new Exception("存储图片失败!");
                    }
                    imgPath = "https://service.example/api/".Replace("api", "cimg") + uploadResult.imgurl;
                }
                // An isadd value of "0" selects the save action; any other value selects update.
                isAdd=obj["isadd"].ToString().Equals("0");
                url="";
                // isadd is dropped so it is not posted. imgurl is removed and re-added so the
                // posted record carries the stored URL instead of the base64 data.
                obj.Remove("isadd");
                obj.Remove("imgurl");
                obj.Add("imgurl",Convert.ToString(imgPath));

                if (isAdd){
                    url = "https://service.example/api/appbind.ashx?action=save&siteid=" + SystemPara.Siteid+"&sn=xxxxxxxxxx";
                }else{
                    url = "https://service.example/api/appbind.ashx?action=update&siteid=" + SystemPara.Siteid+"&sn=xxxxxxxxxx";
                }
                strJosn=HttpUtil.SendHttpPost(url, obj.ToString());

                bl= strJosn.Length==0;
                if(bl){
                    throw new Exception("保存二维码信息超时");
                }

                 objJsonResult   = (JObject)JObject.Parse(strJosn);
                 bool ok= Convert.ToBoolean(objJsonResult["success"].ToString());
                 if(ok){
                    success   = true;
                 }else{
                    error = Convert.ToString(objJsonResult["error"]);
                 }

            }catch(Exception e){
                error=e.Message;
                MyDebug.debug("存,修改 二维码信息异常",e);
            }
            // Only success and error go back to the caller; the server's reply in objJsonResult is
            // not returned.
            objJson.Add("success",success);
            objJson.Add("error",error);
            sJosn=objJson.ToString();
            return sJosn;
        }

        /// <summary>
        /// 删除绑定信息
        /// </summary>
        public static string DeleteBindInfo(string para)
        {
            bool success=false;
            string error="";
            JObject objJson=new JObject();;
            string sJosn="";
           
            try{
                // The incoming para is forwarded unchanged as the delete request body, so it must
                // already identify the record to remove.
                string url="https://service.example/api/Appbind.ashx?action=del";
                string strJosn    = HttpUtil.SendHttpPost(url, para);
                bool bl= strJosn.Length==0;
                if(bl){
                    throw new Exception("删除二维码信息信息超时");
                }

                objJson   = (JObject)JObject.Parse(strJosn);
                bool re= Convert.ToBoolean(objJson["success"].ToString());
                 if(re){
                    success   = true;
                 }else{
                    error =Convert.ToString(objJson["error"]);
                 }

            }catch(Exception e){
                error=e.Message;
                MyDebug.debug("删除二维码信息异常",e);
            }
            // objJson is replaced here so the parsed server reply is not returned, leaving just
            // success and error.
            objJson=new JObject();;
            objJson.Add("success",success);
            objJson.Add("error",error);
            sJosn=objJson.ToString();
            return sJosn;
        }

        /// <summary>
        /// 获取二维码图片和guid
        /// </summary>
        public static string GetGuidAndQRCode()
        {
            string error="";
            JObject objResult=new JObject();
            bool success=false;
            try{
                 Guid guid=Guid.NewGuid();
                // Format "n" gives 32 hex digits without hyphens, and the same string is both
                // returned as guid and embedded as the code's scene.
                string guidStr   = guid.ToString("n");
               
                string base64= GetQRCodeImage(guidStr);
                 // GetQRCodeImage returns an empty string for every kind of failure, so any
                 // failure there is reported with this timeout message.
                 bool bl= base64.Length==0;
                if(bl){
                    throw new Exception("获取微信二维码超时，请重试!");
                }

                objResult.Add("guid",Convert.ToString(guidStr));

                objResult.Add("qrimage",Convert.ToString(base64));
                 success=true;
               
            }catch(Exception e){
                error=e.Message;
                MyDebug.debug(" 获取活动二维码和guid异常",e);
            }
            objResult.Add("error",Convert.ToString(error));
            objResult.Add("success",success);
            string json=objResult.ToString();
            return json;
        }

        /// <summary>
        /// 获取二维码图片 小程序调用，带有参数的
        /// </summary>
        private static string GetQRCodeImage(object guid)
        {
            // The method returns a data:image/jpg;base64 URI. It returns an empty string when the
            // guid text is empty, the response stream is null, or any step throws.
            string value = "";
            try
            {
                var result = guid.ToString().Length > 0;

                if (result)
                {
                    //需要重新获取token
                    if (PublicData.Instance.StraccessToken == ""
                        || DateTime.Now >= PublicData.Instance.EffecTiveTime)
                    {
                        // The token is refreshed when none is cached or the cached expiry has
                        // passed. If the refresh fails, the old or empty token is still used in
                        // the request below.
                        GetAccessToken();
                    }

                    var url = "https://api.weixin.qq.com/wxa/getwxacodeunlimit?access_token=" + PublicData.Instance.StraccessToken;
                    var responseStr = new JObject();

                    // The guid travels as the only field, scene, in a compact JSON body posted to
                    // the WeChat endpoint.
                    responseStr.Add("scene", Convert.ToString(guid));//通过scene进行传值
                    Stream stream = HttpUtil.PostMoths(url, responseStr.ToString(Formatting.None));

                    if (stream != null)
                    {
                        // The returned image is decoded and re-encoded as JPEG so that the jpg
                        // prefix added below matches the bytes.
                        Bitmap image = new Bitmap(stream);

                        MemoryStream ms = new MemoryStream();
                        image.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);

                        var length = ms.Length;
                        // Save leaves the stream position at the end, so it is rewound before all
                        // length bytes are copied into the buffer.
                        ms.Position = 0;

                        byte[] buffer = new byte[length];
                        ms.Read(buffer, 0, (int)length);
                        ms.Close();
                        var base64str = Convert.ToBase64String(buffer);
                        var data = "data:image/jpg;base64," + base64str;
                        value = data;
                    }
                    else
                    {
                        value = "";
                    }
                }
                else
                {
                    value = "";
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取微信二维码异常", ex);
            }
            return value;
        }

        /// <summary>
        /// 获取AccessToken
        /// </summary>
        public static void GetAccessToken()
        {
            JObject resultObj;
            string jsonResult;
            bool success;
            try
            {
                string url;
                JObject objParam = new JObject();
                // The site id is the only parameter; a successful reply carries access_token and
                // effectivetime.
                objParam.Add("siteid", Convert.ToString(SystemPara.Siteid));
                url = "https://service.example/api/AppletService.ashx?action=gettoken";
                jsonResult        =HttpUtil.SendHttpPost(url, objParam.ToString());
                bool re1        = jsonResult.Length == 0;
                if (re1) {
                    throw new Exception("获取 GetAccessToken超时");
                }
                 resultObj        = (JObject)JObject.Parse(jsonResult);

                success      = Convert.ToBoolean(resultObj["success"].ToString());
                bool def = success;
                if(def){
                    // Both values are stored on the shared PublicData instance, and GetQRCodeImage
                    // compares that expiry against DateTime.Now. On failure or exception the
                    // previous values stay in place.
                    PublicData.Instance.StraccessToken = resultObj["access_token"].ToString();
                    PublicData.Instance.EffecTiveTime  = Convert.ToDateTime(resultObj["effectivetime"].ToString());
                }else{
                    MyDebug.debug("获取 GetAccessToken失败"+resultObj["error"].ToString());
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取 GetAccessToken异常",ex);
            }


        }



    }
}
