namespace Moose.Util.Threading
{
    /// <summary>
    /// A work item that a WorkerThread runs
    /// </summary>
    public interface Runnable
    {
        void run();
    }
}
