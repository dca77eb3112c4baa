/*
 * Pooled list of department items, with no members beyond its base class.
 */
namespace EllaTec.Codes.Model.Mod
{
   public class ModSwtDeptmentList:PoolListBase<ModSwtDeptmentItem>
   {
   }
}
