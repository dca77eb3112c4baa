using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using System.Management;

namespace EllaTec.Codes.Model.Mod
{
}
