using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
}
