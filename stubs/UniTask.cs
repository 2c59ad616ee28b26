// Small working replacement for UniRx.Async's UniTask: a task the game's async calls return, which
// Forget lets run on.
using System.Threading.Tasks;

namespace UniRx.Async
{
    public readonly struct UniTask
    {
        internal readonly Task task;

        public UniTask(Task task)
        {
            this.task = task;
        }
    }

    public static class UniTaskExtensions
    {
        /// <summary>Lets the task run on unawaited; a failure is logged when it comes.</summary>
        public static void Forget(this UniTask task)
        {
            task.task?.ContinueWith(t => UnityEngine.Debug.Log(t.Exception.InnerException), TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously);
        }
    }
}
