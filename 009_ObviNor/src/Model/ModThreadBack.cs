namespace ObviNor.Model
{
    /// <summary>
    /// One task for ProcessingTasksThread: its name and its request text (006 has the same model in
    /// its own namespace; 006 references this project, so this one cannot reference 006).
    /// </summary>
    public class ModThreadBack
    {
        public string TaskName { get; set; }

        public string RequestPara { get; set; }

        public ModThreadBack Clone()
        {
            return new ModThreadBack { TaskName = TaskName, RequestPara = RequestPara };
        }
    }
}
