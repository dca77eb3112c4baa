namespace ObviNor.Common
{
    /// <summary>A window message to the host client.</summary>
    public class ProcessMessage
    {
        public string msgtype;
        public string msgtext;
        public string sendid;
        public string callbackfunction;
    }
}
