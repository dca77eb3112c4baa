using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common.SwtHost;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Model.Mod
{
}
