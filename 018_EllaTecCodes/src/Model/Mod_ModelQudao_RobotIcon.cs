using EllaTec.Codes.Common;

namespace Model
{
}
