using System;
using System.Collections.Generic;

namespace WelbeTec.DesignPattern
{
    /// <summary>
    /// A value source: Notify passes each new value to every subscribed observer.
    /// </summary>
    public class Observable<T> : IObservable<T>
    {
        private List<IObserver<T>> mObserverList = new List<IObserver<T>>();

        /// <summary>
        /// Removes its observer from the list when disposed.
        /// </summary>
        private class Unsubscriber : IDisposable
        {
            private List<IObserver<T>> mObserverList;
            private IObserver<T> mObserver;

            public Unsubscriber(List<IObserver<T>> observerList, IObserver<T> observer)
            {
                mObserverList = observerList;
                mObserver = observer;
            }

            public void Dispose()
            {
                if (mObserver != null)
                {
                    mObserverList.Remove(mObserver);
                    mObserver = null;
                }
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (!mObserverList.Contains(observer))
            {
                mObserverList.Add(observer);
            }

            return new Unsubscriber(mObserverList, observer);
        }

        public void Notify(T value)
        {
            // A copy is walked, so an observer may unsubscribe while it is notified.
            foreach (IObserver<T> observer in mObserverList.ToArray())
            {
                observer.OnNext(value);
            }
        }
    }
}
