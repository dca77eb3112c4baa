/*
 * DaoInternalSwtServer holds no state and has only an empty public constructor.
 */
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Dal
{
    public class DaoInternalSwtServer
    {
        public DaoInternalSwtServer()
        {
        }
    }
}
