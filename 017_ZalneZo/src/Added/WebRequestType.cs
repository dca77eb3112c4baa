namespace ZalneZo
{
    /// <summary>The operation numbers of the robot server's script endpoint ("speeck", Speech.cs). Not in the first
    /// commit: written from its callers, numbered in the order they are named.</summary>
    internal enum WebRequestType
    {
        getScript,
        getTemplate
    }
}
