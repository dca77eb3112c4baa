using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Model.Mod
{
}
