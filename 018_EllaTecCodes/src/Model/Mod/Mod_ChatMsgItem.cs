using Newtonsoft.Json.Linq;
using CalbelioLib;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using Newtonsoft.Json;

namespace EllaTec.Codes.Model.Mod
{
}
