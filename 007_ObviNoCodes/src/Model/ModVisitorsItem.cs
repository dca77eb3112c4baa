namespace ObviNo.Codes.Model
{
    /// <summary>
    /// 访客档案（更新档案归属时由页面以 JSON 传入）
    /// </summary>
    public class ModVisitorsItem
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string AppType { get; set; }
        public string Mobile { get; set; }
        public string WxCode { get; set; }
        public string GuishuOperator { get; set; }
        public string Remark { get; set; }
        public string QQ { get; set; }
        public string Email { get; set; }
        public string Tags { get; set; }
        public string Age { get; set; }
        public string Sex { get; set; }
        public string Adress { get; set; }
        public string VisitorType { get; set; }
        public string Appid { get; set; }
    }
}
