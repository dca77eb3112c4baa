/*
 * Typed list of ModXiaoHSLuoDiItem entries; its empty constructor adds nothing beyond
 * PoolListBase.
 */
namespace EllaTec.Codes.Model.Mod
{
    public class ModXiaoHSLuoDiList : PoolListBase<ModXiaoHSLuoDiItem>
    {
        public ModXiaoHSLuoDiList()
        {

        }
    }
}
