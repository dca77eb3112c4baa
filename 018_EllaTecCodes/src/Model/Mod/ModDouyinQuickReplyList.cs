/*
 * Specializes PoolListBase for quick-reply items and adds no members of its own.
 */
namespace EllaTec.Codes.Model.Mod
{
	public class ModDouyinQuickReplyList : PoolListBase<ModDouyinQuickReplyItem>
	{
	}
}
