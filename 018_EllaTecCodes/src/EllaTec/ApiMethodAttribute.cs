using System;

namespace EllaTec
{
    /// <summary>
    /// Marks a frmMain method that is called by its name with one object argument whose properties
    /// carry the values (frmMain.12: SendOthersTemplate reads nid and data, CpCidToClipboard cid).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class ApiMethodAttribute : Attribute
    {
    }
}
