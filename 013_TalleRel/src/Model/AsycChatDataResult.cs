/*
 * Groups a success flag, error text, a ChatModel list and a list of raw JObject documents; the
 * constructor hands the new instance to InitializeInstance.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace TalleRel.Model
{
    public partial class AsycChatDataResult
    {
        public bool Success { get; set; }

        public string Error { get; set; }

        public List<ChatModel> List { get; set; }

        public List<JObject> listDoc { get; set; }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public AsycChatDataResult()
        {
            InitializeInstance(this);
        }
    }
}
