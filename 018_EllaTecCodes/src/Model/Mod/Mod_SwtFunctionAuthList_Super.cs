using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
}
