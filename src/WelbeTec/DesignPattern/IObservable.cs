/*
 * Defines subscribing an observer of T, which yields an IDisposable handle.
 */
using System;

namespace WelbeTec.DesignPattern
{
    public interface IObservable<T>
    {
        IDisposable Subscribe(IObserver<T> observer);
    }
}
