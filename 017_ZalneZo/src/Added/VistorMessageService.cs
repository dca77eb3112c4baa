using System.Threading.Tasks;
using ZalneZo.Model;

namespace TCPServerKFpybly01002.VistorMessageService
{
    // The TCP visitor-message service that GetChat tries before HTTP (not in the first commit). This program opens no
    // connection to it (nothing in the part connects one), so an update over it reports failure and the caller posts
    // the archive over HTTP, as its comment says.
    public class VistorMessageServiceManage
    {
        public static VistorMessageServiceManage Instance { get; } = new VistorMessageServiceManage();

        public Task<bool> UpdateVisitorArchives_fromTcp(UpdateVisitorArchives_json_input model)
        {
            return Task.FromResult(false);
        }
    }
}
