/*
 * Saves site settings from arguments that a caller passes as a string list, and answers each call
 * with a small JSON envelope. In most handlers args[1] is a JSON object whose fields are read and
 * then regrouped into ModSetCompanyInfoType key/value pairs. Those pairs are wrapped in a
 * ModSetCompanyInfoRquest for LRPara.SITEID and sent through SetParameter. SetOpeningRemarks is
 * the exception: it posts directly to an HTTP endpoint with HttpUtil. Image fields given as base64
 * data URIs are first uploaded with UploadImg and replaced by a hosted URL. Every handler returns
 * compact JSON holding an action name and the server reply as text, and it logs and rethrows any
 * exception instead of returning.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows.Forms;
using Newtonsoft.Json;
using ObviNor.Common;
namespace ObdaNor
{
    internal partial class FrmJSAPI_Info
    {

        /// <summary>
        ///  悬浮
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public string SetFloatInfo(List<string> args)
        {
            // objOP is the envelope returned to the caller. objOPTp holds the server reply and
            // starts as an empty object, so if it is never replaced the envelope's text is "{}".
            JObject objOP = new JObject();
            JObject objOPTp = new JObject();//返回实体
            string txt = String.Empty;


            try
            {
                // args[1] must be a JSON object, and the list needs at least two entries; args[0]
                // is not read. A short list or invalid JSON throws here and goes to the catch.
                JObject obj = JObject.Parse(args[1]);
                List<ModSetCompanyInfoType> setList = new List<ModSetCompanyInfoType> { };
                txt = args[1].ToString();
                // Every field is read with obj[...].ToString(), so all eighteen keys are required:
                // a missing key gives a null token and a NullReferenceException. A string token
                // yields its raw text without quotes, and other values yield their text form, so a
                // JSON number 12 is stored as "12".
                string landingtitle = obj["landingtitle"].ToString();

                //是否显示
                string floatisshow = obj["floatisshow"].ToString();
                //如果是分享小程序 填写链接 上传页面路径
                string floaturl = obj["floaturl"].ToString();
                //是否显示角标
                string isshowjiaobbiao = obj["isshowjiaobbiao"].ToString();
                //消息数
                string unreadmsg = obj["unreadmsg"].ToString();
                //距离右
                string floattorightshare = obj["floattorightshare"].ToString();
                string floatimgleftshare = obj["floatimgleftshare"].ToString();
                //距离底部
                string floattobottomshare = obj["floattobottomshare"].ToString();
                string floatimgrightshare = obj["floatimgrightshare"].ToString();
                string tel = obj["tel"].ToString();


                //是否显示邀请按钮
                string inviteisshow = obj["inviteisshow"].ToString();
                string invitetime = obj["invitetime"].ToString();
                string closebuttoncolor = obj["closebuttoncolor"].ToString();

                string closetextcolor = obj["closetextcolor"].ToString();

                string btninviteurl = obj["btninviteurl"].ToString();

                string bottomtextcolor = obj["bottomtextcolor"].ToString();

                string bottombgroundcolor = obj["bottombgroundcolor"].ToString();

                string borderradius = obj["borderradius"].ToString();

                //整合表格
                JObject o_groupType = new JObject();
                // Values are copied under the same names, so the stored group always has these
                // eighteen string properties in this order. Any extra keys in the input are
                // dropped.
                o_groupType.Add("floatisshow", floatisshow);
                o_groupType.Add("floaturl", floaturl);
                o_groupType.Add("isshowjiaobbiao", isshowjiaobbiao);
                o_groupType.Add("unreadmsg", unreadmsg);
                o_groupType.Add("floattorightshare", floattorightshare);
                o_groupType.Add("floatimgleftshare", floatimgleftshare);
                o_groupType.Add("floattobottomshare", floattobottomshare);
                o_groupType.Add("floatimgrightshare", floatimgrightshare);
                o_groupType.Add("tel", tel);
                o_groupType.Add("inviteisshow", inviteisshow);
                o_groupType.Add("invitetime", invitetime);
                o_groupType.Add("btninviteurl", btninviteurl);
                o_groupType.Add("closebuttoncolor", closebuttoncolor);
                o_groupType.Add("closetextcolor", closetextcolor);
                o_groupType.Add("bottomtextcolor", bottomtextcolor);
                o_groupType.Add("bottombgroundcolor", bottombgroundcolor);
                o_groupType.Add("borderradius", borderradius);
                o_groupType.Add("landingtitle", landingtitle);

                // The whole group goes into one setting, "floatinfo". JObject.ToString() with no
                // argument writes indented JSON, so the value is JSON text spread over several
                // lines rather than a nested object.
                setList.Add(new ModSetCompanyInfoType() { key = "floatinfo", value = o_groupType.ToString() });


                // The request is scoped to the current site id. Whatever SetParameter returns
                // becomes the text of the envelope.
                ModSetCompanyInfoRquest modReq = new ModSetCompanyInfoRquest
                {
                    siteid = LRPara.SITEID,
                    settings = setList
                };

                objOPTp = SetParameter(modReq);
            }
            catch (Exception ex)
            {

                // The exception is logged with a method tag, then rethrown with `throw;`, which
                // keeps the original stack trace. The envelope below is never built on failure.
                MyDebug.debug("FrmJSAPI_Info_SetFloatInfo" + ex.ToString());
                throw;
            }
            // The resulting shape is {"action":"SetInfoCallBack","text":"..."}. Text is the reply
            // serialized without indentation, or "" if SetParameter returned null.
            objOP.Add("action", "SetInfoCallBack");
            objOP.Add("text", objOPTp == null ? "" : objOPTp.ToString(Formatting.None));

            return objOP.ToString(Formatting.None);

        }

        /// <summary>
        /// 设置图片上传
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public string SetImgURL(List<string> args)
        {
            // This handler follows the same envelope pattern. The text stays "{}" when img is not
            // one of the recognised data URIs.
            JObject objOP = new JObject();
            JObject objOPTp = new JObject();//返回实体
            string txt = String.Empty;
            try
            {
                JObject obj = JObject.Parse(args[1]);
                List<ModSetCompanyInfoType> setList = new List<ModSetCompanyInfoType> { };
                // "img" is required; if it is missing, a NullReferenceException is caught, logged
                // and rethrown.
                string img = obj["img"].ToString();





                // Contains matches a marker anywhere in the string, not only at its start. Only
                // inputs carrying one of these four markers are uploaded; a plain URL or any other
                // content skips the upload and the reply text is "{}".
                if (true == img.Contains("data:image/jpeg;base64,") ||

                    true == img.Contains("data:image/png;base64") ||

                    true == img.Contains(" data:image/jpg;base64")
                    || true == img.Contains("data:image/gif;base64"))
                {
                    //分割出类型和base64编码
                    int index = img.IndexOf(",");
                    //prefix’data:image/jpeg;base64’
                    string base64EncodeStr = img.Substring(index + 1);
                    // The split above keeps everything after the first comma as the base64
                    // payload. The extension is then chosen by the first marker found, checked in
                    // the order jpeg, png, gif, and ".jpg" stays when none of them matches. For
                    // example, "data:image/png;base64,AAAA" gives the payload "AAAA" and ".png".
                    string fileEnd = ".jpg";
                    if (img.Contains("data:image/jpeg;base64,"))
                    {
                        fileEnd = ".jpeg";
                    }

                    else if (img.Contains("data:image/png;base64"))
                    {
                        fileEnd = ".png";
                    }

                    else if (img.Contains("data:image/gif;base64"))
                    {
                        fileEnd = ".gif";
                    }

                    // UploadImg receives the extension, the site id and the payload without its
                    // prefix. Only the returned imgurl is used afterwards.
                    ModUploadImg modResultModel = UploadImg(fileEnd, LRPara.SITEID, base64EncodeStr);

                    // Every "api" in the string returned by LRPara.ServerUrl becomes "cimg", and
                    // imgurl is appended. For example, a returned base ending in "/api/" turns
                    // into one ending in "/cimg/", followed by imgurl.
                    txt = LRPara.ServerUrl("https://service.example/api/").Replace("api", "cimg") + modResultModel.imgurl;
                    // No setting is stored by this handler. The hosted URL only goes back to the
                    // caller, under "image" in the reply text.
                    objOPTp.Add("image", txt);

                }
            }
            catch (Exception ex)
            {

                MyDebug.debug("FrmJSAPI_Info_SetCompanyBanner" + ex.ToString());
                throw;
            }

            // Unlike the other handlers, the action name here is "SetImgBack".
            objOP.Add("action", "SetImgBack");
            objOP.Add("text", objOPTp == null ? "" : objOPTp.ToString(Formatting.None));

            return objOP.ToString(Formatting.None);
        }


        /// <summary>
        /// 焕新小程序
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public string SetCompanyBanner(List<string> args)
        {
            JObject objOP = new JObject();
            JObject objOPTp = new JObject();//返回实体
            string txt = String.Empty;


            try
            {
                JObject obj = JObject.Parse(args[1]);
                List<ModSetCompanyInfoType> setList = new List<ModSetCompanyInfoType> { };
                // "type" selects the banner layout and is compared as text, so both a JSON string
                // "1" and a number 1 match. Any other value leaves setList empty, and SetParameter
                // is still called with an empty settings list.
                txt = obj["type"].ToString();

                // Type 1 is a text-only banner. The keys company, title, vicetile and content are
                // all required.
                if (txt.Equals("1"))
                {
                    //公司名称
                    string company = obj["company"].ToString();
                    string title = obj["title"].ToString();
                    string vicetile = obj["vicetile"].ToString();
                    //内容
                    string content = obj["content"].ToString();
                    //整合表格
                    JObject o_groupType = new JObject();
                    o_groupType.Add("company", company);
                    o_groupType.Add("type", txt);
                    o_groupType.Add("title", title);
                    o_groupType.Add("vicetile", vicetile);
                    o_groupType.Add("content", content);

                    // All three layouts save under the same key, "banner". The "type" property
                    // inside the value tells which shape it holds.
                    setList.Add(new ModSetCompanyInfoType() { key = "banner", value = o_groupType.ToString() });
                }


                /*
                 *@banner使用
                 */
                if (txt.Equals("2"))
                {
                    //内容
                    string content = obj["content"].ToString();
                    //图片
                    string img = obj["img"].ToString();

                    // Type 2 handles one image, which is uploaded exactly as in SetImgURL when it
                    // is a data URI. Any other img value, such as an already hosted URL, is stored
                    // unchanged.
                    if (true == img.Contains("data:image/jpeg;base64,") ||

                        true == img.Contains("data:image/png;base64") ||

                        true == img.Contains(" data:image/jpg;base64")
                        || true == img.Contains("data:image/gif;base64"))
                    {
                        //分割出类型和base64编码
                        int index = img.IndexOf(",");
                        //prefix’data:image/jpeg;base64’
                        string base64EncodeStr = img.Substring(index + 1);
                        string fileEnd = ".jpg";
                        if (img.Contains("data:image/jpeg;base64,"))
                        {
                            fileEnd = ".jpeg";
                        }

                        else if (img.Contains("data:image/png;base64"))
                        {
                            fileEnd = ".png";
                        }

                        else if (img.Contains("data:image/gif;base64"))
                        {
                            fileEnd = ".gif";
                        }

                        ModUploadImg modResultModel = UploadImg(fileEnd, LRPara.SITEID, base64EncodeStr);

                        // img is overwritten with the hosted URL, so the stored banner refers to
                        // the uploaded file instead of carrying the base64 payload.
                        img = LRPara.ServerUrl("https://service.example/api/").Replace("api", "cimg") + modResultModel.imgurl;
                    }


                    //整合表格
                    JObject o_groupType = new JObject();
                    // The stored shape is {"type":"2","content":...,"img":...}, written as
                    // indented JSON text.
                    o_groupType.Add("type", txt);
                    o_groupType.Add("content", content);
                    o_groupType.Add("img", img);

                    setList.Add(new ModSetCompanyInfoType() { key = "banner", value = o_groupType.ToString() });
                }



                /*
                 *@3格图片
                 */
                if (txt.Equals("3"))
                {
                    //内容
                    string content1 = obj["content1"].ToString();
                    //内容
                    string content2 = obj["content2"].ToString();

                    //内容
                    string content3 = obj["content3"].ToString();
                    //图片
                    string img1 = obj["img1"].ToString();
                    // Type 3 requires all six keys, content1 to content3 and img1 to img3; a
                    // missing one aborts the call.
                    string img2 = obj["img2"].ToString();

                    string img3 = obj["img3"].ToString();

                    // Each of the three images is checked and uploaded on its own, so one call can
                    // trigger zero to three uploads. If a later upload throws, the call ends
                    // before SetParameter and no banner is saved, even though earlier uploads
                    // already completed.
                    if (true == img1.Contains("data:image/jpeg;base64,") ||

                        true == img1.Contains("data:image/png;base64") ||

                        true == img1.Contains(" data:image/jpg;base64")
                        || true == img1.Contains("data:image/gif;base64"))
                    {
                        //分割出类型和base64编码
                        int index = img1.IndexOf(",");
                        //prefix’data:image/jpeg;base64’
                        string base64EncodeStr = img1.Substring(index + 1);
                        string fileEnd = ".jpg";
                        if (img1.Contains("data:image/jpeg;base64,"))
                        {
                            fileEnd = ".jpeg";
                        }

                        else if (img1.Contains("data:image/png;base64"))
                        {
                            fileEnd = ".png";
                        }

                        else if (img1.Contains("data:image/gif;base64"))
                        {
                            fileEnd = ".gif";
                        }

                        ModUploadImg modResultModel = UploadImg(fileEnd, LRPara.SITEID, base64EncodeStr);

                        img1 = LRPara.ServerUrl("https://service.example/api/").Replace("api", "cimg") + modResultModel.imgurl;
                    }



                    if (true == img2.Contains("data:image/jpeg;base64,") ||

                        true == img2.Contains("data:image/png;base64") ||

                        true == img2.Contains(" data:image/jpg;base64")
                        || true == img2.Contains("data:image/gif;base64"))
                    {
                        //分割出类型和base64编码
                        int index = img2.IndexOf(",");
                        //prefix’data:image/jpeg;base64’
                        string base64EncodeStr = img2.Substring(index + 1);
                        string fileEnd = ".jpg";
                        if (img2.Contains("data:image/jpeg;base64,"))
                        {
                            fileEnd = ".jpeg";
                        }

                        else if (img2.Contains("data:image/png;base64"))
                        {
                            fileEnd = ".png";
                        }

                        else if (img2.Contains("data:image/gif;base64"))
                        {
                            fileEnd = ".gif";
                        }

                        ModUploadImg modResultModel = UploadImg(fileEnd, LRPara.SITEID, base64EncodeStr);

                        img2 = LRPara.ServerUrl("https://service.example/api/").Replace("api", "cimg") + modResultModel.imgurl;
                    }


                    if (true == img3.Contains("data:image/jpeg;base64,") ||

                        true == img3.Contains("data:image/png;base64") ||

                        true == img3.Contains(" data:image/jpg;base64")
                        || true == img3.Contains("data:image/gif;base64"))
                    {
                        //分割出类型和base64编码
                        int index = img3.IndexOf(",");
                        //prefix’data:image/jpeg;base64’
                        string base64EncodeStr = img3.Substring(index + 1);
                        string fileEnd = ".jpg";
                        if (img3.Contains("data:image/jpeg;base64,"))
                        {
                            fileEnd = ".jpeg";
                        }

                        else if (img3.Contains("data:image/png;base64"))
                        {
                            fileEnd = ".png";
                        }

                        else if (img3.Contains("data:image/gif;base64"))
                        {
                            fileEnd = ".gif";
                        }

                        ModUploadImg modResultModel = UploadImg(fileEnd, LRPara.SITEID, base64EncodeStr);

                        img3 = LRPara.ServerUrl("https://service.example/api/").Replace("api", "cimg") + modResultModel.imgurl;
                    }



                    // Each content value is paired with the image of the same index.
                    JObject o_groupType1 = new JObject();
                    o_groupType1.Add("content", content1);
                    o_groupType1.Add("img", img1);
                    JObject o_groupType2 = new JObject();
                    o_groupType2.Add("content", content2);
                    o_groupType2.Add("img", img2);
                    JObject o_groupType3 = new JObject();
                    o_groupType3.Add("content", content3);
                    o_groupType3.Add("img", img3);

                    // The array always holds exactly three entries, in the order 1, 2, 3.
                    JArray arrImg = new JArray();
                    arrImg.Add(o_groupType1);
                    arrImg.Add(o_groupType2);
                    arrImg.Add(o_groupType3);



                    //整合表格
                    JObject o_groupType = new JObject();
                    // The stored shape is
                    // {"type":"3","list":[{content,img},{content,img},{content,img}]}.
                    o_groupType.Add("type", txt);
                    o_groupType.Add("list", arrImg);
                    setList.Add(new ModSetCompanyInfoType() { key = "banner", value = o_groupType.ToString() });

                }

                // Because the three type branches are exclusive, the request carries at most one
                // "banner" entry.
                ModSetCompanyInfoRquest modReq = new ModSetCompanyInfoRquest
                {
                    siteid = LRPara.SITEID,
                    settings = setList
                };
                objOPTp = SetParameter(modReq);
            }
            catch (Exception ex)
            {

                MyDebug.debug("FrmJSAPI_Info_SetCompanyBanner" + ex.ToString());
                throw;
            }
            objOP.Add("action", "SetInfoCallBack");
            objOP.Add("text", objOPTp == null ? "" : objOPTp.ToString(Formatting.None));

            return objOP.ToString(Formatting.None);
        }



        /// <summary>
        /// 小程序上面文字
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public string SetAppletTopInfo(List<string> args)
        {
            JObject objOP = new JObject();
            JObject objOPTp = new JObject();//返回实体
            string txt = String.Empty;


            try
            {
                // A null or empty args[1] skips the save, and the reply text stays "{}". The list
                // must still have at least two entries, or the indexer throws.
                if (args[1] != null && args[1].Length > 0 && !String.IsNullOrEmpty(args[1].ToString()))
                {
                    List<ModSetCompanyInfoType> setList = new List<ModSetCompanyInfoType> { };
                    txt = args[1].ToString();

                    // args[1] is stored verbatim as "applettopinfo"; it is not parsed as JSON.
                    setList.Add(new ModSetCompanyInfoType() { key = "applettopinfo", value = txt });

                    ModSetCompanyInfoRquest modReq = new ModSetCompanyInfoRquest
                    {
                        siteid = LRPara.SITEID,
                        settings = setList
                    };
                    objOPTp = SetParameter(modReq);
                }
            }
            catch (Exception ex)
            {

                MyDebug.debug("FrmJSAPI_Info_SetAppletTopInfo" + ex.ToString());
                throw;
            }
            objOP.Add("action", "SetInfoCallBack");
            objOP.Add("text", objOPTp == null ? "" : objOPTp.ToString(Formatting.None));

            return objOP.ToString(Formatting.None);

        }

        /// <summary>
        /// 开场白
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public string SetOpeningRemarks(List<string> args)
        {
            JObject objOP = new JObject();
            JObject objOPTp = new JObject();//返回实体
            string txt = String.Empty;


            try
            {
                // This uses the same guard as SetAppletTopInfo: an empty args[1] sends nothing and
                // replies with "{}".
                if (args[1] != null && args[1].Length > 0 && !String.IsNullOrEmpty(args[1].ToString()))
                {
                    List<ModSetCompanyInfoType> setList = new List<ModSetCompanyInfoType> { };
                    txt = args[1].ToString();



                    // This handler bypasses SetParameter. It builds its own body from the site id,
                    // the user id and the raw args[1] text as "firstmsg".
                    JObject objOPD = new JObject();
                    objOPD.Add("siteid", LRPara.SITEID);
                    objOPD.Add("userid", LRPara.USERID);
                    objOPD.Add("firstmsg", txt);
                    // The endpoint is the string returned by ServerUrl followed by
                    // "MnSettings.ashx?action=upfirstmsg".
                    string url = LRPara.ServerUrl("https://service.example/api/") + "MnSettings.ashx" + "?action=" + "upfirstmsg";

                    // The body is posted as indented JSON text.
                    string backStr = HttpUtil.SendHttpPost(url, objOPD.ToString());

                    // The reply must be a JSON object. Otherwise JObject.Parse throws, and the
                    // error is logged and rethrown.
                    objOPTp = JObject.Parse(backStr);
                }
            }
            catch (Exception ex)
            {

                MyDebug.debug("FrmJSAPI_Info_SetParaResultModel" + ex.ToString());
                throw;
            }
            objOP.Add("action", "SetInfoCallBack");
            objOP.Add("text", objOPTp == null ? "" : objOPTp.ToString(Formatting.None));

            return objOP.ToString(Formatting.None);

        }

        /// <summary>
        /// 开场白公司
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public string SetOpeningCompanyProfile(List<string> args)
        {
            JObject objOP = new JObject();
            JObject objOPTp = new JObject();//返回实体
            string txt = String.Empty;



            try
            {
                // There is no empty check here. args[1] must parse as JSON and contain all six
                // keys read below.
                JObject obj = JObject.Parse(args[1]);


                //公司头像
                string headurl = obj["headurl"].ToString();
                //公司名称
                string name = obj["name"].ToString();
                //公司简介
                string brief = obj["brief"].ToString();
                //地址
                string address = obj["address"].ToString();
                //公司标签
                string tag = obj["tag"].ToString();
                //业务
                string business = obj["business"].ToString();


                //分割出类型和base64编码
                if (true == headurl.Contains("data:image/jpeg;base64,") ||

                    true == headurl.Contains("data:image/png;base64") ||

                    true == headurl.Contains(" data:image/jpg;base64")
                    || true == headurl.Contains("data:image/gif;base64"))
                {
                    // When headurl is a data URI, it is split, given an extension, uploaded and
                    // replaced by a hosted URL, in the same way as in SetImgURL.
                    int index = headurl.IndexOf(",");
                    //prefix’data:image/jpeg;base64’
                    string base64EncodeStr = headurl.Substring(index + 1);
                    string fileEnd = ".jpg";
                    if (headurl.Contains("data:image/jpeg;base64,"))
                    {
                        fileEnd = ".jpeg";
                    }

                    else if (headurl.Contains("data:image/png;base64"))
                    {
                        fileEnd = ".png";
                    }

                    else if (headurl.Contains("data:image/gif;base64"))
                    {
                        fileEnd = ".gif";
                    }

                    ModUploadImg modResultModel = UploadImg(fileEnd, LRPara.SITEID, base64EncodeStr);

                    headurl = LRPara.ServerUrl("https://service.example/api/").Replace("api", "cimg") + modResultModel.imgurl;
                }





                //整合表格
                JObject o_groupType = new JObject();
                o_groupType.Add("name", name);
                o_groupType.Add("brief", brief);
                o_groupType.Add("address", address);
                // Backslashes are turned into forward slashes whether headurl was just uploaded or
                // passed through unchanged; for example, "a\b.png" becomes "a/b.png".
                o_groupType.Add("headurl", headurl.Replace("\\", "/"));
                o_groupType.Add("tag", tag);
                o_groupType.Add("business", business);
                List<ModSetCompanyInfoType> setList = new List<ModSetCompanyInfoType> { };
                txt = args[1].ToString();
                // The six profile fields are saved as one indented JSON value under
                // "companyprofile".
                setList.Add(new ModSetCompanyInfoType() { key = "companyprofile", value = o_groupType.ToString() });

                ModSetCompanyInfoRquest modReq = new ModSetCompanyInfoRquest
                {
                    siteid = LRPara.SITEID,
                    settings = setList
                };
                objOPTp = SetParameter(modReq);
            }
            catch (Exception ex)
            {

                MyDebug.debug("FrmJSAPI_Info_SetAppletTopInfo" + ex.ToString());
                throw;
            }
            objOP.Add("action", "SetInfoCallBack");
            objOP.Add("text", objOPTp == null ? "" : objOPTp.ToString(Formatting.None));

            return objOP.ToString(Formatting.None);

        }


        /// <summary>
        /// @加微信的开场白
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public string SetOpeningAddinWechat(List<string> args)
        {
            JObject objOP = new JObject();
            JObject objOPTp = new JObject();//返回实体
            string txt = String.Empty;


            try
            {
                // Only args[1] is checked. Once it is non-empty, args[2] must also exist.
                if (args[1] != null && args[1].Length > 0 && !String.IsNullOrEmpty(args[1].ToString()))
                {
                    List<ModSetCompanyInfoType> setList = new List<ModSetCompanyInfoType> { };
                    txt = args[1].ToString();

                    // args[1] is stored verbatim as "addinwechat".
                    setList.Add(new ModSetCompanyInfoType() { key = "addinwechat", value = txt });


                    // args[2] supplies "addinwechattips", and both settings go in one request. A
                    // list with fewer than three entries throws ArgumentOutOfRangeException, and a
                    // null args[2] throws on ToString.
                    setList.Add(new ModSetCompanyInfoType() { key = "addinwechattips", value = args[2].ToString() });

                    ModSetCompanyInfoRquest modReq = new ModSetCompanyInfoRquest
                    {
                        siteid = LRPara.SITEID,
                        settings = setList
                    };
                    objOPTp = SetParameter(modReq);
                }
            }
            catch (Exception ex)
            {

                MyDebug.debug("FrmJSAPI_Info_SetAppletTopInfo" + ex.ToString());
                throw;
            }
            objOP.Add("action", "SetInfoCallBack");
            objOP.Add("text", objOPTp == null ? "" : objOPTp.ToString(Formatting.None));

            return objOP.ToString(Formatting.None);

        }

        /// <summary>
        /// This stores non-empty args[1] verbatim under "telplay", using the same guard and
        /// envelope as SetAppletTopInfo.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public string SetOpeningTelplay(List<string> args)
        {
            JObject objOP = new JObject();
            JObject objOPTp = new JObject();//返回实体
            string txt = String.Empty;


            try
            {
                if (args[1] != null && args[1].Length > 0 && !String.IsNullOrEmpty(args[1].ToString()))
                {
                    List<ModSetCompanyInfoType> setList = new List<ModSetCompanyInfoType> { };
                    txt = args[1].ToString();

                    setList.Add(new ModSetCompanyInfoType() { key = "telplay", value = txt });

                    ModSetCompanyInfoRquest modReq = new ModSetCompanyInfoRquest
                    {
                        siteid = LRPara.SITEID,
                        settings = setList
                    };
                    objOPTp = SetParameter(modReq);
                }
            }
            catch (Exception ex)
            {

                MyDebug.debug("FrmJSAPI_Info_SetAppletTopInfo" + ex.ToString());
                throw;
            }
            objOP.Add("action", "SetInfoCallBack");
            objOP.Add("text", objOPTp == null ? "" : objOPTp.ToString(Formatting.None));

            return objOP.ToString(Formatting.None);

        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public string SetInformation(List<string> args)
        {
            // The fields are declared outside the try block and start as empty strings. They are
            // only filled in when args[1] passes the guard.
            JObject objOP = new JObject();
            JObject objOPTp = new JObject();//返回实体
            string txt = string.Empty;
            string title = string.Empty;
            //关键字
            string keywords = string.Empty;
            //描述
            string description = string.Empty;
            //发布日期
            string releasedate = string.Empty;
            string articletitle = string.Empty;
            string image = string.Empty;
            string keyword = string.Empty;
            string isshowlocation = string.Empty;
            string locationkeyword = string.Empty;


            try
            {
                // After the guard passes, args[2] to args[10] are read by position, so the list
                // needs at least eleven entries; a shorter list throws and the call fails.
                if (args[1] != null && args[1].Length > 0 && !String.IsNullOrEmpty(args[1].ToString()))
                {
                    List<ModSetCompanyInfoType> setList = new List<ModSetCompanyInfoType> { };
                    txt = args[1].ToString();
                    title = args[2].ToString();
                    keywords = args[3].ToString();
                    description = args[4].ToString();
                    releasedate = args[5].ToString();
                    // Only an exact empty string triggers the default, so a value of spaces is
                    // kept as given. The default is today's local date as "yyyy-MM-dd", a space,
                    // then ToLongTimeString(), whose format follows the current culture.
                    if (releasedate == "")
                    {
                        releasedate = DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToLongTimeString().ToString();
                    }
                    articletitle = args[6].ToString();
                    image = args[7].ToString();
                    keyword = args[8].ToString();
                    isshowlocation = args[9].ToString();
                    locationkeyword = args[10].ToString();
                    // The positional mapping is: args[1] to "getinformation", args[2] to "title",
                    // through args[10] to "locationkeyword". All ten values are stored as raw
                    // strings, none of them parsed, and an empty value is saved as empty.
                    setList.Add(new ModSetCompanyInfoType() { key = "getinformation", value = txt });
                    setList.Add(new ModSetCompanyInfoType() { key = "title", value = title });
                    setList.Add(new ModSetCompanyInfoType() { key = "keywords", value = keywords });
                    setList.Add(new ModSetCompanyInfoType() { key = "description", value = description });
                    setList.Add(new ModSetCompanyInfoType() { key = "releasedate", value = releasedate });
                    setList.Add(new ModSetCompanyInfoType() { key = "articletitle", value = articletitle });
                    setList.Add(new ModSetCompanyInfoType() { key = "image", value = image });
                    setList.Add(new ModSetCompanyInfoType() { key = "keyword", value = keyword });
                    setList.Add(new ModSetCompanyInfoType() { key = "isshowlocation", value = isshowlocation });
                    setList.Add(new ModSetCompanyInfoType() { key = "locationkeyword", value = locationkeyword });

                    ModSetCompanyInfoRquest modReq = new ModSetCompanyInfoRquest
                    {
                        siteid = LRPara.SITEID,
                        settings = setList
                    };
                    // All ten settings are sent in a single SetParameter request, and its reply
                    // fills the envelope as in the other handlers.
                    objOPTp = SetParameter(modReq);
                }
            }
            catch (Exception ex)
            {

                MyDebug.debug("FrmJSAPI_Info_SetAppletTopInfo" + ex.ToString());
                throw;
            }
            objOP.Add("action", "SetInfoCallBack");
            objOP.Add("text", objOPTp == null ? "" : objOPTp.ToString(Formatting.None));

            return objOP.ToString(Formatting.None);

        }
    }
}
