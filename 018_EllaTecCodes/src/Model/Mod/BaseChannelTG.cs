/*
 * Holds a record's channel identifiers as a plain data object. Newtonsoft.Json maps each property
 * to a lowercase key, and the agent name is read and written under qudaoagentname rather than a
 * key based on the property name.
 */
using System.Runtime.CompilerServices;

namespace EllaTec.Codes.Model.Mod
{
    public partial class BaseChannelTG
    {
        [Newtonsoft.Json.JsonProperty("channeltype")]
        public string ChannelType { get; set; }

        [Newtonsoft.Json.JsonProperty("channelaccountid")]
        public string ChannelAccountId { get; set; }

        [Newtonsoft.Json.JsonProperty("channelcreativeid")]
        public string ChannelCreativeId { get; set; }

        [Newtonsoft.Json.JsonProperty("channelplanid")]
        public string ChannelPlanId { get; set; }


        [Newtonsoft.Json.JsonProperty("qudaoagentname")]
        public string ChannelAgentName { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BaseChannelTG()
        {
        }
    }
}
