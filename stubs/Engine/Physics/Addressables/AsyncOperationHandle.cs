// Stand-in for UnityEngine.ResourceManagement's AsyncOperationHandle: an operation that finishes on a later frame (EngineLoop.Tick) or at once with WaitForCompletion.
using System;
using System.Threading.Tasks;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None = 0, Succeeded = 1, Failed = 2 }

    // The shared state behind a handle; the handles are copies that point at it.
    internal class AddressableOperation
    {
        readonly Func<(bool ok, object result, Exception error)> work;
        readonly int startFrame;
        readonly TaskCompletionSource<object> done = new TaskCompletionSource<object>();
        Action<object> completed;

        public AsyncOperationStatus Status;
        public object Result;
        public Exception Error;
        public bool IsDone;
        public bool Released;
        public string Name;

        public AddressableOperation(string name, Func<(bool, object, Exception)> work)
        {
            Name = name;
            this.work = work;
            startFrame = Time.frameCount;
            EngineLoop.Tick += OnTick;
        }

        void OnTick()
        {
            if (Time.frameCount <= startFrame) return;
            Finish();
        }

        public void Finish()
        {
            if (IsDone) return;
            EngineLoop.Tick -= OnTick;
            var (ok, result, error) = work();
            Result = result;
            Error = error;
            Status = ok ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
            IsDone = true;
            if (!ok) Debug.LogError(error);
            var callbacks = completed;
            completed = null;
            callbacks?.Invoke(this);
            done.TrySetResult(result);
        }

        public void OnCompleted(Action<object> callback)
        {
            if (IsDone) callback(this); else completed += callback;
        }
        public Task<object> Task => done.Task;
    }

    public struct AsyncOperationHandle
    {
        internal readonly AddressableOperation op;
        internal AsyncOperationHandle(AddressableOperation op) { this.op = op; }
    }

    public struct AsyncOperationHandle<TObject>
    {
        internal readonly AddressableOperation op;
        internal AsyncOperationHandle(AddressableOperation op) { this.op = op; }

        public AsyncOperationStatus Status => op?.Status ?? AsyncOperationStatus.None;
        public TObject Result => op?.Result is TObject t ? t : default;

        public Task<TObject> Task
        {
            get
            {
                var self = this;
                return op.Task.ContinueWith(_ => self.Result, System.Threading.CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
            }
        }

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { var self = this; var cb = value; op.OnCompleted(_ => cb(self)); }
            // Removing a handler does nothing here, unlike Addressables, where the callback is
            // taken off the handle.
            remove { }
        }
    }
}
