/*
 * Pairs a reportName string with an integer id; id reads as 0 when it is never set.
 */
namespace HistoryRecord.Model.Jsons.SetCommonReport {
    public class SetCommonReport_init_output {
        public string reportName {
            get;
            set;
        }
        public int id {
            get;
            set;
        }
    }
}
