/*
 * Declares an empty model class that holds no data or behaviour.
 */
namespace EllaTec.Codes.Model.Mod
{
	public class ModDouYinTGInfo
	{
	}
}
