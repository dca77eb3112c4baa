using Newtonsoft.Json.Linq;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;
using Newtonsoft.Json;

namespace EllaTec.Codes.Common
{
    public partial class AppSendParaUtil
    {
    }
}
