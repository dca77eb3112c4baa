using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using Newtonsoft.Json;

namespace EllaTec.Codes.Model.Mod
{
}
