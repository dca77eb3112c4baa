/*
 * Adds removal by site ID, under the writer lock, to a pooled list of cross-site items.
 */
namespace EllaTec.Codes.Model.Mod
{
	public class ModSwtCrossSiteList : PoolListBase<ModSwtCrossSiteItem>
	{
		public void Delete(string siteid)
		{
			try
			{
				m_Lock.AcquireWriterLock(-1);
				for (int i = 0; i < m_List.Count; i++)
				{
					if (m_List[i].SiteID == siteid)
					{
						m_List.RemoveAt(i);
						// Only the first match is removed.
						break;
					}
				}
			}
			catch
			{
			}
			finally
			{
				m_Lock.ReleaseWriterLock();
			}
		}
	}
}
