using System;

namespace WelbeTec.DesignPattern
{
    /// <summary>
    /// Subscribes to one Observable at a time and hands each notified value to a callback.
    /// </summary>
    public class Observer<T> : IObserver<T>
    {
        private IDisposable mUnsubscriber = null;
        private Action<T> mOnNext = null;

        /// <summary>
        /// A previous subscription is dropped first.
        /// </summary>
        public void Subscribe(Observable<T> observable, Action<T> onNext)
        {
            Unsubscribe();

            mOnNext = onNext;
            mUnsubscriber = observable.Subscribe(this);
        }

        public void Unsubscribe()
        {
            if (mUnsubscriber != null)
            {
                mUnsubscriber.Dispose();
                mUnsubscriber = null;
            }

            mOnNext = null;
        }

        public void OnCompleted()
        {
            Unsubscribe();
        }

        public void OnError(Exception error)
        {
            D.warn(error.Message);
        }

        public void OnNext(T oValue)
        {
            if (mOnNext != null)
            {
                mOnNext(oValue);
            }
        }
    }
}
