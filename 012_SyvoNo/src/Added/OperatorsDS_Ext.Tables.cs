// The generated parts of the typed DataSet OperatorsDS_Ext that OperatorsDS_Ext.Designer.cs refers to but
// does not hold (its .xsd is absent): the set itself, the Operators table, the column fields and the row events.
namespace SyvoNo
{
    using System;
    using System.Data;

    public partial class OperatorsDS_Ext
    {
        private OperatorsDataTable tableOperators;
        private ServerkindDataTable tableServerkind;

        public OperatorsDS_Ext()
        {
            DataSetName = "OperatorsDS1";
            tableOperators = new OperatorsDataTable();
            Tables.Add(tableOperators);
            tableServerkind = new ServerkindDataTable();
            Tables.Add(tableServerkind);
        }

        public OperatorsDataTable Operators => tableOperators;
        public ServerkindDataTable Serverkind => tableServerkind;

        public delegate void ServerkindRowChangeEventHandler(object sender, ServerkindRowChangeEvent e);

        public class ServerkindRowChangeEvent : EventArgs
        {
            public ServerkindRowChangeEvent(ServerkindRow row, DataRowAction action) { Row = row; Action = action; }
            public ServerkindRow Row { get; }
            public DataRowAction Action { get; }
        }

        public partial class ServerkindDataTable
        {
            private DataColumn columnid, columnname, columnnote, columnlng, columnmaxocount;
        }

        public partial class ServerkindRow
        {
            private readonly ServerkindDataTable tableServerkind;
            internal ServerkindRow(DataRowBuilder rb) : base(rb) { tableServerkind = (ServerkindDataTable)Table; }
        }

        public partial class OperatorsRow
        {
            private readonly OperatorsDataTable tableOperators;
            internal OperatorsRow(DataRowBuilder rb) : base(rb) { tableOperators = (OperatorsDataTable)Table; }
        }

        /// <summary>The operators of a site, one row an operator, keyed by name.</summary>
        public class OperatorsDataTable : TypedTableBase<OperatorsRow>
        {
            public OperatorsDataTable()
            {
                TableName = "Operators";
                Add("id", typeof(int)).AutoIncrement = true;
                var name = Add("name", typeof(string));
                Add("password", typeof(string));
                Add("purview", typeof(long));
                Add("maxline", typeof(int));
                Add("friends", typeof(string));
                Add("Serverkind", typeof(string));
                Add("notetick", typeof(DateTime));
                Add("smstick", typeof(DateTime));
                foreach (var c in new[] { "duanxinid", "telid", "friendname" }) Add(c, typeof(string));
                Add("noteduanxin", typeof(bool));
                Add("html", typeof(string));
                Add("order", typeof(int));
                foreach (var c in new[] { "areakey", "urlkey", "areakey1", "urlkey1", "iplist" }) Add(c, typeof(string));
                Add("uploadsize", typeof(int));
                foreach (var c in new[] { "maclist", "quanzhong", "order2", "forbiddentime" }) Add(c, typeof(string));
                PrimaryKey = new[] { name };
            }

            DataColumn Add(string name, Type type) => Columns.Add(name, type);

            public DataColumn idColumn => Columns["id"];
            public DataColumn nameColumn => Columns["name"];
            public DataColumn passwordColumn => Columns["password"];
            public DataColumn purviewColumn => Columns["purview"];
            public DataColumn maxlineColumn => Columns["maxline"];
            public DataColumn friendsColumn => Columns["friends"];
            public DataColumn ServerkindColumn => Columns["Serverkind"];
            public DataColumn notetickColumn => Columns["notetick"];
            public DataColumn smstickColumn => Columns["smstick"];
            public DataColumn duanxinidColumn => Columns["duanxinid"];
            public DataColumn telidColumn => Columns["telid"];
            public DataColumn friendnameColumn => Columns["friendname"];
            public DataColumn noteduanxinColumn => Columns["noteduanxin"];
            public DataColumn htmlColumn => Columns["html"];
            public DataColumn orderColumn => Columns["order"];
            public DataColumn areakeyColumn => Columns["areakey"];
            public DataColumn urlkeyColumn => Columns["urlkey"];
            public DataColumn areakey1Column => Columns["areakey1"];
            public DataColumn urlkey1Column => Columns["urlkey1"];
            public DataColumn iplistColumn => Columns["iplist"];
            public DataColumn uploadsizeColumn => Columns["uploadsize"];
            public DataColumn maclistColumn => Columns["maclist"];
            public DataColumn quanzhongColumn => Columns["quanzhong"];
            public DataColumn order2Column => Columns["order2"];
            public DataColumn forbiddentimeColumn => Columns["forbiddentime"];

            public int Count => Rows.Count;
            public OperatorsRow this[int index] => (OperatorsRow)Rows[index];
            public OperatorsRow FindByname(string name) => (OperatorsRow)Rows.Find(name);
            protected override DataTable CreateInstance() => new OperatorsDataTable();
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new OperatorsRow(builder);
            protected override Type GetRowType() => typeof(OperatorsRow);
        }
    }
}
