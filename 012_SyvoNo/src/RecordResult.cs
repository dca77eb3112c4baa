using System.Windows.Forms;

namespace SyvoNo
{
    /// <summary>
    /// 函数操作是否确认的记录
    /// </summary>
    public class RecordResult
    {
        /// <summary>
        /// 函数名称
        /// </summary>
        public string Method { get; set; }

        /// <summary>
        /// 函数可能带入的参数
        /// </summary>
        public string Data { get; set; }

      
    }
}
