namespace ObviNor.Model
{
    /// <summary>A visitor archive update as the page sends it (the fields DaoArchive reads).</summary>
    public class UpdateVisitorArchivesRequest
    {
        public string id { get; set; }
        public string visitorid { get; set; }
        public string name { get; set; }
        public string mobile { get; set; }
        public string wxcode { get; set; }
        public string guishuoperator { get; set; }
        public string remark { get; set; }
        public string visitortype { get; set; }
        public string qq { get; set; }
        public string email { get; set; }
        public string age { get; set; }
        public string address { get; set; }
        public string sex { get; set; }
        public string tag { get; set; }
    }
}
