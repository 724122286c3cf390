using System.Collections;
using System.Threading;

namespace MELNORA{
    /// <summary>
    /// Message Queue
    /// </summary>
    //Enqueue和Dequeue都是线程锁定了的代码块
    //当一个线程在运行的时候，另一个线程就必须等待，因此保证了不会出现诸如“取出空”的运行错误
    public class AMessageQueue:Queue
    {
        private bool isDequeuing;
        /// <summary>
        /// Delegate for handling message arrive.
        /// </summary>
        public delegate void MessageArriveHandler(object sender, object message);
		private MessageArriveHandler msgArvHandler;
        /// <summary>
        /// Happens when message arrived.
        /// </summary>
        public event MessageArriveHandler OnMessageArrive {
            // Synchronized on an instance accessor locks on this, not on SyncRoot.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { 
                msgArvHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { 
                msgArvHandler -= value;
            }
        }                         
        /// <summary>
        /// Initialize message queue.
        /// </summary>
        public AMessageQueue()
            :base()
        {
			isDequeuing = false;
        }
        /// <summary>
        /// Check is dequeuing.If it is not then return value will be false,or else start dequeuing and return value is true. 
        /// </summary>
        /// <returns></returns>
        bool IsDeQueuing()
        {
            bool temp = false;
            lock(SyncRoot){
                temp = this.isDequeuing;
                if(!temp){
                    this.isDequeuing = true;
				}
            }
            return temp;
        }
        /* this method is thread safe.
         * (将某对象添加到 Queue 的结尾处。)
         */
        public override void Enqueue(object obj)
        {
            Thread dequeuingThread;
            lock (SyncRoot)
            {
                    base.Enqueue(obj);
                    // This runs while SyncRoot is already held; Monitor locks are reentrant, so
                    // the nested lock inside IsDeQueuing does not block.
                    if (!IsDeQueuing())
                    {
                        dequeuingThread = new Thread(new ThreadStart(ProcessingArrivals));
                        //启动线程
                        dequeuingThread.Start();
                    }
            }
        }
        /// <summary>
        /// This method will be run in thread loop.
        /// </summary>
        void ProcessingArrivals()
        {                             
            while (true)
            {
                object objValue;
                lock (SyncRoot)
                {
                    if (Count>0)
                    {
                        //删除并返回位于 Queue 开始处的对象
                        //如果 Queue 为空，则引发异常。
                       objValue = Dequeue();
                    }
                    else
                    {
                        // Clearing the flag under the same lock that Enqueue holds means any
                        // message added after this empty check sees the flag false and starts a
                        // fresh worker, so no message is left stranded.
                        isDequeuing = false;
                        objValue = null;
                        break;
                    }
                }
                // A null message is still dequeued but is never passed to listeners.
                if (objValue != null)
                {
                    // The delegate is copied to a local so that a concurrent remove cannot turn it
                    // null between the check and the call.
                    MessageArriveHandler handler = msgArvHandler;
                    if (handler != null)
                    {
                        // Listeners run outside the lock, so they may enqueue again without
                        // deadlocking. Only one worker exists at a time, which keeps delivery in
                        // order.
                        handler(this,objValue);
                    }
                }
            }
        }
    }
}
