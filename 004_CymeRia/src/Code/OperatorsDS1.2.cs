// The parts of the typed data set OperatorsDS1 that its designer piece uses and does not hold: the tables'
// columns and constructors, the Operators row and its change event, and the Serverkind (department) table that
// ChatData reads by id. The set is filled from the server's operator XML (PublicClass.GetOperatorData).
namespace CymeRia.Code {

    public partial class OperatorsDS1 {

        private OperatorsDataTable tableOperators;
        private ServerkindDataTable tableServerkind;

        public OperatorsDS1() {
            this.DataSetName = "OperatorsDS1";
            this.tableOperators = new OperatorsDataTable();
            base.Tables.Add(this.tableOperators);
            this.tableServerkind = new ServerkindDataTable();
            base.Tables.Add(this.tableServerkind);
        }

        public OperatorsDataTable Operators => this.tableOperators;

        public ServerkindDataTable Serverkind => this.tableServerkind;

        public delegate void OperatorsRowChangeEventHandler(object sender, OperatorsRowChangeEvent e);

        public partial class OperatorsDataTable {
            private global::System.Data.DataColumn columnid;
            private global::System.Data.DataColumn columnname;
            private global::System.Data.DataColumn columnpassword;
            private global::System.Data.DataColumn columnpurview;
            private global::System.Data.DataColumn columnmaxline;
            private global::System.Data.DataColumn columnfriends;
            private global::System.Data.DataColumn columnServerkind;
            private global::System.Data.DataColumn columnnotetick;
            private global::System.Data.DataColumn columnsmstick;
            private global::System.Data.DataColumn columnduanxinid;
            private global::System.Data.DataColumn columntelid;
            private global::System.Data.DataColumn columnfriendname;
            private global::System.Data.DataColumn columnnoteduanxin;
            private global::System.Data.DataColumn columnhtml;
            private global::System.Data.DataColumn columnorder;
            private global::System.Data.DataColumn columnareakey;
            private global::System.Data.DataColumn columnurlkey;
            private global::System.Data.DataColumn columnareakey1;
            private global::System.Data.DataColumn columnurlkey1;
            private global::System.Data.DataColumn columniplist;
            private global::System.Data.DataColumn columnuploadsize;
            private global::System.Data.DataColumn columnmaclist;
            private global::System.Data.DataColumn columnquanzhong;
            private global::System.Data.DataColumn columnorder2;
            public OperatorsDataTable() {
                this.TableName = "Operators";
                this.InitClass();
            }

            public event OperatorsRowChangeEventHandler OperatorsRowChanging;
            public event OperatorsRowChangeEventHandler OperatorsRowChanged;
            public event OperatorsRowChangeEventHandler OperatorsRowDeleting;
            public event OperatorsRowChangeEventHandler OperatorsRowDeleted;
        }

        public partial class OperatorsRow : global::System.Data.DataRow {
            internal OperatorsRow(global::System.Data.DataRowBuilder rb) : base(rb) { }
        }

        public class OperatorsRowChangeEvent : global::System.EventArgs {
            public OperatorsRowChangeEvent(OperatorsRow row, global::System.Data.DataRowAction action) {
                this.Row = row;
                this.Action = action;
            }
            public OperatorsRow Row { get; }
            public global::System.Data.DataRowAction Action { get; }
        }

        public partial class ServerkindDataTable : global::System.Data.TypedTableBase<ServerkindRow> {
            private global::System.Data.DataColumn columnid;
            private global::System.Data.DataColumn columnname;

            public ServerkindDataTable() {
                this.TableName = "Serverkind";
                this.columnid = new global::System.Data.DataColumn("id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnid);
                this.columnname = new global::System.Data.DataColumn("name", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnname);
                this.PrimaryKey = new global::System.Data.DataColumn[] { this.columnid };
            }

            public int Count => this.Rows.Count;

            public ServerkindRow FindByid(int id) {
                return ((ServerkindRow)(this.Rows.Find(new object[] { id })));
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new ServerkindRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(ServerkindRow);
            }
        }

        public partial class ServerkindRow : global::System.Data.DataRow {
            private readonly ServerkindDataTable tableServerkind;

            internal ServerkindRow(global::System.Data.DataRowBuilder rb) : base(rb) {
                this.tableServerkind = ((ServerkindDataTable)(this.Table));
            }

            public int id => (int)this["id"];

            public string name => this.IsNull("name") ? "" : (string)this["name"];
        }
    }
}
