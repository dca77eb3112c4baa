using Newtonsoft.Json.Linq;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Server.Redis;
using EllaTec.Codes.Pool;
using Newtonsoft.Json;
using DLibDNS;
using DLibDNS.Communication;
using EllaTec.Codes.Server.SQLServer;
using EllaTec.Codes.Net.CSRedis;
using EllaTec.Controls;

namespace EllaTec.Codes.Common
{
    public partial class AppSendParaUtil
    {
    }
}
