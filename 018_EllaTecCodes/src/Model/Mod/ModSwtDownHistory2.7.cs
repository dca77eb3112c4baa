using EllaTec.Codes.CacheBase;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.Extensions;
using EllaTec.Codes.Component;
using EllaTec.Codes.Constant;
using EllaTec.Codes.JsonEntity.SwtCpuLocalProperty;
using EllaTec.Codes.JsonEntity.SwtDownHistory;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;
using EllaTec.Codes.ViewCodeModel.SwtTimeConsume;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtDownHistory2
    {
    }
}
