using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.SwtHost;

namespace EllaTec.Codes.Model.Mod
{
}
