/*
 * A type with no members of its own; its constructor only hands the new instance to
 * InitializeInstance.
 */
using System.Runtime.CompilerServices;

namespace TalleRel.Model
{
    public partial class AscyArvhiveResult
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AscyArvhiveResult()
        {
            InitializeInstance(this);
        }
    }
}
