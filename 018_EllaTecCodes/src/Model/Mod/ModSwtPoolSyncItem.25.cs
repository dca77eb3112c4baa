namespace EllaTec.Codes.Model.Mod
{
	public partial class ModSwtPoolSyncItem
	{
	}
}
