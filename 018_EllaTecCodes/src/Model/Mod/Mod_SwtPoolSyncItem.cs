using Newtonsoft.Json.Linq;
using CalbelioLib;
using EllaTec.Codes.Common.FrameWork;
using EllaTec.Codes.Common.SwtHost;
using EllaTec.Codes.Common.Web;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Model.Mod
{
}
