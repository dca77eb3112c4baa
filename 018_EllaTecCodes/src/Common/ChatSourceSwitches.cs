// The channel switches and splitter strings that ModChatMsgItem.2 reads (AI reception per channel, the text that marks
// a message from Douyin, Kuaishou, Tieba or Weibo, the local-service switch): the holders stand nowhere in the repo;
// written from that caller with only the members it reads. Nothing sets them yet: every switch is off and no splitter
// is configured, so no message counts as from those channels.
namespace EllaTec.Class.Config
{
    public static class WebHelper
    {
        public static bool IsUseLocalHostService { get; set; }
        public static string InvitationMessageHideContent { get; set; }

        public static bool GetIsUseLocalHostService() => IsUseLocalHostService;
    }
}

namespace EllaTec.Class.Bussiness
{
    public static class Bus_PostBarConfig
    {
        public static bool AIIsOpenStart { get; set; }
        public static string SpliterStr { get; set; }
        public static bool GetBBPAI_IsOpenStart() => AIIsOpenStart;
        public static string Get_SpliterStr() => SpliterStr;
    }

    public static class Bus_DouYinF5Config
    {
        public static bool AIIsOpenStart { get; set; }
        public static string SpliterStr { get; set; }
        public static bool GetDouYinAI_IsOpenStart() => AIIsOpenStart;
        public static string Get_SpliterStr() => SpliterStr;
    }

    public static class Bus_KuaiShouF5Config
    {
        public static bool AIIsOpenStart { get; set; }
        public static string SpliterStr { get; set; }
        public static bool GetKuaiShouAI_IsOpenStart() => AIIsOpenStart;
        public static string Get_SpliterStr() => SpliterStr;
    }
}

namespace EllaTec.Codes.WeiBoTG
{
    public static class WeiBoTGManage
    {
        /// <summary>微博AI随动开关(值为真，表示开启)</summary>
        public static bool AIAutoSwitch { get; set; }
        public static string Spliter { get; set; }
    }
}
