namespace CymeRia.Code
{
    /// <summary>Kinds of request parameter kept on the server (PublicClass.UpdateParameter: 1 source, 2 landing page).</summary>
    public enum EnumPointType
    {
        Source = 1,
        LandPage = 2
    }
}
