/*
 * Synchronous in-process publish/subscribe. Dispatch invokes every handler attached to Dispatched
 * on the caller's thread, in the order they were attached. With no subscribers, the entry is
 * simply dropped.
 */
namespace Selnovia.Web.Services
{
    /// <summary>
    /// 分发的消息
    /// </summary>
    public class DispatchEntry<T>
    {
        public T Entry { get; set; }
    }

    /// <summary>
    /// 把消息分发给所有订阅者
    /// </summary>
    public interface IDispatchService<T>
    {
        event Action<DispatchEntry<T>> Dispatched;

        void Dispatch(DispatchEntry<T> entry);
    }

    public class DispatchService<T> : IDispatchService<T>
    {
        public event Action<DispatchEntry<T>> Dispatched;

        public void Dispatch(DispatchEntry<T> entry)
        {
            Dispatched?.Invoke(entry);
        }
    }
}
