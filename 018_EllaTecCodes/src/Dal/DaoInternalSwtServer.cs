using Newtonsoft.Json.Linq;
using EllaTec.Codes.Config;
using EllaTec.Codes.MoXing;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// Holds no state or members, and the constructor does nothing.
    /// </summary>
    public class DaoInternalSwtServer
    {
        public DaoInternalSwtServer()
        {
        }
    }
}
