namespace CymeRia.Code {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.Serializable()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [global::System.Xml.Serialization.XmlRootAttribute("OperatorsDS1")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    public partial class OperatorsDS1 : global::System.Data.DataSet {
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedTableSchema")]
        public partial class OperatorsDataTable : global::System.Data.TypedTableBase<OperatorsRow> {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            private void InitClass() {
                this.columnid = new global::System.Data.DataColumn("id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnid);
                this.columnname = new global::System.Data.DataColumn("name", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnname);
                this.columnpassword = new global::System.Data.DataColumn("password", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpassword);
                this.columnpurview = new global::System.Data.DataColumn("purview", typeof(long), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpurview);
                this.columnmaxline = new global::System.Data.DataColumn("maxline", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmaxline);
                this.columnfriends = new global::System.Data.DataColumn("friends", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfriends);
                this.columnServerkind = new global::System.Data.DataColumn("Serverkind", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnServerkind);
                this.columnnotetick = new global::System.Data.DataColumn("notetick", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnotetick);
                this.columnsmstick = new global::System.Data.DataColumn("smstick", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsmstick);
                this.columnduanxinid = new global::System.Data.DataColumn("duanxinid", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnduanxinid);
                this.columntelid = new global::System.Data.DataColumn("telid", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntelid);
                this.columnfriendname = new global::System.Data.DataColumn("friendname", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfriendname);
                this.columnnoteduanxin = new global::System.Data.DataColumn("noteduanxin", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnoteduanxin);
                this.columnhtml = new global::System.Data.DataColumn("html", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnhtml);
                this.columnorder = new global::System.Data.DataColumn("order", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnorder);
                this.columnareakey = new global::System.Data.DataColumn("areakey", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnareakey);
                this.columnurlkey = new global::System.Data.DataColumn("urlkey", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnurlkey);
                this.columnareakey1 = new global::System.Data.DataColumn("areakey1", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnareakey1);
                this.columnurlkey1 = new global::System.Data.DataColumn("urlkey1", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnurlkey1);
                this.columniplist = new global::System.Data.DataColumn("iplist", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columniplist);
                this.columnuploadsize = new global::System.Data.DataColumn("uploadsize", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuploadsize);
                this.columnmaclist = new global::System.Data.DataColumn("maclist", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmaclist);
                this.columnquanzhong = new global::System.Data.DataColumn("quanzhong", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnquanzhong);
                this.columnorder2 = new global::System.Data.DataColumn("order2", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnorder2);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnname}, true));
                this.columnid.AutoIncrement = true;
                this.columnname.AllowDBNull = false;
                this.columnname.Unique = true;
                this.columnname.MaxLength = 255;
                this.columnpassword.MaxLength = 255;
                this.columnpurview.DefaultValue = ((long)(0));
                this.columnfriends.MaxLength = 536870910;
                this.columnServerkind.MaxLength = 536870910;
                this.columnduanxinid.MaxLength = 50;
                this.columntelid.MaxLength = 255;
                this.columnfriendname.MaxLength = 255;
                this.columnhtml.MaxLength = 536870910;
                this.columnuploadsize.DefaultValue = 10;
                this.columnorder2.DefaultValue = "";
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public OperatorsRow NewOperatorsRow() {
                return ((OperatorsRow)(this.NewRow()));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new OperatorsRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(OperatorsRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.OperatorsRowChanged != null)) {
                    this.OperatorsRowChanged(this, new OperatorsRowChangeEvent(((OperatorsRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.OperatorsRowChanging != null)) {
                    this.OperatorsRowChanging(this, new OperatorsRowChangeEvent(((OperatorsRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.OperatorsRowDeleted != null)) {
                    this.OperatorsRowDeleted(this, new OperatorsRowChangeEvent(((OperatorsRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.OperatorsRowDeleting != null)) {
                    this.OperatorsRowDeleting(this, new OperatorsRowChangeEvent(((OperatorsRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public void RemoveOperatorsRow(OperatorsRow row) {
                this.Rows.Remove(row);
            }
        }
    }
}
