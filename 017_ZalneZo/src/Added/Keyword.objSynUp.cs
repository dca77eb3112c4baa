using System.Threading;
using Newtonsoft.Json.Linq;

namespace ZalneZo
{
    internal partial class Keyword
    {
        // The two closure objects of EditPubCategoriesGeneralSpeech(New) (Keyword.15) are not in the first commit:
        // written from their callers. The edit posts the same request as the add (AsynAddPubCategoriesSpeech), which
        // carries the ID of the category speech, on a pool thread as the add does.
        private sealed class objSynUp
        {
            public Keyword Owner;
            public JObject joPara;
            public void Apply() => ThreadPool.QueueUserWorkItem(Owner.AsynAddPubCategoriesSpeech, joPara.ToString());
        }

        private sealed class objSynUpNew
        {
            public Keyword Owner;
            public JObject joPara;
            public void Apply() => ThreadPool.QueueUserWorkItem(Owner.AsynAddPubCategoriesSpeech, joPara.ToString());
        }
    }
}
