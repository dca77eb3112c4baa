/*
 * Holds an integer id and the strings bh and xm; a new instance starts with id 0 and both strings
 * null.
 */
#pragma warning disable
using Newtonsoft.Json;

namespace EllaTec.Codes.DingZhi.PELVIFEN.Model
{
    /// <summary>
    /// 账号模型
    /// </summary>
    public class AccountModel
    {
        public int id { get; set; }
        public string bh { get; set; }
        public string xm { get; set; }

        public AccountModel()
        {
        }
    }
}
