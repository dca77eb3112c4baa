/*
 * Plain message fields that SendProcessMessage.Send serializes to JSON.
 */
namespace ObviNo.Codes.Common
{
    public class ProcessMessage
    {
        public string msgtype;
        public string msgtext;
        public string sendid;
        public string callbackfunction;
      
    }
}
