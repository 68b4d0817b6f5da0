using System;
using System.Collections;
using System.Threading;
namespace AlertsSystem
{
    // An Event delegate which is wrap up Preice Book Queue add item event
    public delegate void EnqueueEvent();

    /// <summary>
    /// A non-generic Queue that raises enqueueEvent on every add. It also carries a
    /// ManualResetEvent, so a consumer thread can block until it is told that new data exists.
    /// Instances are shared by name through htQueues.
    /// </summary>
    public class ZeusQueue : Queue
    {
        // Sends a signal to the thread if the lock is available
        ManualResetEvent m_priv_oMarketDataQueueLock;

        // Keeps running status of queue thread
        private bool m_priv_bZeusQueueRunThread;

        /// <summary>
        /// Set only for the span of WaitOne, so it reads true while a caller is blocked on the
        /// event.
        /// </summary>
        private bool m_priv_bQueueIsWaiting;

        // Fires when new data is eqequeued into Queue
        public event EnqueueEvent enqueueEvent;
        public string ZIQueueName = "";

        // default ctor
        public ZeusQueue()
        {
            // The event starts unsignaled, so the first WaitOne blocks until ZeusQueueLockSet is
            // called.
            m_priv_oMarketDataQueueLock = new ManualResetEvent(false);
            m_priv_bZeusQueueRunThread = false;
            m_priv_bQueueIsWaiting = false;
        }
        /// <summary>
        /// true if queue should continue to wait for new data to arrive
        /// </summary>
        public bool ZeusQueueRunThread
        {
            set
            {
                // The flag is only stored here. A loop stops only if the consumer reads it.
                m_priv_bZeusQueueRunThread = value;
            }
            get
            {
                return m_priv_bZeusQueueRunThread;
            }
        }

        /// <summary>
        /// true if queue is in wait state, that is price book queue processing thread is waiting
        /// </summary>
        public bool IsQueueInWaitState
        {
            get
            {
                return m_priv_bQueueIsWaiting;
            }
        }

        /// <summary>
        /// calling this will wait until new items are added to the list
        /// </summary>
        /// <returns>returns true if new item is addedl</returns>
        public bool WaitOne()
        {
            m_priv_bQueueIsWaiting = true;
            // A ManualResetEvent stays signaled after Set, so every later call returns at once
            // until ZeusQueueLockReset is called. With no timeout, a returning wait always yields
            // true.
            bool blnWait = m_priv_oMarketDataQueueLock.WaitOne();
            m_priv_bQueueIsWaiting = false;
            return blnWait;
        }

        /// <summary>
        /// Sends a signal / turns on queue so that a waiting thread can now happily proceed
        /// </summary>
        public bool ZeusQueueLockSet()
        {
            return m_priv_oMarketDataQueueLock.Set();
         }

        /// <summary>
        /// Turns off queue signal
        /// </summary>
        public bool ZeusQueueLockReset()
        {
            return m_priv_oMarketDataQueueLock.Reset();
        }

        /// <summary>
        /// Keys are trimmed queue names. Values are what CreateQueue returned, which is the wrapper
        /// when a synchronized queue was asked for.
        /// </summary>
        public static Hashtable htQueues = new Hashtable();
        /// <summary>
        ///  Creates new instance of class zeusQueue (non-generic version). New object is also added to 
        ///  a static hash table. 
        /// </summary>
        /// <param name="QueueName">Name of the Queue</param>
        /// <param name="IsSynchronized">If concerned about multiple threads then it is recommended to create a syncronized queue</param>
        /// <returns> Newly created ZIMQueue object</returns>
        public static ZeusQueue CreateQueue(string QueueName, bool isSynchronized)
        {
            string strName = QueueName.Trim();
            // A blank or whitespace-only name yields null and registers nothing. A null name
            // throws at Trim.
            if (strName == "")
                return null;
            else if (htQueues.Contains(strName))
            {
                // An existing queue is returned as it is, and isSynchronized is ignored for it.
                return (ZeusQueue)htQueues[strName];
            }
            ZeusQueue ziQueue = new ZeusQueue();
            ziQueue.ZIQueueName = strName;
            if (isSynchronized)
            {
                // The wrapper is a separate ZeusQueue with its own event object. Set, Reset and
                // WaitOne must therefore go through the instance stored in htQueues, not the inner
                // one.
                ziQueue = ZeusQueue.Synchronized(ziQueue);
            }
            htQueues.Add(strName, ziQueue);
            return ziQueue;
        }
        /// <summary>
        /// Removes Queue object from static hash table
        /// </summary>
        /// <param name="QueueName"></param>
        public static void RemoveQueue(string QueueName)
        {
            // The name is not trimmed here, so it must match the trimmed key that CreateQueue
            // stored.
            if (htQueues.Contains(QueueName))
            {
                htQueues.Remove(QueueName);
            }
        }

        /// <summary>
        /// returns a handle to a ZIMQueue with specified name
        /// </summary>
        /// <param name="QueueName"></param>
        /// <returns></returns>
        public static  ZeusQueue GetQueueObject(string QueueName)
        {
            QueueName = QueueName.Trim();
            if (htQueues.Contains(QueueName))
            {
                return (ZeusQueue)htQueues[QueueName];
            }
            return null;
        }

        /// <summary>
        /// Over-riding Queue's enqueue method so that it fires market data queue Enqueue event
        /// </summary>
        /// <param name="o"></param>
        public override void Enqueue(object o)
        {
            // The handler runs synchronously on the enqueuing thread, after the item is already in
            // the queue.
            base.Enqueue(o);
            if (enqueueEvent != null)
                enqueueEvent();
        }

        #region static methods copied from Queue source code
        public static ZeusQueue Synchronized(ZeusQueue ZMQueue)
        {
            if (ZMQueue == null)
                throw new ArgumentNullException("ZMQueue");

            return new SynchronizedZIMQueue(ZMQueue);
        }
        #endregion

        [Serializable]
        private class SynchronizedZIMQueue : ZeusQueue
        {
            private ZeusQueue _q;
            private Object root;

            /// <summary>
            /// Every member locks the inner queue's SyncRoot, so code that locks _q.SyncRoot
            /// directly shares this same lock.
            /// </summary>
            internal SynchronizedZIMQueue(ZeusQueue q)
            {
                _q = q;
                root = _q.SyncRoot;
            }

            public override bool IsSynchronized
            {
                get { return true; }
            }

            public override object SyncRoot
            {
                get { return root; }
            }

            public override int Count
            {
                get
                {
                    lock (root)
                    {
                        return _q.Count;
                    }
                }
            }

            public override void Clear()
            {
                lock (root)
                {
                    _q.Clear();
                }
            }

            public override object Clone()
            {
                lock (root)
                {
                    return new SynchronizedZIMQueue((ZeusQueue)_q.Clone());
                }
            }

            public override bool Contains(Object obj)
            {
                lock (root)
                {
                    return _q.Contains(obj);
                }
            }

            public override void CopyTo(Array array, int arrayIndex)
            {
                lock (root)
                {
                    _q.CopyTo(array, arrayIndex);
                }
            }

            public override void Enqueue(object value)
            {
                lock (root)
                {
                    // _q.Enqueue raises the inner queue's handlers, and the lines below raise
                    // those attached to this wrapper. Both run while root is held.
                    _q.Enqueue(value);
                    if (enqueueEvent != null)
                        enqueueEvent();
                }
            }

            public override object Dequeue()
            {
                lock (root)
                {
                    try
                    {
                        // Dequeue on an empty queue throws; that is caught and logged, and null is
                        // returned. A null result therefore means the queue was empty or held a
                        // stored null.
                        return _q.Dequeue();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Queue Count is: " + _q.Count.ToString() +"\n" + e.ToString());
                    }
                    return null;
                }
            }

            public override System.Collections.IEnumerator GetEnumerator()
            {
                lock (root)
                {
                    return _q.GetEnumerator();
                }
            }

            public override object Peek()
            {
                lock (root)
                {
                    // Unlike Dequeue, Peek on an empty queue lets the exception through.
                    return _q.Peek();
                }
            }

            public override Object[] ToArray()
            {
                lock (root)
                {
                    return _q.ToArray();
                }
            }

            public override void TrimToSize()
            {
                lock (root)
                {
                    _q.TrimToSize();
                }
            }
        }//end of SynchronizedZIMQueue
    }
}
