using System;

namespace WelbeTec.DesignPattern
{
    //  オブザーバー
    public interface IObserver<T> 
    {
        //  通知を終了する出来事
        void OnCompleted();

        //  エラー発生時の通知
        void OnError(Exception error);

        //  Subjectから通知された出来事
        void OnNext(T oValue);
    }
}
