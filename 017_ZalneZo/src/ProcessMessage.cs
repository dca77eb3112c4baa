/*
 * Plain holder of four public string fields, with no behaviour.
 */
namespace ZalneZo
{
	public class ProcessMessage
	{

        public string msgtype;
        public string msgtext;
        public string sendid;
        public string callbackfunction;

	}

}
