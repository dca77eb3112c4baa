/*
 * Typed list of ModXiaoHSLiuZiItem entries, adding nothing to its PoolListBase base.
 */
namespace EllaTec.Codes.Model.Mod
{
    public class ModXiaoHSLiuZiList : PoolListBase<ModXiaoHSLiuZiItem>
    {
        public ModXiaoHSLiuZiList()
        {

        }
    }
}
