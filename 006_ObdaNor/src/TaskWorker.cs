/*
 * Carries a settable list of strings, exposed as args, without other behavior.
 */
using System.Collections.Generic;

namespace ObdaNor
{
    class TaskWorker
    {
        public List<string> args { get; set; }
    }
}
