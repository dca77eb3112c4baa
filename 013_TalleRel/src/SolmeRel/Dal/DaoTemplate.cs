/*
 * Turns a JSON payload whose "img" field holds a base64 image data URI into an uploaded image URL,
 * returned as JSON with success, error and img keys. The extension comes from the MIME prefix, and
 * the payload after the first comma is sent to ServiceHelper.UploadImg with the site id.
 * Exceptions are logged and leave success false.
 */
using TalleRel.Common;
using TalleRel.Model.Jsons.UploadImage;
using Newtonsoft.Json.Linq;
using System;

namespace SolmeRel.Dal
{
    class DaoTemplate
    {
        public static string Base64ShiftUrl(object para)
        {
            string result = "";
            dynamic obj = new JObject();
            string error = "";
            Boolean flag = false;
            try
            {
                // para must be a JSON string; a missing "img" key throws and is caught below.
                dynamic data = JObject.Parse((string)para);
                string base64Str = data["img"].ToString();
                int pos;
                string fenge = "";
                // Any other prefix yields success false and an empty img.
                if (base64Str.Contains("data:image/jpeg;base64,")
                    || base64Str.Contains("data:image/png;base64")
                    || base64Str.Contains("data:image/jpg;base64")
                    || base64Str.Contains("data:image/gif;base64"))
                {
                    // Example: "data:image/png;base64,iVBOR..." gives pos 21, so path is
                    // "iVBOR...".
                    pos = base64Str.IndexOf(",");
                    string path = base64Str.Substring(pos + 1);
                    // ".jpg" survives only for the image/jpg prefix.
                    fenge = ".jpg";
                    if (base64Str.Contains("data:image/jpeg;base64,"))
                    {
                        fenge = ".jpeg";
                    }
                    else if (base64Str.Contains("data:image/png;base64"))
                    {
                        fenge = ".png";
                    }
                    else if (base64Str.Contains("data:image/gif;base64"))
                    {
                        fenge = ".gif";
                    }
                    UploadImgResult apiResult = ServiceHelper.UploadImg(fenge, SystemPara.Siteid, path);
                    data["img"] = "https://imageservice.example/api/".Replace("api", "cimg") + apiResult.imgurl;
                    //url
                    result = "https://imageservice.example/api/" + apiResult.imgurl;
                    flag = true;
                }
            }
            catch (Exception err)
            {
                MyDebug.debug("Base64ShiftUrl Error", err);
            }
            // The three keys are added even after an exception.
            obj.Add("success", flag);
            obj.Add("error", error);
            obj.Add("img", result);
            return obj.ToString();
        }
    }
}
