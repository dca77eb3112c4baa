// The typed data set behind CymeRiaConfig.xml (PublicClass.SaveAnalysisConfig/LoadAnalysisConfig), which no file of
// the part holds: one table "texts" of setting name (key) and value, written from its callers.
using System.Data;

namespace CymeRia.Code
{
    public class AnalysisConfig : DataSet
    {
        public AnalysisConfig()
        {
            DataSetName = "AnalysisConfig";
            texts = new textsDataTable();
            Tables.Add(texts);
        }

        public textsDataTable texts { get; }

        public class textsDataTable : DataTable
        {
            public textsDataTable() : base("texts")
            {
                DataColumn name = Columns.Add("name", typeof(string));
                Columns.Add("value", typeof(string));
                PrimaryKey = new[] { name };
            }

            public DataRow AddtextsRow(string name, string value)
            {
                return Rows.Add(name, value);
            }

            public DataRow FindByname(string name)
            {
                return Rows.Find(name);
            }
        }
    }
}
