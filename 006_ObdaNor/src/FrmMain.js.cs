/*
 * Bridges calls from the web page to the server and the local store. Each archive, chat and
 * message method turns a JSON string argument into a request object stamped with
 * LRConfig.LRSiteId, posts it to LRConfig.LRMaster through HttpUtil.SendHttpPost, and maps the
 * reply to a string the page reads back. Archive updates return "ok" or "error". Loaders return
 * the serialized data, "error", or "error:" plus the server message, and some of them also copy
 * each record into DaoLocalDB. The download, QR code and image upload methods instead show Windows
 * Forms file dialogs and message boxes, and report most outcomes to the user rather than in the
 * return value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Shame;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObdaNor
{
    /// <summary>
    /// 网页端调用的API接口
    /// </summary>
    internal partial class FrmJSAPI_Info
    {
        /// <summary>
        /// 更新用户アーカイブ
        /// </summary>
        /// <param name="jsni"></param>
        /// <returns></returns>
        public string UpdateVisitorArchivesInfo(string jsni)
        {
            // Throws if jsni is not valid JSON or a field cannot be cast to string. This method
            // has no try block, so the exception reaches the caller. A missing key reads as null.
            var json = JToken.Parse(jsni);
            // Nine text fields go through LRPointLy.EnBrariRelsString with the name value as the
            // second argument. The order matters: visitorid is converted with the name as
            // received, then name is replaced, so every later field is converted with the already
            // converted name.
            json["visitorid"] = LRPointLy.EnBrariRelsString((string)json["visitorid"], (string)json["name"]);
            json["name"] = LRPointLy.EnBrariRelsString((string)json["name"], (string)json["name"]);
            json["mobile"] = LRPointLy.EnBrariRelsString((string)json["mobile"], (string)json["name"]);
            json["wxcode"] = LRPointLy.EnBrariRelsString((string)json["wxcode"], (string)json["name"]);
            json["qq"] = LRPointLy.EnBrariRelsString((string)json["qq"], (string)json["name"]);
            json["email"] = LRPointLy.EnBrariRelsString((string)json["email"], (string)json["name"]);
            json["guishuoperator"] = LRPointLy.EnBrariRelsString((string)json["guishuoperator"], (string)json["name"]);
            json["remark"] = LRPointLy.EnBrariRelsString((string)json["remark"], (string)json["name"]);
            json["address"] = LRPointLy.EnBrariRelsString((string)json["address"], (string)json["name"]);
            // age, sex, visitortype, maxtick, pagesize and tag are copied without conversion. The
            // action value selects the server operation.
            ModCustomerArchives mod = new ModCustomerArchives()
            {

                action = "updateVisitorArchives",
                visitorid = (string)json["visitorid"],
                name = (string)json["name"],
                mobile = (string)json["mobile"],
                wxcode = (string)json["wxcode"],
                qq = (string)json["qq"],
                email = (string)json["email"],
                age = (string)json["age"],
                guishuoperator = (string)json["guishuoperator"],
                remark = (string)json["remark"],
                sex = (string)json["sex"],
                visitortype = (string)json["visitortype"],
                address = (string)json["address"],
                maxtick = (string)json["maxtick"],
                pagesize = (string)json["pagesize"],
                tag = (string)json["tag"],
                siteid = LRConfig.LRSiteId

            };
            // A null or empty reply counts as failure.
            string jsonresult = HttpUtil.SendHttpPost(LRConfig.LRMaster, JsonConvert.SerializeObject(mod));
            if (string.IsNullOrEmpty(jsonresult))
                return "error";
            var jsonInfo = JObject.Parse(jsonresult);
            // Only a reply whose success value is true yields "ok". A missing key or false falls
            // through to "error", and a success value that is not a boolean makes the cast throw.
            if (jsonInfo.ContainsKey("success"))
            {
                bool bol = (bool)jsonInfo["success"];
                if (bol)
                {
                    return "ok";
                }
            }
            return "error";
        }
        /// <summary>
        /// 添加用户アーカイブ
        /// </summary>
        /// <param name="jsni"></param>
        /// <returns></returns>
        public string AddVisitorArchivesInfo(string jsni)
        {
            // Uses the same conversion and reply handling as UpdateVisitorArchivesInfo, but with
            // action addVisitorArchives. Any parse, cast or HTTP exception is logged through
            // MyDebug.debug and returned as "error".
            try
            {

                var json = JToken.Parse(jsni);
                // As in the update path, visitorid uses the original name and the fields after
                // name use the converted one.
                json["visitorid"] = LRPointLy.EnBrariRelsString((string)json["visitorid"], (string)json["name"]);
                json["name"] = LRPointLy.EnBrariRelsString((string)json["name"], (string)json["name"]);
                json["mobile"] = LRPointLy.EnBrariRelsString((string)json["mobile"], (string)json["name"]);
                json["wxcode"] = LRPointLy.EnBrariRelsString((string)json["wxcode"], (string)json["name"]);
                json["qq"] = LRPointLy.EnBrariRelsString((string)json["qq"], (string)json["name"]);
                json["email"] = LRPointLy.EnBrariRelsString((string)json["email"], (string)json["name"]);
                json["guishuoperator"] = LRPointLy.EnBrariRelsString((string)json["guishuoperator"], (string)json["name"]);
                json["remark"] = LRPointLy.EnBrariRelsString((string)json["remark"], (string)json["name"]);
                json["address"] = LRPointLy.EnBrariRelsString((string)json["address"], (string)json["name"]);
                ModCustomerArchives mod = new ModCustomerArchives()
                {

                    action = "addVisitorArchives",
                    visitorid = (string)json["visitorid"],
                    name = (string)json["name"],
                    mobile = (string)json["mobile"],
                    wxcode = (string)json["wxcode"],
                    qq = (string)json["qq"],
                    email = (string)json["email"],
                    age = (string)json["age"],
                    guishuoperator = (string)json["guishuoperator"],
                    remark = (string)json["remark"],
                    sex = (string)json["sex"],
                    visitortype = (string)json["visitortype"],
                    address = (string)json["address"],
                    maxtick = (string)json["maxtick"],
                    pagesize = (string)json["pagesize"],
                    tag = (string)json["tag"],
                    siteid = LRConfig.LRSiteId

                };
                string jsonresult = HttpUtil.SendHttpPost(LRConfig.LRMaster, JsonConvert.SerializeObject(mod));
                if (string.IsNullOrEmpty(jsonresult))
                    return "error";
                var jsonInfo = JObject.Parse(jsonresult);
                if (jsonInfo.ContainsKey("success"))
                {
                    bool bol = (bool)jsonInfo["success"];
                    if (bol)
                    {
                        return "ok";
                    }
                }
                return "error";
            }
            catch (Exception e)
            {
                MyDebug.debug(e.Message, e);

            }
            // Reached only after an exception, because every normal path returns inside the try.
            return "error";
        }
        /// <summary>
        /// 伴ダウンロード
        /// </summary>
        /// <param name="jsni"></param>
        /// <returns></returns>
        public string ModDownload(string jsni)
        {

            // jsni is the full file URL. The method returns "ok" in every case and reports success
            // or failure only through message boxes.
            string url = jsni;
            try
            {
                // Any failure in the request, response, dialog or file write lands in the catch
                // below and shows the same not-found message.
                System.Net.WebRequest wReq = System.Net.WebRequest.Create(url);
                // Get the response instance.
                System.Net.WebResponse wResp = wReq.GetResponse();
                Stream s = wResp.GetResponseStream();
                BinaryReader br = new BinaryReader(s);
                // ReadBytes stops at the end of the stream or after 10 * 1024 * 1024 = 10,485,760
                // bytes, so a larger file is saved cut at that length.
                byte[] bytes = br.ReadBytes((int)10 * 1024 * 1024);
                br.Close();
                br.Dispose();
                wResp.Close();
                System.Windows.Forms.SaveFileDialog sfd = new SaveFileDialog();
                // The default file name is the text after the last '/', so a URL ending in
                // /files/report.csv gives report.csv. A URL ending in '/' gives an empty name, and
                // then no dialog is shown and nothing is saved.
                string strFileDefaultName = url.Substring(url.LastIndexOf('/') + 1);
                if (!string.IsNullOrEmpty(strFileDefaultName))
                {
                    sfd.Filter = "文本文件|*.*";
                    // IndexOf > 0 is true whenever ".csv" occurs after the first character, not
                    // only at the end, so a name like a.csv.txt also gets the prefix.
                    bool iscsv = strFileDefaultName.IndexOf(".csv") > 0;
                    if (iscsv)
                    {
                        //增加IE识别	BOM头：  
                        List<byte> byteList = new List<byte> { };
                        // Prepends the three-byte UTF-8 byte order mark so programs opening the
                        // file detect UTF-8. The downloaded bytes follow it unchanged.
                        byteList.Add((byte)0xEF);
                        byteList.Add((byte)0xBB);
                        byteList.Add((byte)0xBF);
                        byteList.AddRange(bytes);
                        bytes = byteList.ToArray();

                        sfd.FileName = strFileDefaultName;
                    }
                    else
                    {
                        sfd.FileName = strFileDefaultName;

                    }
                    // If the user cancels the dialog, the write is skipped without any message.
                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        //获得文件路径 
                        string localFilePath = sfd.FileName.ToString();
                        // FileMode.Create overwrites any existing file at the chosen path.
                        FileStream fs = new FileStream(localFilePath, FileMode.Create);
                        fs.Write(bytes, 0, bytes.Length);
                        fs.Close();
                        MessageBox.Show("下载完成：" + localFilePath);

                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("附件或图片已不存在，无法下载。请到显示的网页中下载");
            }
            return "ok";
        }
        /// <summary>
        /// 二维码生成
        /// </summary>
        /// <param name="strFileDefaultName"></param>
        /// <param name="strContent"></param>
        /// <returns></returns>
        public string CreateCode(string strFileDefaultName, string strContent)
        {
            // strContent is encoded into a QR image and strFileDefaultName is the suggested save
            // name. The method returns "ok" in every case, and the save outcome is shown only to
            // the user.
            try
            {
                QRCoder.QRCodeGenerator qRCodeGenerator = new QRCoder.QRCodeGenerator();
                // Uses error correction level Q, forced UTF-8 without a BOM and the default ECI.
                // Version -1 lets QRCoder pick the smallest version that fits the content.
                QRCoder.QRCodeData qRCodeData = qRCodeGenerator.CreateQrCode(strContent, QRCoder.QRCodeGenerator.ECCLevel.Q, true, false, QRCoder.QRCodeGenerator.EciMode.Default, -1);
                QRCoder.QRCode qrCode = new QRCoder.QRCode(qRCodeData);
                // Each module is drawn as 20 by 20 pixels, black on white, without a quiet zone
                // border.
                Bitmap qrCodeImage = qrCode.GetGraphic(20, System.Drawing.Color.Black, System.Drawing.Color.White, false);
                SaveFileDialog sfd = new SaveFileDialog();
                string err = "二维码名称错误";
                bool bol = false;
                // An empty name skips the dialog, so nothing is saved.
                if (!string.IsNullOrEmpty(strFileDefaultName))
                {
                    sfd.Filter = "png|*.png";
                    bool iscsv = strFileDefaultName.IndexOf(".png") == 0;
                    if (iscsv)
                    {
                        err = "二维码名称错误";
                    }
                    sfd.FileName = strFileDefaultName;
                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            // The bitmap is first encoded to PNG in memory and then written in one
                            // call. A failure here is logged through MyDebug.debug and is not
                            // shown to the user.
                            MemoryStream ms = new MemoryStream();
                            qrCodeImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                            byte[] bytes = ms.ToArray();
                            //获得文件路径 
                            string localFilePath = sfd.FileName.ToString();
                            using (FileStream fs = new FileStream(localFilePath, FileMode.Create))
                            {
                                fs.Write(bytes, 0, bytes.Length);
                            }
                            MessageBox.Show("下载完成：" + localFilePath);
                            bol = true;

                        }
                        catch (Exception e)
                        {
                            MyDebug.debug("保存图片失败" + e.ToString());
                        }

                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("附件或图片已不存在，无法下载。请到显示的网页中下载");
            }
            return "ok";
        }

        /// <summary>
        /// 图片上传
        /// </summary>
        /// <returns></returns>
        public string Upload_img()
        {
            // Returns "" when the user cancels. Otherwise it uploads the chosen .jpg or .png in
            // chunks and returns the JSON of a ModUploadImgRequest.
            OpenFileDialog dialog = new OpenFileDialog();

            dialog.RestoreDirectory = true;
            dialog.Title = "请选择图片";
            dialog.Filter = "pic|*.jpg;*.png"; //文件筛选

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                FileInfo fi = new FileInfo(dialog.FileName);
                // Builds a path under LRConfig.LRFileDataPath plus "webfile/", named from the
                // current time in yyyy_MM_dd_HHmmss_fff format plus the original extension. Only
                // its file name part is used, as the returned value.
                string file = LRConfig.LRFileDataPath + "webfile/" + System.DateTime.Now.ToString("yyyy_MM_dd_HHmmss_fff") + fi.Extension;
                FileStream fs = new FileStream(dialog.FileName, FileMode.Open, FileAccess.Read);
                long y = fs.Length;
                MemoryStream ms = new MemoryStream();

                // The whole file is read into one buffer of its full length before any upload
                // starts.
                byte[] buffer = new byte[y];

                fs.Read(buffer, 0, (int)y);
                fs.Close();

                // One request object is reused for every chunk. Only imgbase64 changes between
                // posts, while siteid and fileex stay the same.
                ModUploadImgRequest pbreq = new ModUploadImgRequest();
                pbreq.siteid = LRConfig.LRSiteId;
                pbreq.fileex = System.IO.Path.GetExtension(dialog.FileName);
                // Bytes are copied one at a time into ms. When ms reaches 128 * 1024 = 131,072
                // bytes it is posted as base64 and replaced; otherwise the last byte triggers
                // posting whatever remains. For example, a 300 KiB file is sent as 128, 128 and 44
                // KiB. A file of exactly 256 KiB is sent as two full chunks with no empty third
                // post, and an empty file posts nothing.
                for (int i = 0; i < buffer.Length; i++)
                {
                    byte b = buffer[i];
                    ms.Write(new byte[] { b }, 0, 1);
                    if (ms.Length == 128 * 1024)
                    {
                        //每128kb上传一次,少于128kb或者为最后剩余
                        byte[] cbytes = ms.ToArray();
                        string ssss = Convert.ToBase64String(cbytes);
                        pbreq.imgbase64 = ssss;
                        string jsonstr1 = JsonConvert.SerializeObject(pbreq);
                        // Chunks go to upload_base64.jsp on LRConfig.LRSiteServer one after
                        // another, in file order.
                        string posturl1 = LRConfig.LRSiteServer + "upload_base64.jsp?WebToken=YOUR_WEB_TOKEN";
                        string rsa1 = HttpUtil.SendHttpPost(posturl1, jsonstr1);
                        ms = new MemoryStream();

                    }
                    else
                    {
                        if (buffer.Length - 1 == i)
                        {
                            byte[] cbytes = ms.ToArray();
                            string ssss = Convert.ToBase64String(cbytes);
                            pbreq.imgbase64 = ssss;
                            string jsonstr1 = JsonConvert.SerializeObject(pbreq);
                            string posturl1 = LRConfig.LRSiteServer + "upload_base64.jsp?WebToken=YOUR_WEB_TOKEN";
                            string rsa1 = HttpUtil.SendHttpPost(posturl1, jsonstr1);
                            ms = new MemoryStream();
                        }
                    }

                }
                // The returned object reuses imgbase64 to carry the generated file name instead of
                // image data, with the same siteid and extension as the chunks.
                ModUploadImgRequest mod = new ModUploadImgRequest();
                mod.imgbase64 = Path.GetFileName((string)file);
                mod.siteid = LRConfig.LRSiteId;
                mod.fileex = System.IO.Path.GetExtension(dialog.FileName);

                var viewattchstr = JsonConvert.SerializeObject(mod);
                return viewattchstr;

            }

            return "";
        }
        /// <summary>
        /// チャット履歴情報ロード
        /// </summary>
        /// <param name="jsni"></param>
        /// <returns></returns>
        public string getChatHistoryDataInfo(string jsni)
        {
            // year, month, maxtick, pagesize, roomid and userid are forwarded as strings, and any
            // missing key becomes null.
            var json = JToken.Parse(jsni);
            ModAsycDataRequest mod = new ModAsycDataRequest()
            {
                action = "getChatHistoryData",
                siteid = LRConfig.LRSiteId,
                year = (string)json["year"],
                month = (string)json["month"],
                maxtick = (string)json["maxtick"],
                pagesize = (string)json["pagesize"],
                roomid = (string)json["roomid"],
                userid = (string)json["userid"]

            };
            string jsonresult = HttpUtil.SendHttpPost(LRConfig.LRMaster, JsonConvert.SerializeObject(mod));
            if (string.IsNullOrEmpty(jsonresult))
                return "error";
            // A reply that is not valid JSON for ModChatDataResult throws, as does a successful
            // reply whose Data is null.
            var mcd = JsonConvert.DeserializeObject<ModChatDataResult>(jsonresult);
            if (mcd.Success)
            {
                if (mcd.Data.Count > 0)
                {
                    foreach (var c in mcd.Data)
                    {
                        // Each record is stored in a local table named after its own userid, so a
                        // record with userid 42 goes to chathistory_42 and one reply can fill
                        // several tables.
                        DaoLocalDB.InsertChat("chathistory_"+c.userid, c);
                    }
                }
                // The page receives the records as returned, whether or not any were stored.
                return JsonConvert.SerializeObject(mcd.Data);
            }
            else
            {
                return "error:" + mcd.Error;
            }



        }


        /// <summary>
        /// メッセージ履歴情報メッセージ情報ロード
        /// </summary>
        /// <param name="jsni"></param>
        /// <returns></returns>
        public string getMsgHistoryData(string jsni)
        {
            // Reads only the local store and makes no server call. DaoLocalDB.getMessAge returns
            // JSON array text for table "message" and the given maxtick, and the msg field of its
            // first element is returned. An empty result or an empty array gives "".
            var json = JToken.Parse(jsni);
            string myJson = DaoLocalDB.getMessAge("message", (string)json["maxtick"]);
            if (!string.IsNullOrEmpty(myJson))
            {
                var jsonInfo = JArray.Parse(myJson);
                if (jsonInfo.Count > 0)
                {
                    return jsonInfo[0]["msg"].ToString();
                }
            }
            return "";
        }
        /// <summary>
        /// メッセージ情報ロード
        /// </summary>
        /// <param name="jsni"></param>
        /// <returns></returns>
        public string getMessageData(string jsni)
        {
            var json = JToken.Parse(jsni);
            ModAsycDataRequest mod = new ModAsycDataRequest()
            {
                action = "getMessageData",
                siteid = LRConfig.LRSiteId,
                year = (string)json["year"],
                month = (string)json["month"],
                maxtick = (string)json["maxtick"],
                pagesize = (string)json["pagesize"]

            };
            string jsonresult = HttpUtil.SendHttpPost(LRConfig.LRMaster, JsonConvert.SerializeObject(mod));
            if (string.IsNullOrEmpty(jsonresult))
                return "error";
            // A successful reply with records stores each record locally and returns them all
            // serialized. A failed reply returns "error:" followed by the server's Error text.
            var mcd = JsonConvert.DeserializeObject<ModMsgDataResult>(jsonresult);
            if (mcd.Success)
            {
                if (mcd.Data.Count > 0)
                {
                    foreach (var c in mcd.Data)
                    {
                        // Deleting by id before inserting makes a record that is fetched again
                        // replace its stored copy instead of adding a second one. InsertMsg then
                        // stores the whole record object in the same "message" table.
                        DaoLocalDB.delMessAge("message", c.id);
                        DaoLocalDB.InsertMessAge("message",
                        c.id,//维一键
                        c.atids,
                        c.banjiname,
                        c.banjiname2,
                        c.banjiname3,
                        c.bloghtml,
                        c.classnames,
                        c.createby,
                        c.createname,
                        c.cruuid,
                        c.headimg,
                        c.htmlcode,
                        c.imgsimg1,
                        c.imgsimg2,
                        c.imgsimg3,
                        c.imgsimg4,
                        c.imgsimg5,
                        c.imgsrc1,
                        c.imgsrc2,
                        c.imgsrc3,
                        c.imgsrc4,
                        c.imgsrc5,
                        c.isdian,
                        c.isxie,
                        c.mgid,
                        c.msg,
                        c.parentid,
                        c.pid,
                        c.showhead,
                        c.slevel,
                        c.status,
                        c.time);
                        DaoLocalDB.InsertMsg("message", c);
                    }
                }
                return JsonConvert.SerializeObject(mcd.Data);
            }
            else
            {
                return "error:" + mcd.Error;
            }

        }
        /// <summary>
        /// ダウンロード
        /// </summary>
        /// <param name="URI_TARGET"></param>
        /// <param name="URL_COVERPATH"></param>
        public void FileCopy(string URI_TARGET, string URL_COVERPATH)
        {
            // Each pass moves at most 40960 bytes, which is 40 KiB.
            const int BUFFER_SIZE = 40960;
            int nRead;
            int nTotal = 0;
            byte[] buffer = new byte[BUFFER_SIZE];
            // HttpUtil.DownFriendFile receives the source URI and the target path. Its integer
            // result is the byte total that the loop below runs until it reaches.
            int pos = HttpUtil.DownFriendFile(URI_TARGET, URL_COVERPATH);
            // FileMode.Create truncates any existing file at URL_COVERPATH.
            using (FileStream fileStream = new FileStream(URL_COVERPATH, FileMode.Create, FileAccess.Write))
            {
                do
                {
                    nRead = fileStream.Read(buffer, 0, BUFFER_SIZE);
                    fileStream.Write(buffer, 0, nRead);
                    nTotal += nRead;
                }
                while (nTotal < pos);
                fileStream.Close();
            }
        }
        /// <summary>
        /// 所有者アーカイブ情報ロード
        /// </summary>
        /// <param name="jsni"></param>
        /// <returns></returns>
        public string getCustomerArchivesInfo(string jsni)
        {
            var json = JToken.Parse(jsni);
            ModCustomerArchives mod = new ModCustomerArchives()
            {

                action = "customerArchivesData",
                siteid = LRConfig.LRSiteId,
                maxtick = (string)json["maxtick"],
                pagesize = (string)json["pagesize"]

            };
            string jsonresult = HttpUtil.SendHttpPost(LRConfig.LRMaster, JsonConvert.SerializeObject(mod));
            if (string.IsNullOrEmpty(jsonresult))
                return "error";
            // On success the data token is returned as JSON text without being stored locally. Any
            // other reply gives "error".
            var jsonInfo = JObject.Parse(jsonresult);
            if (jsonInfo.ContainsKey("success"))
            {
                bool bol = (bool)jsonInfo["success"];
                if (bol)
                {
                    return jsonInfo["data"].ToString();
                }
            }
            return "error";
        }
        /// <summary>
        /// アーカイブ情報ロード
        /// </summary>
        /// <param name="jsni"></param>
        /// <returns></returns>
        public string getArchivesInfo(string jsni)
        {
            var json = JToken.Parse(jsni);
            ModArchiveRequest mod = new ModArchiveRequest()
            {

                action = "getArchiveList",
                siteid = LRConfig.LRSiteId,
                maxtick = (string)json["maxtick"],
                pagesize = (string)json["pagesize"]

            };
            string jsonresult = HttpUtil.SendHttpPost(LRConfig.LRMaster, JsonConvert.SerializeObject(mod));
            if (string.IsNullOrEmpty(jsonresult))
                return "error";
            // The reply is read into ModArchiveRequest, the same type used for the request,
            // through its success, data and error members.
            var amod = JsonConvert.DeserializeObject<ModArchiveRequest>(jsonresult);
            if (amod.success)
            {
                if (amod.data.Count > 0)
                {
                    foreach (var c in amod.data)
                    {
                        // Upserts by cid: a record not yet in ModArchive is inserted and an
                        // existing one is updated through UpdateDocForid, so repeated loads do not
                        // add a second row for a stored cid.
                        var pc = DaoLocalDB.Get("ModArchive", c.cid);
                        if (pc == null)
                            DaoLocalDB.Insert("ModArchive", c);
                        else
                            DaoLocalDB.UpdateDocForid("ModArchive", c);
                    }
                }
                return JsonConvert.SerializeObject(amod.data);
            }
            else
            {
                return "error:" + amod.error;
            }



        }
    }
}
