using EllaTec.Codes.Common;
using EllaTec.Codes.Common.PublicReference;
using EllaTec.Codes.Model.Zoos.Baidu;

namespace EllaTec.Codes.Model.Mod
{
}
