/*
 * Declares an empty internal class with no members or behavior.
 */
using Dapper;

namespace ClassLibrary1
{
    internal class Class1
    {
        
    }
}
