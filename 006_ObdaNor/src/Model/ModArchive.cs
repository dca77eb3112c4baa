namespace ObdaNor
{
    /// <summary>A visitor of the mini-program as the server sends it (csyncdoc), one row of tb_clients.</summary>
    public class ModArchive
    {
        public string cid { get; set; }
        public string swanid { get; set; }
        public string openid { get; set; }
        public string username { get; set; }
        public string userheadurl { get; set; }
        public string gender { get; set; }
        public string brand { get; set; }
        public string model { get; set; }
        public string pixelratio { get; set; }
        public string screenwidth { get; set; }
        public string screenheight { get; set; }
        public string windowwidth { get; set; }
        public string windowheight { get; set; }
        public string statusbarheight { get; set; }
        public string language { get; set; }
        public string version { get; set; }
        public string system { get; set; }
        public string platform { get; set; }
        public string fontsizesetting { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string speed { get; set; }
        public string accuracy { get; set; }
        public string altitude { get; set; }
        public string verticalaccuracy { get; set; }
        public string horizontalaltitude { get; set; }
        public string street { get; set; }
        public string citycode { get; set; }
        public string city { get; set; }
        public string country { get; set; }
        public string province { get; set; }
        public string streetnumber { get; set; }
        public string district { get; set; }
        public string tick { get; set; }
        public string mobile { get; set; }
        public string remark { get; set; }
        public string wechatcode { get; set; }
        public string createtime { get; set; }
        public string age { get; set; }
        public string qq { get; set; }
        public string position { get; set; }
        public string mark1 { get; set; }
        public string wakeuser { get; set; }
    }

    /// <summary>A chat as the server sends it (csynchischat), one row of tb_chat.</summary>
    public class ModChat
    {
        public string Cid { get; set; }
        public string Sid { get; set; }
        public string Siteid { get; set; }
        public string CreateTime { get; set; }
        public string EndTime { get; set; }
        public string IP { get; set; }
        public string IPMark { get; set; }
        public string IsMobile { get; set; }
        public string Keyword { get; set; }
        public string LastCusName { get; set; }
        public string NowCusName { get; set; }
        public string Ots { get; set; }
        public string Scene { get; set; }
        public string Source { get; set; }
        public string Tick { get; set; }
        public string Trails { get; set; }
        public string VisCount { get; set; }
        public string VisMsgCount { get; set; }
        public string CusMsgCount { get; set; }
        public string Sysmsgcount { get; set; }
    }

    /// <summary>A chat message as the server sends it (csynchismsg), one row of tb_msg.</summary>
    public class ModMsg
    {
        public string msgid { get; set; }
        public string cid { get; set; }
        public string sid { get; set; }
        public string username { get; set; }
        public string content { get; set; }
        public string msgtype { get; set; }
        public string source { get; set; }
        public string tick { get; set; }
        public string createtime { get; set; }
    }
}

namespace ObdaNor
{
    /// <summary>The upimg request: the site, the file extension and the image as base64.</summary>
    public class ModUploadImgRequest
    {
        public string siteid { get; set; }
        public string fileex { get; set; }
        public string file { get; set; }
    }

    /// <summary>The upimg reply: whether it was stored and the address of the image.</summary>
    public class ModUploadImg
    {
        public bool success { get; set; }
        public string imgurl { get; set; }
    }
}
