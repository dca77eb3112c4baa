/*
 * Carries the reply for opening the history view: paging counters, column definitions and visitor
 * rows for the main table, sort field and direction, scroll offset, site id and page size. The
 * flags can_export and can_viewphone are strings, not bools, so callers must compare their text.
 * Only the constructor sets a value.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using HistoryRecord.Model.Dtos;

namespace HistoryRecord.Model.Jsons.HistoryFrm
{
    // http请求 查看记录 OK 返回参数
     public   class HistoryFrmInit_json_output
      {
                  public int selectedRow { get; set; }
                  public int Pageindex { set; get; }
                  public int PageCount { set; get; }
                  public int IndependentVisitors { set; get; }
                  public int DataCount { set; get; }
                  public int  totalcount{ set; get; }
                  public List<HistoryMainTableColumn> main_column { set; get; }
                  public List<V_visitorsOutputDto> main_data { set; get; }
                  public string can_export { set; get; }
                  public string  can_viewphone{ set; get; }
                  public string report_category{ set; get; }
                  public string sort_field{ set; get; }
                  public string sort_type{ set; get; }
                  public int scrollLeft{ set; get; }
                  public string site_id{ set; get; }
                  public int pagesize{ set; get; }
                  public bool batch_operation { set; get; }

                  public HistoryFrmInit_json_output()
                      : base()
                  {
                      // A bool already defaults to false, so this only makes the starting state
                      // explicit; batch operation stays off unless the reply sets it.
                      batch_operation = false; 
                  }
   }
}
