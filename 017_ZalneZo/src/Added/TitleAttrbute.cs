using System;

namespace ZalneZo
{
    /// <summary>Column heading of a property when chats are listed or exported (Chat, ExcelUtils).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TitleAttrbute : Attribute
    {
        public string title { get; set; }
    }
}
