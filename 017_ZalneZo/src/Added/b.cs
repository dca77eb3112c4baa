namespace ZalneZo
{
    /// <summary>The one-value request body that Settings (/Conf/GetPhone) and Keyword.17 post: the site id, serialized by
    /// BelnoRix (default way "Siteid", camel case "siteid"). Not in the first commit; written from its two callers.</summary>
    public class b<T>
    {
        public T Siteid { get; set; }
        public b(T siteid) { Siteid = siteid; }
    }
}
