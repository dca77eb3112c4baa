/*
 * Handles calls from an embedded page and returns a JSON envelope holding a callback method name
 * and a data string. Landing-page info is read and written through HTTP requests to the
 * landing-page service, and the service's result codes are mapped to the page's own codes. A
 * picture is picked in a file dialog run on the main form's thread and returned as a base64 data
 * URI, with GetImageType supplying the subtype. In every method the inner result is serialized on
 * its own, so the envelope's data field holds a JSON string rather than an object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyvoNo
{
    class FrmJSAPI_Dialog
    {
        /// <summary>
        /// 获取落地页信息
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public string GetLandingPageInfo(List<string> args)
        {
            // jo is the outer envelope and ret collects the result that is serialized into it, so
            // if an exception is thrown ret stays empty and the page receives "{}".
            JObject jo = new JObject();
            JObject ret = new JObject();
            try
            {
                string LRID = LRPara.SITEID;
                // The site ID is appended unencoded as the LRID query parameter.
                string resultData = HttpUtil.SendHttpGet(SystemPara.Landingpage_URL + "Repository/GetLandingPageInfo.ashx?LRID=" + LRID, false);

                JObject jd_sys = (JObject)JsonConvert.DeserializeObject(resultData);
                // The service reports success prinolia "1"; the page expects 0 for success and 1
                // for failure, so the codes are flipped here.
                if (jd_sys["code"].ToString() == "1")//成功
                {
                    // An empty data object counts as success with an empty string, the same as the
                    // "No Data" reply below.
                    if(jd_sys["data"].ToString() != "{}")
                    {
                        JObject tmpO = (JObject)JsonConvert.DeserializeObject(jd_sys["data"].ToString());
                        // The data object is stored as its indented JSON text, not as a nested
                        // object, so the page must parse it again.
                        ret.Add("data", tmpO.ToString());
                        ret.Add("code", 0);
                    }
                    else
                    {
                        ret.Add("data", "");
                        ret.Add("code", 0);
                    }
                }
                else if(jd_sys["code"].ToString() == "0" && jd_sys["msg"].ToString() == "No Data")
                {
                    ret.Add("data", "");
                    ret.Add("code", 0);
                }
                else if (jd_sys["code"].ToString() == "0")//错误
                {
                    // A plain failure returns code 1 with no data field, and any code other than
                    // "1" or "0" leaves ret empty.
                    ret.Add("code", 1);
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("SyvoNo-SelfEditPass:" + ex.ToString());
            }

            jo.Add("method", "GelfEditPassCallBack");
            jo.Add("data", JsonConvert.SerializeObject(ret));
            return JsonConvert.SerializeObject(jo);
        }

        /// <summary>
        /// 设置落地页信息
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public string SetLandingPageInfo(List<string> args)
        {
            JObject jo = new JObject();
            JObject ret = new JObject();
            try
            {
                // args[1] must hold the JSON text to save; a missing or malformed argument throws
                // and is caught below, leaving ret empty.
                JObject jsonData = JObject.Parse(args[1]);
                string LRID = LRPara.SITEID;
                string url = SystemPara.Landingpage_URL + "Repository/SetLandingPageInfo.ashx";
                // The body is the compact JSON, URL-encoded as a whole, with no form field name.
                string resultData = HttpUtil.SendHttpPost(url, HttpUtility.UrlEncode(jsonData.ToString(Formatting.None)), false);

                JObject jd_sys = (JObject)JsonConvert.DeserializeObject(resultData);
                if (jd_sys["code"].ToString() == "1")//成功
                {
                    ret.Add("code", 0);
                }
                else if (jd_sys["code"].ToString() == "0")//错误
                {
                    ret.Add("code", 1);
                    // Only the failure path logs the service message; success returns code 0
                    // alone.
                    MyDeBug.debug("SettingsManage-SetLandingPageInfo:" + jd_sys["msg"].ToString());
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("SyvoNo-SelfEditPass:" + ex.ToString());
            }

            jo.Add("method", "SelfEditPassCallBack");
            jo.Add("data", JsonConvert.SerializeObject(ret));
            return JsonConvert.SerializeObject(jo);
        }

        public string UpdPicture(List<string> args,frmMain fm)
        {
            JObject jo = new JObject();
            JObject ret = new JObject();
            OpenFileDialog ofd;
            try
            {
                ofd = new OpenFileDialog();
                ofd.Filter = "Images Files(*.Gif;*.Jpg;*.JPeG;*.Png)|*.Gif;*.Jpg;*.JPeG;*.Png";
                // Invoke runs the dialog on the form's UI thread and blocks until the delegate
                // finishes, so ret is filled before the code after the try reads it.
                fm.Invoke(new Action(() => {
                    bool b = ofd.ShowDialog() == DialogResult.OK;
                    if (!b)
                    {
                        // On cancel no data key is added, so the result carries only the name.
                        return;
                    }
                    FileInfo file = new FileInfo(ofd.FileName);
                    // Integer division in KiB keeps files under 2 MiB: 2,097,151 bytes gives 2047
                    // and passes, while 2,097,152 gives 2048 and falls through to empty data.
                    bool flag = file.Length/1024 < 2048;
                    if (flag)
                    {
                        Image image = Image.FromFile(ofd.FileName);
                        try
                        {
                            using (MemoryStream mStream = new MemoryStream())
                            {
                                // Saving in the image's own RawFormat keeps the original encoding.
                                image.Save(mStream, image.RawFormat);
                                string imageType = GetImageType(image.RawFormat);
                                byte[] imageBytes = mStream.ToArray();
                                string imgStr = "data:image/{0};base64,";
                                // A PNG file gives the prefix "data:image/Png;base64,", keeping
                                // the capitalization of ImageFormat.ToString.
                                imgStr = string.Format(imgStr, imageType);
                                imgStr = imgStr + Convert.ToBase64String(imageBytes);
                                ret.Add("data", (JToken)imgStr);
                            }
                            // Returning here skips the empty-data line below, so data is added
                            // only once, and the finally still disposes the image.
                            return;
                        }
                        finally
                        {

                            if (image != null) ((IDisposable)image).Dispose();

                        }
                    }

                    ret.Add("data", (JToken)"");
                }));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("SyvoNo-UpdPicture:" + ex.ToString());
            }

            // args[1] is echoed back as name and is read outside the try, so the caller must
            // supply at least two arguments.
            ret.Add("name", args[1]);
            jo.Add("method", "UpdPictureCallBack");
            jo.Add("data", JsonConvert.SerializeObject(ret));

            return JsonConvert.SerializeObject(jo);
        }

        /// <summary>
        /// Compares the format with the known ImageFormat instances; any other format, JPEG
        /// included, and any exception fall through to the Jpeg name.
        /// </summary>
        private string GetImageType(ImageFormat imageFormat)
        {
            try
            {
                if (imageFormat.Equals(ImageFormat.Bmp))
                {
                    return ImageFormat.Bmp.ToString();
                }

                if (imageFormat.Equals(ImageFormat.Gif))
                {
                    return ImageFormat.Gif.ToString();
                }
                if (imageFormat.Equals(ImageFormat.Icon))
                {
                    return ImageFormat.Icon.ToString();
                }
                if (imageFormat.Equals(ImageFormat.Png))
                {
                    return ImageFormat.Png.ToString();
                }
                if (imageFormat.Equals(ImageFormat.Exif))
                {
                    return ImageFormat.Exif.ToString();
                }
                if (imageFormat.Equals(ImageFormat.Emf))
                {
                    return ImageFormat.Emf.ToString();
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("SyvoNo-GetImageType:" + ex.ToString());
            }

            return ImageFormat.Jpeg.ToString();
        }
    }
}
