using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// CallContext is a replacement for ThreadStatic/thread specific static variables.<br/>
    /// The data flows along with the asynchronous call context rather than being associated to a thread instance.<br/>
    /// Removed data that implements IDisposable is disposed.
    /// </summary>
    /// <typeparam name="T">The generic CallContext type</typeparam>
    internal class CallContext<T>
    {
        /// <summary>
        /// The outer AsyncLocal holds a dictionary that is shared by reference, so child flows that
        /// inherit it see entries added by the parent and by each other. The inner AsyncLocal per
        /// name lets a flow replace a value without changing what its parent reads.
        /// </summary>
        private static readonly AsyncLocal<ConcurrentDictionary<string, AsyncLocal<T>>> Context = new AsyncLocal<ConcurrentDictionary<string, AsyncLocal<T>>>();

        /// <summary>
        /// Adds an element to the callcontext
        /// </summary>
        /// <param name="name">Name to use as key</param>
        /// <param name="data">Data to store</param>
        protected internal static void SetData(string name, T data)
        {
            // The dictionary is created lazily on the first write in a flow. Creating it here,
            // inside a child flow, does not make it visible to the parent.
            Context.Value = Context.Value ?? new ConcurrentDictionary<string, AsyncLocal<T>>();
            // An existing key reuses its AsyncLocal, so only the value is replaced; the previous
            // value is not disposed.
            Context.Value.GetOrAdd(name, new AsyncLocal<T>()).Value = data;
        }

        /// <summary>
        /// Removes an element from the callcontext
        /// </summary>
        /// <param name="name">Name of the element</param>
        protected internal static void RemoveData(string name)
        {
            // Only values removed through this path are disposed. Values overwritten by SetData
            // are not disposed.
            if (Context.Value != null && Context.Value.TryRemove(name, out var asyncStoredData))
            {
                if (asyncStoredData.Value is IDisposable disposableValue)
                {
                    disposableValue.Dispose();
                }
            }
        }

        /// <summary>
        /// Gets an element from the callcontext
        /// </summary>
        /// <param name="name">Name of the element</param>
        /// <returns>Element</returns>
        protected internal static T GetData(string name)
        {
            if (Context.Value != null && Context.Value.TryGetValue(name, out var data))
            {
                // Returns default(T) when the name is absent or the store was never created in
                // this flow.
                return data != null ? data.Value : default;
            }
            return default;
        }
    }
}
