/*
 * Immutable record of one named progress step, holding whether it has finished and whether it is
 * running, set once by its constructor.
 */
namespace Mirilix.Windows.Deployment
{
    public class ProgressItem
    {
        public ProgressItem(string name, bool completed, bool inProgress)
        {
            Name = name;
            Completed = completed;
            InProgress = inProgress;
        }
        public string Name { get; }
        public bool Completed { get; }

        public bool InProgress { get; }
    }
}
