/*
 * Pairs a task name with its request parameter string and can produce a copy of itself.
 */
using System.Runtime.CompilerServices;

namespace TalleRel.Model
{
    public partial class ModThreadBack
    {
        public string TaskName { get; set; }

        public string RequestPara { get; set; }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public ModThreadBack Clone()
        {
            // The copy is built through the public constructor, so InitializeInstance runs for it
            // too; both strings are shared by reference.
            ModThreadBack m = new ModThreadBack();
            m.TaskName = TaskName;
            m.RequestPara = RequestPara;
            return m;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ModThreadBack()
        {
            InitializeInstance(this);
        }
    }
}
