namespace DorreBex.Code
{
    /// <summary>
    /// The body of an lrclient API call (TaskPool: account/webscan/query), serialized camel-cased: {"data": ...}.
    /// </summary>
    public class ApiRequest<T>
    {
        public T Data { get; set; }

        public ApiRequest(T data)
        {
            Data = data;
        }
    }
}
