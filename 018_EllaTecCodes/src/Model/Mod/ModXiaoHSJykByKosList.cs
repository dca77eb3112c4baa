/*
 * Names a list of ModXiaoHSJykByKosItem built on PoolListBase, with no members of its own.
 */
namespace EllaTec.Codes.Model.Mod
{
    public class ModXiaoHSJykByKosList : PoolListBase<ModXiaoHSJykByKosItem>
    {
    }
}
