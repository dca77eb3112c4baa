using Model;
using EllaTec.Codes.Common;

namespace Model
{
}
