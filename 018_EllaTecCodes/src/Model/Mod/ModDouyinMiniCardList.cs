/*
 * Typed list of card records; all list behaviour comes from PoolListBase.
 */
namespace EllaTec.Codes.Model.Mod
{
    public class ModDouyinMiniCardList : PoolListBase<ModDouyinMiniCardItem> 
    {
    }
}
