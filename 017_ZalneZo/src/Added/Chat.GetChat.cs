namespace ZalneZo
{
    // Fields of a chat row that the chat-history query (GetChat.3) fills and that Chat.cs lacks; their column names in
    // the database are hidden strings. index repeats id for the page's table.
    public partial class Chat
    {
        public string index { get; set; }
        public string groupId { get; set; }
        public string groupName { get; set; }
        public string fileName { get; set; }
        public string grade { get; set; }
        public string zxm { get; set; }
        public string kbmj { get; set; }
        public string kfzj { get; set; }
        public string yhyb { get; set; }
        public string zjsj { get; set; }
        public string zjbz { get; set; }
        public string zcje { get; set; }
        public string kmje { get; set; }
        public string xjlx { get; set; }
        public string xjqs { get; set; }
        public string remark { get; set; }
        public string status { get; set; }
        public string source { get; set; }
        public string jcjg { get; set; }
        public string gwmcjb { get; set; }
        public string ph { get; set; }
    }
}
