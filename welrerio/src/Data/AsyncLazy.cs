using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace welrerio
{
    /// <summary>
    /// Runs its factory once, on first await; every await gets the same result.
    /// </summary>
    public class AsyncLazy<T>
    {
        readonly Lazy<Task<T>> instance;

        public AsyncLazy(Func<Task<T>> factory)
        {
            instance = new Lazy<Task<T>>(() => Task.Run(factory));
        }

        public TaskAwaiter<T> GetAwaiter() => instance.Value.GetAwaiter();
    }

}
