using Model;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.PublicReference;
using EllaTec.Codes.Model.Zoos.Qudao;

namespace Model
{
}
