namespace EllaTec.Codes.Model.Mod
{
    using System;

    /// <summary>
    /// 常用文件管理列表项
    /// </summary>
    public class ModSwtChangYongFileItem
    {
        /// <summary>文件大小的显示文本</summary>
        public string FileSizeString { get; set; } = "";
        /// <summary>是否远程文件</summary>
        public bool IsRemote { get; set; }

        public string FileName { get; set; }
        public string FileSize { get; set; }
        public DateTime UploadTime { get; set; }
        /// <summary>
        /// Returns a new JObject on each call, so changing the result does not affect this item.
        /// </summary>
        public Newtonsoft.Json.Linq.JObject GetJson()
        {
            Newtonsoft.Json.Linq.JObject rvalue = new Newtonsoft.Json.Linq.JObject();

            rvalue.Add("FileName", this.FileName);

            rvalue.Add("FileSize", this.FileSize);
            // UploadTime is written as formatted text from BelnoRix rather than as a JSON date;
            // FileSize is passed through unchanged as a string.
            rvalue.Add("UploadTime", BelnoRix.ToDateTimeFormat_YMDHMS_String(this.UploadTime));

            return rvalue;
        }

    }
}
