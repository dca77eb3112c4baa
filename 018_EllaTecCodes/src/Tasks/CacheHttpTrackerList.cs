using System.Collections.Generic;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Tasks.AsyncHttpTrackerTaskSpace
{
    /// <summary>HTTP tracker rows buffered until AsyncHttpTrackerTask writes them to the tracker database.</summary>
    public class CacheHttpTrackerList
    {
        private readonly List<HttpTrackerModel> items = new List<HttpTrackerModel>();

        public void AppendItem(HttpTrackerModel item)
        {
            lock (items) items.Add(item);
        }

        public List<HttpTrackerModel> TakeAll()
        {
            lock (items)
            {
                var all = new List<HttpTrackerModel>(items);
                items.Clear();
                return all;
            }
        }
    }
}
