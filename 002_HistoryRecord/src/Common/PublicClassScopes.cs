using System.Linq;
using HistoryRecord.Model;
using HistoryRecord.Model.Jsons;

namespace HistoryRecord.Common
{
    // The closure classes that PublicClass uses in its lambdas (the compiler made them; their file is not in the repo).

    /// <summary>The language of an IP lookup (SearchIPLocation).</summary>
    public class IpLocationScope
    {
        public string lng;
    }

    /// <summary>An IP as a number, matched against the IP table ranges for one language (SearchIPLocation).</summary>
    public class IpMatchScope
    {
        public IpLocationScope locationScope;
        public long intip;

        public bool IsMatch(IPItem item) => item.IP1 <= intip && intip <= item.IP2 && (string.IsNullOrEmpty(locationScope?.lng) || item.Lng == locationScope.lng);
    }

    /// <summary>The refer of one search condition (GetSecrchReplenish).</summary>
    public class ReferScope
    {
        public string refer;

        /// <summary>Whether the refer names the given search engine host.</summary>
        public bool IsSearchEngine(string engine) => !string.IsNullOrEmpty(refer) && refer.Contains(engine);
    }

    /// <summary>One chat category number out of a list (chat kind names).</summary>
    public class ChatKindScope
    {
        public string s;

        public bool IsMatch(ModSwtChatKindItem item) => item.ID.ToString() == s;
    }

    /// <summary>A report looked up by its name.</summary>
    public class ReportNameScope
    {
        public string reportName;

        public bool IsMatch(ReportXMLModel report) => report.name == reportName;
    }

    /// <summary>The report marked as default.</summary>
    public class DefaultReportScope
    {
        public static readonly DefaultReportScope Instance = new DefaultReportScope();

        public bool IsDefaultReport(ReportXMLModel report) => report.isDefault;
    }
}
