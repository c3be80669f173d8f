/*
 * Two event wrappers for multi-threaded use. SafeEvent keeps a multicast delegate behind one lock,
 * so subscribing, unsubscribing and firing are serialized and handlers run while that lock is
 * held. SafeEventNS keeps a dictionary from handler to SafeHandlerInfo, guarded by a
 * ReaderWriterLockSlim. It snapshots the dictionary before firing, then calls each handler under
 * that handler's own read lock, so an Unsubscribe from another thread waits for the running call
 * to finish. A handler removed after the snapshot is skipped because its Subscribed flag is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace EvveVia.Events
{
    public class SafeEvent<TArgs>
        where TArgs : EventArgs
    {
        /// <summary>
        /// Custom add and remove accessors send += and -= through the locked methods.
        /// </summary>
        public event EventHandler<TArgs> Event
        {
            add { Subscribe(value); }
            remove { Unsubscribe(value); }
        }

        EventHandler<TArgs> _event;
        protected void Subscribe(EventHandler<TArgs> eventHandler)
        {
            lock (_lock)
            {
                _event += eventHandler;
            }
        }

        protected void Unsubscribe(EventHandler<TArgs> unsubscribeHandler)
        {
            lock (_lock)
            {
                _event -= unsubscribeHandler;
            }
        }

        object _lock = new object();
        /// <summary>
        /// Handlers run while _lock is held, so a subscription from another thread blocks until
        /// every handler returns. An exception from one handler stops the rest and propagates to
        /// the caller.
        /// </summary>
        public virtual void FireEvent(object sender, TArgs args)
        {
            lock (_lock)
            {
                if (_event != null)
                {
                    _event(sender, args);
                }
            }
        }
    }

    public class SafeEventNS<TArgs>
        where TArgs : EventArgs // 값형식인 EventArgs류를 사용하지 않도록 한다
    {

        /// <summary>
        /// Keyed by the delegate itself, so subscribing the same method on the same target twice
        /// keeps one entry and the handler still runs once per FireEvent.
        /// </summary>
        Dictionary<EventHandler<TArgs>, SafeHandlerInfo<TArgs>> _handlers = new Dictionary<EventHandler<TArgs>, SafeHandlerInfo<TArgs>>();

        /// <summary>
        /// Guards only the dictionary; each SafeHandlerInfo's own lock guards its Subscribed flag.
        /// </summary>
        private ReaderWriterLockSlim _rwLock = new ReaderWriterLockSlim();

        public event EventHandler<TArgs> Event
        {
            add { Subscribe(value); }
            remove { Unsubscribe(value); }
        }

        protected void Subscribe(EventHandler<TArgs> eventHandler)
        {
            _rwLock.EnterWriteLock();
            try
            {
                SafeHandlerInfo<TArgs> handlerInfo = null;

                if (_handlers.TryGetValue(eventHandler, out handlerInfo) == false)
                {
                    handlerInfo = new SafeHandlerInfo<TArgs>(eventHandler);
                    handlerInfo.Lock.EnterWriteLock();
                    try
                    {
                        _handlers.Add(eventHandler, handlerInfo);
                    }
                    finally
                    {
                        handlerInfo.Lock.ExitWriteLock();
                    }
                }
                else
                {
                    handlerInfo.Lock.EnterWriteLock();
                    try
                    {
                        handlerInfo.Subscribed = true;
                    }
                    finally
                    {
                        handlerInfo.Lock.ExitWriteLock();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                _rwLock.ExitWriteLock();
            }
        }

        protected void Unsubscribe(EventHandler<TArgs> unsubscribeHandler)
        {
            _rwLock.EnterWriteLock();
            try
            {
                SafeHandlerInfo<TArgs> handlerInfo = null;

                // 여기서 Lock을 거는 이유는 unsubscribehandler가 invoke되어야 하는 상태인지
                // 확인을 하는 시간차이 때문이다
                if (_handlers.TryGetValue(unsubscribeHandler, out handlerInfo))
                {
                    // 핸들러가 자신의 호출 중에 해지하면 이 스레드가 이미 읽기 잠금을 갖고 있으므로
                    // 쓰기 잠금 없이 해지한다 (읽기 잠금 중 쓰기 잠금은 예외 발생)
                    bool inOwnCall = handlerInfo.Lock.IsReadLockHeld;
                    if (!inOwnCall)
                        handlerInfo.Lock.EnterWriteLock();
                    try
                    {
                        handlerInfo.Subscribed = false;
                        // A FireEvent snapshot taken before this removal still holds the entry,
                        // and the cleared flag makes that loop skip it.
                        _handlers.Remove(handlerInfo.Handler); // remove from handler list
                    }
                    finally
                    {
                        if (!inOwnCall)
                            handlerInfo.Lock.ExitWriteLock();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                _rwLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 해당 함수를 호출하면 리스트를 순회하며 갖고 있는 EventHandlerInfo.Handler 를 Invoke한다. 그 외의 액션은 하지 않는다
        /// </summary>
        /// <param name="args"></param>
        public virtual void FireEvent(object sender, TArgs args)
        {
            // 이벤트가 null인지 체크할 때 리스트를 클리어하는 시간차이에 대한 안전장치 
            _rwLock.EnterReadLock();
            // Copying under the read lock and releasing it before any handler runs lets handlers
            // subscribe or unsubscribe during the loop without changing the collection being
            // walked. Handlers run in dictionary enumeration order, not necessarily the order they
            // subscribed in.
            var handlerInfos = _handlers.Values.ToList();
            _rwLock.ExitReadLock();

            foreach (var handlerInfo in handlerInfos)
            {
                // Several threads may hold this read lock and run the same handler at once, while
                // Unsubscribe's write lock waits for all of them.
                handlerInfo.Lock.EnterReadLock();
                try
                {
                    if (handlerInfo.Subscribed)
                    {
                        var handler = handlerInfo.Handler;
                        // A handler's exception is swallowed so the remaining handlers still run.
                        try
                        {
                            handler(sender, args);
                        }
                        catch { }
                    }
                }
                finally
                {
                    handlerInfo.Lock.ExitReadLock();
                }
            }
        }
    }
    internal class SafeHandlerInfo<TArgs>
        where TArgs : EventArgs
    {
        public bool Subscribed = true;
        public EventHandler<TArgs> Handler;
        public ReaderWriterLockSlim Lock = new ReaderWriterLockSlim();

        public SafeHandlerInfo(EventHandler<TArgs> handler)
        {
            Handler = handler;
        }
    }
}
