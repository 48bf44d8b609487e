/*
 * Queues work for a view model on the thread pool, tracks its pending callbacks per view model and
 * drives its ShowLoading flag. RunAsync builds a WaitCallback that sets ShowLoading, may record an
 * element to wait for, and runs execute asynchronously. Complete ends that call and, on success,
 * sends finished to the view model's synchronization context. It then removes the callback and
 * posts any exception back to that context. When a view model's last pending callback is removed,
 * ShowLoading stays true only if a recorded element is not yet loaded, and that element's Loaded
 * handler clears it later. RunMain and RunMainAsync send or post an action to the same context,
 * and two separate locks guard the shared dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows;

namespace MILATIA.WPF.Async
{
    public static class AsyncController
    {
        private static object threadPoolLock = new object();
        private static object uiElementsToLoadLock = new object();

        /// <summary>
        /// Maps each view model to its callbacks still in flight; an entry lives only while its
        /// list is non-empty, because Remove drops the key once the list empties.
        /// </summary>
        private static Lazy<Dictionary<IAsyncVM, List<WaitCallback>>> threadPool = new Lazy<Dictionary<IAsyncVM, List<WaitCallback>>>(() =>
                                                                                                            new Dictionary<IAsyncVM, List<WaitCallback>>(), true);

        /// <summary>
        /// Keeps one element per view model, so a later RunAsync with an element overwrites the one
        /// recorded earlier.
        /// </summary>
        private static Lazy<Dictionary<IAsyncVM, FrameworkElement>> uiElementsToLoad = new Lazy<Dictionary<IAsyncVM, FrameworkElement>>();

        public static void RunAsync(this IAsyncVM asyncVM, Action execute, Action finished = null)
        {
            AddToThreadPool(asyncVM, PrepareWaitCallback(asyncVM, execute, finished ?? (() => { })));
        }

        public static void RunAsync(this IAsyncVM asyncVM, FrameworkElement uiElementToLoad, Action execute, Action finished = null)
        {
            AddToThreadPool(asyncVM, PrepareWaitCallback(asyncVM, uiElementToLoad, execute, finished ?? (() => { })));
        }

        public static void RunMain(this IAsyncVM asyncVM, Action execute)
        {
            asyncVM.Context.Send((contextState) =>
            {
                execute();
            }, null);
        }

        public static void RunMainAsync(this IAsyncVM asyncVM, Action execute)
        {
            asyncVM.Context.Post((contextState) =>
            {
                execute();
            }, null);
        }

        private static void AddToThreadPool(IAsyncVM asyncVM, WaitCallback waitCallback)
        {
            lock (threadPoolLock) {
                if (threadPool.Value.TryGetValue(asyncVM, out var asyncVMThreadCallbacks)) {
                    asyncVMThreadCallbacks.Add(waitCallback);
                }
                else {
                    asyncVMThreadCallbacks = new List<WaitCallback>();
                    asyncVMThreadCallbacks.Add(waitCallback);
                    threadPool.Value[asyncVM] = asyncVMThreadCallbacks;
                }
            }

            // The callback is also passed as its own state, so Complete can read it back through
            // AsyncState and remove that exact entry.
            ThreadPool.QueueUserWorkItem(waitCallback, waitCallback);
        }

        private static void Remove(IAsyncVM asyncVM, WaitCallback waitCallback)
        {
            var settle = false;
            lock (threadPoolLock) {
                if (threadPool.Value.TryGetValue(asyncVM, out var asyncVMThreadCallbacks)) {
                    // Example: two RunAsync calls on one view model make a list of two; the first
                    // completion leaves one and ShowLoading stays true, and the second empties the
                    // list and settles the flag.
                    asyncVMThreadCallbacks.Remove(waitCallback);
                    if (asyncVMThreadCallbacks.Count == 0) {
                        threadPool.Value.Remove(asyncVM);
                        settle = true;
                    }
                }
                else
                    asyncVM.ShowLoading = false;
            }

            if (settle)
                asyncVM.ShowLoading = CheckFrameworkElement(asyncVM);
        }

        private static WaitCallback PrepareWaitCallback(IAsyncVM asyncVM, Action execute, Action finished)
        {
            return (state) =>
            {
                asyncVM.ShowLoading = true;
                execute.BeginInvoke((result) => Complete(asyncVM, execute, finished, result), state);
            };
        }

        private static WaitCallback PrepareWaitCallback(IAsyncVM asyncVM, FrameworkElement uiElementToLoad, Action execute, Action finished)
        {
            return (state) =>
            {
                asyncVM.ShowLoading = true;
                lock (uiElementsToLoadLock) {
                    uiElementsToLoad.Value[asyncVM] = uiElementToLoad;
                }
                execute.BeginInvoke((result) => Complete(asyncVM, execute, finished, result), state);
            };
        }

        /// <summary>
        /// Runs on the pool thread once execute has returned; the result's state is the queued
        /// callback, whose entry Remove takes out.
        /// </summary>
        private static void Complete(IAsyncVM asyncVM, Action execute, Action finished, IAsyncResult result)
        {
            ExceptionDispatchInfo error = null;
            try {
                execute.EndInvoke(result);
            }
            catch (Exception ex) {
                error = ExceptionDispatchInfo.Capture(ex);
            }

            // finished runs synchronously on the context and only on success, before the entry is
            // removed, so ShowLoading is still true while it runs.
            if (error == null)
                asyncVM.Context.Send((contextState) =>
                {
                    finished();
                }, null);

            Remove(asyncVM, result.AsyncState as WaitCallback);

            // Posting rethrows the failure on the context thread with its original stack trace
            // kept by ExceptionDispatchInfo.
            if (error != null)
                asyncVM.Context.Post((contextState) => error.Throw(), null);
        }

        private static bool CheckFrameworkElement(IAsyncVM asyncVM)
        {
            lock (uiElementsToLoadLock) {
                if (uiElementsToLoad.Value.TryGetValue(asyncVM, out var uiElementToLoad)) {
                    var loaded = true;
                    // The check runs through Send on the context thread, where the element lives;
                    // the result is true when the element is not loaded yet, which keeps
                    // ShowLoading on until UIElementToLoad_Loaded clears it.
                    asyncVM.Context.Send((sate) =>
                    {
                        if (!uiElementToLoad.IsLoaded)
                            uiElementToLoad.Loaded += UIElementToLoad_Loaded;
                        else
                            loaded = false;

                    }, uiElementToLoad);

                    uiElementsToLoad.Value.Remove(asyncVM);
                    return loaded;
                }

                return false;
            }
        }

        private static void UIElementToLoad_Loaded(object sender, RoutedEventArgs e)
        {
            // Reads the view model from the element's DataContext, then unsubscribes itself so the
            // handler fires only once.
            var uiElementToLoad = (sender as FrameworkElement);
            (uiElementToLoad.DataContext as IAsyncVM).ShowLoading = false;
            uiElementToLoad.Loaded -= UIElementToLoad_Loaded;
        }
    }
}
