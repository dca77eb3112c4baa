/*
 * Plain data holder for a user's server host, token, id and name; the constructor starts each as
 * an empty string, not null.
 */
namespace WorkWechatClient.Code
{
    public class CurrentUserItem
    {
        public string MainServerHost { get; set; }
        public string Token { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }

        public CurrentUserItem()
        {
            MainServerHost = "";
            Token = "";
            UserId = "";
            UserName = "";
        }
    }
}
