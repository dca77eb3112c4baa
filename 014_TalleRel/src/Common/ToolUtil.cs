/*
 * Copies all rows of an open data reader into a new DataTable whose columns take the reader's
 * field names and types, then wraps it alone in a new DataSet. The reader is read to its end but
 * not closed.
 */
using System.Data;

namespace TalleRel.Common
{
    public class ToolUtil
    {
        public static DataSet GetDataSet(IDataReader reader)
        {
            DataTable dataTable = new DataTable();
            int fieldCount = reader.FieldCount;
            for (int i = 0; i < fieldCount; i++)
            {
                dataTable.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
            }
            // Loading mode suspends notifications and index upkeep during the bulk load; one
            // buffer is reused for each row's values.
            dataTable.BeginLoadData();
            object[] objData = new object[fieldCount];
            while (reader.Read())
            {
                reader.GetValues(objData);
                dataTable.LoadDataRow(objData, true);
            }
            dataTable.EndLoadData();
            DataSet ds = new DataSet();
            ds.Tables.Add(dataTable);
            return ds;
        }
    }
}
