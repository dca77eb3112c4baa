/*
 * Plain data holder for a company record; the constructor sets every string property to empty and
 * each number to zero, so none starts null.
 */
using System;

namespace WorkWechatClient.Code
{
    public class CurrentCompanyItem
    {
        public long CompanyId { get; set; }
        public string Name { get; set; }
        public string LinkMan { get; set; }
        public string LinkPhone { get; set; }
        public string QYCompanyId { get; set; }
        public DateTime AuthTime { get; set; }
        public int OnLineCount { get; set; }

        public CurrentCompanyItem()
        {
            CompanyId = 0;
            Name = "";
            LinkMan = "";
            LinkPhone = "";
            QYCompanyId = "";
            // Defaults to the time of construction rather than a fixed empty date.
            AuthTime = DateTime.Now;
            OnLineCount = 0;
        }
    }
}
