/*
 * Holds two in-memory byte-array queues, one for each direction, that a remoting client writes to
 * and polls. SendBytes2A and GetBytesFromB share msgQueue. SendBytes2B and GetBytesFromA share
 * msgQueueB. Every enqueue, dequeue and clear locks the queue it touches, but the count and
 * timestamp getters read without a lock. Each Get call records when that side last polled, even
 * when nothing was waiting, so GetLatestA/GetLatestB show whether a reader is still polling.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using AppCommonClassLibrary;
using AppCommonClassLibrary.AppCommonClass;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Channels.Ipc;

namespace VelriFen.Globals
{
    /// <summary>
    /// 该类用作服务端，提供IPC消息队列的存取服务
    /// </summary>
    public class IPCSender : MarshalByRefObject
    {
        /// <summary>
        /// Filled by SendBytes2A, drained by GetBytesFromB and emptied by ClearFromB.
        /// </summary>
        Queue<byte[]> msgQueue = new Queue<byte[]>();
        /// <summary>
        /// Filled by SendBytes2B, drained by GetBytesFromA and emptied by ClearFromA.
        /// </summary>
        Queue<byte[]> msgQueueB = new Queue<byte[]>();
        /// <summary>
        /// Starts at construction time and is overwritten only by GetBytesFromA; sends never change
        /// it.
        /// </summary>
        DateTime dtLatestA = DateTime.Now;
        DateTime dtLatestB = DateTime.Now;

        public bool bExistService = false;

        protected int send2AMsgCount = 0;
        protected int send2ANoChangeCount = 0;
        protected int send2BMsgCount = 0;
        protected int send2BNoChangeCount = 0;

        #region IPC Methods

        public virtual int GetMsgCountA()
        {
            return msgQueue.Count;
        }
        public virtual int GetMsgCountB()
        {
            return msgQueueB.Count;
        }
        public virtual DateTime GetLatestA()
        {
            return dtLatestA;
        }
        public virtual DateTime GetLatestB()
        {
            return dtLatestB;
        }

        /// <summary>
        /// 清除由A发往B的数据
        /// </summary>
        public virtual void ClearFromA()
        {
            lock (msgQueueB)
            {
                msgQueueB.Clear();
                // The collection runs while the lock is held, so senders to this queue wait until
                // it finishes.
                GC.Collect();
            }
        }
        /// <summary>
        /// 清除由B发往A的数据
        /// </summary>
        public virtual void ClearFromB()
        {
            lock (msgQueue)
            {
                msgQueue.Clear();
                GC.Collect();
            }
        }

        public virtual void SendBytes2A(byte[] sendData)
        {
            lock (msgQueue)
            {
                msgQueue.Enqueue(sendData);
            }
        }

        public byte[] GetBytesFromA() 
        {
            byte[] ret = null;
            lock (msgQueueB)
            {
                // An empty queue gives null instead of throwing, so callers poll and check for
                // null.
                if (msgQueueB.Count > 0)
                    ret = msgQueueB.Dequeue();
            }
            // Stamped outside the lock and on every call, whether or not a message was returned.
            dtLatestA = DateTime.Now;
            return ret;
        }

        public virtual void SendBytes2B(byte[] sendData)
        {
            lock (msgQueueB)
            {
                msgQueueB.Enqueue(sendData);
            }
        }

        public byte[] GetBytesFromB()
        {
            byte[] ret = null;
            lock (msgQueue)
            {
                if (msgQueue.Count > 0)
                    ret = msgQueue.Dequeue();
            }

            dtLatestB = DateTime.Now;
            return ret;
        }
        #endregion
    }
}
