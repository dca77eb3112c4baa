using EllaTec.Codes.Common;

namespace EllaTec.Codes.Model.Mod
{
}
