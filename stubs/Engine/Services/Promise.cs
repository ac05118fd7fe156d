// Stand-in for RSG promises (the promise library the REST client returns): a promise settles once; Then runs on
// resolve, Catch on rejection (including an exception thrown by an earlier Then), and a handler added after the
// promise settled runs at once.
using System;
using System.Collections.Generic;

namespace RSG
{
    public interface IPromise
    {
        IPromise Catch(Action<Exception> onRejected);
    }

    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved);
        IPromise<T> Catch(Action<Exception> onRejected);
    }

    public class Promise<T> : IPromise<T>
    {
        private readonly List<Action> waiting = new List<Action>();
        private bool settled;
        private T value;
        private Exception rejection;

        /// <summary>
        /// Internal here, so only code of this assembly can settle a promise; RSG's Resolve and
        /// Reject are public.
        /// </summary>
        internal void Resolve(T result)
        {
            Settle(result, null);
        }

        internal void Reject(Exception exception)
        {
            Settle(default(T), exception);
        }

        private void Settle(T result, Exception exception)
        {
            if (settled)
            {
                // RSG throws its own PromiseStateException on a second resolve or reject; this
                // stub throws InvalidOperationException instead.
                throw new InvalidOperationException("The promise is already settled");
            }
            settled = true;
            value = result;
            rejection = exception;
            List<Action> handlers = new List<Action>(waiting);
            waiting.Clear();
            foreach (Action handler in handlers)
            {
                handler();
            }
        }

        internal void OnSettled(Action<T, Exception> handler)
        {
            WhenSettled(() => handler(value, rejection));
        }

        private void WhenSettled(Action handler)
        {
            if (settled)
            {
                handler();
            }
            else
            {
                waiting.Add(handler);
            }
        }

        public IPromise Then(Action<T> onResolved)
        {
            Promise next = new Promise();
            WhenSettled(() =>
            {
                if (rejection != null)
                {
                    next.Reject(rejection);
                    return;
                }
                try
                {
                    onResolved(value);
                }
                catch (Exception e)
                {
                    next.Reject(e);
                    return;
                }
                next.Resolve();
            });
            return next;
        }

        public IPromise<T> Catch(Action<Exception> onRejected)
        {
            Promise<T> next = new Promise<T>();
            WhenSettled(() =>
            {
                if (rejection == null)
                {
                    next.Resolve(value);
                    return;
                }
                try
                {
                    onRejected(rejection);
                }
                catch (Exception e)
                {
                    next.Reject(e);
                    return;
                }
                next.Resolve(default(T));
            });
            return next;
        }
    }

    public class Promise : IPromise
    {
        private readonly Promise<bool> inner = new Promise<bool>();

        internal void Resolve()
        {
            inner.Resolve(true);
        }

        internal void Reject(Exception exception)
        {
            inner.Reject(exception);
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            Promise next = new Promise();
            inner.OnSettled((result, rejection) =>
            {
                if (rejection != null)
                {
                    try
                    {
                        onRejected(rejection);
                    }
                    catch (Exception e)
                    {
                        next.Reject(e);
                        return;
                    }
                }
                next.Resolve();
            });
            return next;
        }
    }
}
