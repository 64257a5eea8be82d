namespace WPFFramework
{
    /// <summary>
    /// How far a loading task has come: Current of Maximum steps.
    /// </summary>
    public class TaskProgress
    {
        public int Current { get; set; }
        public int Maximum { get; set; }
    }
}
