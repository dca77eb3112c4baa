using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Zoos.Qudao;

namespace Model
{
}
