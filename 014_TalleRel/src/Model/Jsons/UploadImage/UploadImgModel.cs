namespace TalleRel.Model.Jsons.UploadImage
{
    /// <summary>
    /// 上传图片的请求（Appbind.ashx?action=upqrcode）
    /// </summary>
    public class UploadImgRequestModel
    {
        public string siteid { get; set; }
        public string fileex { get; set; }
        public string imgbase64 { get; set; }
    }

    /// <summary>
    /// 上传图片的返回结果
    /// </summary>
    public class UploadImgResult
    {
        public bool success { get; set; }
        public string error { get; set; }
        public string imgurl { get; set; }
    }
}
