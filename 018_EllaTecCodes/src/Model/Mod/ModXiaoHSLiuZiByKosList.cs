/*
 * Names a list of ModXiaoHSLiuZiByKosItem built on PoolListBase, without extra members.
 */
namespace EllaTec.Codes.Model.Mod
{
    public class ModXiaoHSLiuZiByKosList : PoolListBase<ModXiaoHSLiuZiByKosItem>
    {
    }
}
