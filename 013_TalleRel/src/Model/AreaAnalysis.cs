/*
 * Holds a value and name pair; the constructor hands each new instance to InitializeInstance.
 */
using System.Runtime.CompilerServices;

namespace TalleRel.Model
{
    internal partial class AreaAnalysis
    {
        public string value { get; set; }
        public string name { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AreaAnalysis()
        {
            InitializeInstance(this);
        }
    }
}
