/*
 * Holds an ID, a task name and a parameter string.
 */
using Newtonsoft.Json;

namespace ObviNo.Codes.Model
{
    public class ModThreadBack
    {
        public string ID { get; set; }

        public string TaskName { get; set; }

        public string Para { get; set; }
    }
}
