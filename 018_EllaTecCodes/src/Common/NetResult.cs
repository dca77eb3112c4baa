namespace EllaTec.Codes.Common
{
    /// <summary>The outcome of a call to a server (Dal): whether it worked, and why not.</summary>
    public class NetResult
    {
        public bool Success { get; set; }
        public string ErrorMsg { get; set; }
    }

    /// <summary>The outcome of a call to a server together with the data it returned.</summary>
    public class NetResult<T> : NetResult
    {
        public T Data { get; set; }
    }
}
