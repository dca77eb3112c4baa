/*
 * Holds an application key and its secret as two plain settable strings.
 */
namespace EllaTec.Codes.Common
{
   public class BaiDuAppKey
    {
        public string appKey
        {
            get;
            set;
        }
        public string appSecret
        {
            get;
            set;
        }
    }
}
