/*
 * Wraps HttpWebRequest for simple GET and form POST calls that return the response body as a UTF-8
 * string. Both methods send the shared DefultUserAgent and accept a CookieContainer, so a caller
 * can keep session cookies across requests. Both return an empty string when something fails. GET
 * discards its failures silently, while POST writes them through ErrorLog.AddErrorLog.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace DorreBex.Code
{
    /// <summary>
    /// http捠怣偺偨傔偺僣乕儖
    /// </summary>
    public class HttpUtil
    {

        /// <summary>
        /// 僨僼僅儖僩偺儀乕僗傪採嫙偡傞儞僪偩偡丅
        /// </summary>
        public static string DefultUserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.1; GTB7.4; .NET CLR 2.0.50727; .NET CLR 3.5.30729; InfoPath.1)";

        /// <summary>
        /// GET丗乽,乿偱歑愗傜傟偨僷儔儊乕僞偵婎偮偒丄
        /// 巜掕偝傟偨僒乕僦僗偵偮偄偰GET曽幃偱HTTP僼傽僀儖偵偲偭偰偔傞丅
        /// address偼僞乕僎僢僩偺儈僯僑僱乕僔儑儞偺僷僗偄傝偩朷丅
        /// 乽,乿偱歑傞偙偲偼丄僷儔儊乕僞傪慖傃戜偣傞偙偲偑偱偒傞丅
        /// 偨偩偟,乽,乿偼京嵏傃strParam.sVAlue偵僚僂儅僎僣偸偡丅
        /// </summary>
        /// <param name="address">摦嶌偝偣偨偄僒乕僦僗傪巜掕傝偩朷丅</param>
        /// <returns></returns>
        public static string SendHttpGet(string address,CookieContainer cookies, int timeout = 3000)
        {
            string strSendReceiveData = "";      //怣偑庢摼偟偨僨乕僞亂怣傝抣
            HttpWebRequest req = null;        // Web 梫媮
            HttpWebResponse res = null;       // Web 墳摎
            try
            {
                CookieContainer cc = cookies;
                //Web 梫媮偺嶌惉
                req = (HttpWebRequest)WebRequest.Create(address);
                // A null container means the request neither sends nor stores cookies.
                req.CookieContainer = cc;
                req.UserAgent = DefultUserAgent;
                req.AllowAutoRedirect = true;
                req.Timeout = timeout;

                //Web 墳摎偺庢摼
                res = (HttpWebResponse)req.GetResponse();

                // The body is decoded as UTF-8 whatever charset the server declares.
                StreamReader sr = new StreamReader(res.GetResponseStream(), Encoding.UTF8); //StreamReader僆僽僕僃僋僩偨偒
                strSendReceiveData = sr.ReadToEnd(); //墳摎僨乕僞亂strSendReceiveData傊
                sr.Close();

            }
            catch
            {
                //偙偙屰偙偺偪傚偭偲崟偭偰傞
            }
            finally
            {
                // Abort and Close run on both the success and the failure paths, so the connection
                // is released even when reading threw.
                if (req != null) req.Abort(); //Web 梫媮偺廔椆
                if (res != null) res.Close(); //媔僸塃偺僗僩儕乕儉偺僋儘乕僘 亙MSDN亜捈晜  
            }

            // The result is "" when the request, response or read failed, which is the same value
            // as an empty body.
            return strSendReceiveData;
        }

        /// <summary>
        /// POST丗乽,乿偱歑愗傜傟偨僷儔儊乕僞偵婎偮偒丄
        /// 巜掕偝傟偨僒乕僦僗偵偮偄偰POST曽幃偱HTTP僼傽僀儖偵偲偭偰偔傞丅
        /// address偼僞乕僎僢僩偺WEB僒僀僩偺僒乕僽儗僢僩僷僗偄傝偩朷丅
        /// bodyt偼POST僷儔儊乕僞丅
        /// POST偺偲偒偼惍宍偝傟偨僷儔儊乕僞亂key=value僷儔儊乕僞傰傣傣亃傪巜路偡傞偙偲丅
        /// POST偼僷儔儊乕僞偺parseAllowPost偑trueB偺偲偒偺傒嬫壛偝傟偨僷儔儊乕僞偡傋偰偵pSV傪梸偡偽崱暿偵丄&p=v傒偨偄偵懳墳偡傞僒僽僗僴僢僔儏偑嬫壛偱偒傞丅
        /// </summary>
        /// <param name="address">摦嶌偝偣偨偄僒乕僦僗僔儁僽儗僽僸僸乕偄傝偩朷亂巜掕儈儈僗</param>
        /// <param name="body">乽,乿偱歑愗傜傟偨POST僷儔儊乕僞</param>
        /// <returns></returns>
        public static string SendHttpPost(string address, string body)
        {

            // This shorter form uses no cookies and a 60-second timeout.
            return SendHttpPost(address, body, null, 60000);
        }

        public static string SendHttpPost(string address, string body,CookieContainer cookies, int timeout)
        {
            // 偙天傔傇偟摍傞倿偟坯抲

            string strSendReceiveData = "";      //怣偑庢摼偟偨僨乕僞亂怣傝抣
            HttpWebRequest req = null;        // Web 梫媮
            HttpWebResponse res = null;       // Web 墳摎
            try
            {
                //Web 梫媮偺嶌惉
                req = (HttpWebRequest)WebRequest.Create(address);
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                req.CookieContainer = cookies;
                req.UserAgent = DefultUserAgent;

                //揥偺乣亜суuure3僷儔儊乕僞傪乮 , @ ) ( 亅僐僕僐僕) 乽body乿傊昞摦慻傒崬傒
                byte[] sendData = Encoding.UTF8.GetBytes(body);
                req.ContentLength = sendData.Length;
                req.Timeout = timeout;

                // The full body has to be written and the stream closed before GetResponse is
                // called.
                Stream outStream = req.GetRequestStream(); //HttpWebRequest僷儔儊乕僞偺彂偒崬傒
                outStream.Write(sendData, 0, sendData.Length);
                outStream.Close();
                //Web 墳摎偺庢摼
                res = (HttpWebResponse)req.GetResponse();
                StreamReader sr = new StreamReader(res.GetResponseStream(), Encoding.UTF8); //StreamReader彂偒崬傒僷僗偺巜掕
                strSendReceiveData = sr.ReadToEnd(); //墳摎僨乕僞亂strSendReceiveData傊
                sr.Close(); //StreamReader摦嶌偺廔椆

            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, and the method then returns the empty string.
                ErrorLog.AddErrorLog(ex,"僼傽僀儖捈扨晞惁傕");
            }
            finally
            {
                if (req != null) req.Abort(); //Web 梫媮偺廔椆
                if (res != null) res.Close(); //媔僸塃偺僗僩儕乕儉偺僋儘乕僘 亙MSDN亜捈晜  
            }
            return strSendReceiveData;
        }
    }


}
