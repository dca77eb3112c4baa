using ObviNor.BusinessLogic;

namespace ObviNor.Model
{
    /// <summary>The start data that PublicData holds: the task thread that the page objects feed.</summary>
    public class FastAppInitData
    {
        public ProcessingTasksThread ProcessingTasks { get; set; }
    }
}
