/*
 * Routes bytes between registered interfaces. Each interface is stored once in a hashtable, keyed
 * by its type name followed by its IID, together with the keys it forwards to and a count of the
 * entries that forward to it. AddMapping links two entries both ways and subscribes RecvedData to
 * each newly stored interface; RecvedData then calls TransData on every entry linked to the
 * sender. DelMapping removes a link and then drops every entry left with no links, detaching the
 * handler and closing COM, TCP and VCOM interfaces. Table changes happen under a lock on the
 * hashtable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VelriFen.Globals;

namespace VelriFen.DataCHMapping
{
    /// <summary>
    /// 映射实体
    /// </summary>
    [Serializable]
    public class MappingEntry
    {
        public int ID;
        /// <summary>
        /// A节点类型
        /// </summary>
        public ETransitionInterfaceType MAType;
        /// <summary>
        /// B节点类型
        /// </summary>
        public ETransitionInterfaceType MBType;
        /// <summary>
        /// A节点ID
        /// </summary>
        public String MAID="";
        /// <summary>
        /// B节点ID
        /// </summary>
        public String MBID = "";
        /// <summary>
        /// A节点参数
        /// </summary>
        public String MAPara = "";
        /// <summary>
        /// B节点参数
        /// </summary>
        public String MBPara="";
        /// <summary>
        /// Joins the parts without separators: COM_ETI, TCP_ETI, "com3" and "a" give
        /// "COM_ETITCP_ETIcom3a", a different form from the single type-plus-IID keys used by
        /// TranInteManager.
        /// </summary>
        public String KeyID
        {
            get 
            {
                return MAType.ToString() + MBType.ToString() + MAID + MBID;
            }
        }
    }
    class InternalMapElement
    {
        /// <summary>
        /// mapTo holds the table keys of the entries this one forwards to; bMappedAmount counts
        /// entries whose mapTo holds this entry's key, and an entry with both at zero is removed by
        /// ClearNoMap.
        /// </summary>
        public ITransition i;
        public List<String> mapTo = new List<String>();
        public int bMappedAmount = 0;
    }

    /// <summary>
    /// 这是核心的处理，应用里只有一个实例，有多少个输入输出接口，并且怎么转发，就看这个类，而不管具体是什么输入输出
    /// </summary>
    public class TranInteManager
    {
        /// <summary>
        /// 第一个通道，表示发到哪去，转给谁。
        /// </summary>
        System.Collections.Hashtable ITrans = new System.Collections.Hashtable();

        /// <summary>
        /// 添加一个接口对应关系1.7修改：只需确保添加正确的匹配关系即可，已经开启的不用再度打开，不需要添加的就不操作。
        /// </summary>
        /// <param name="i1"></param>
        /// <param name="i2"></param>
        public void AddMapping(ITransition i1, ITransition i2)
        {
            lock (ITrans)
            {
                String mapKey = i1.IType.ToString() + i1.IID;
                String toMapKey = i2.IType.ToString() + i2.IID;
                //第一个映射,如果已经存在，取出来，否则新创建一个
                InternalMapElement iMe = null;
                // When the key already exists, the stored interface is kept and i1 is ignored, so
                // only the first object registered under a key carries the handler and gets
                // traffic.
                if (ITrans.Contains(mapKey))
                {
                    iMe = (InternalMapElement)ITrans[mapKey];
                }
                else
                {
                    iMe = new InternalMapElement();
                    iMe.i = i1;
                    // The handler is subscribed only when an entry is created, so repeated calls
                    // never subscribe the same stored interface twice.
                    iMe.i.RcvedEvent += new dataRcved(RecvedData);
                    ITrans[mapKey] = iMe;
                }
                //第二个对应接口，如果已经存在，取出来，否则新创建一个
                InternalMapElement iMe2 = null;
                if (ITrans.Contains(toMapKey))
                {
                    iMe2 = (InternalMapElement)ITrans[toMapKey];
                }
                else
                {
                    iMe2 = new InternalMapElement();
                    iMe2.i = i2;
                    iMe2.i.RcvedEvent += new dataRcved(RecvedData);
                    ITrans[toMapKey] = iMe2;
                }
                // An existing link is not added or counted again, so adding the same pair twice
                // forwards each packet once and one deletion undoes it.
                if (!iMe.mapTo.Contains(toMapKey))
                {
                    iMe.mapTo.Add(toMapKey);
                    // For new entries A and B, AddMapping(A, B) leaves A's key in B.mapTo and B's
                    // key in A.mapTo, with both counts at 1.
                    iMe2.bMappedAmount++;
                }
                //建立逆对应
                if (!iMe2.mapTo.Contains(mapKey))
                {
                    iMe2.mapTo.Add(mapKey);
                    iMe.bMappedAmount++;
                }
            }
        }
        /// <summary>
        /// 添加一个接口对应关系
        /// </summary>
        /// <param name="id1"></param>
        /// <param name="id2"></param>
        public void AddMapping(String id1, String id2)
        {
            // Both keys must already be in the table; if either is missing, nothing changes.
            lock (ITrans)
            {
                //第一个映射,如果已经存在，取出来
                InternalMapElement iMe = null;
                if (ITrans.Contains(id1))
                {
                    iMe = (InternalMapElement)ITrans[id1];
                }
                //第二个对应接口，如果已经存在，取出来
                InternalMapElement iMe2 = null;
                if (ITrans.Contains(id2))
                {
                    iMe2 = (InternalMapElement)ITrans[id2];
                }
                if(iMe != null && iMe2 != null)
                {
                    if (!iMe.mapTo.Contains(id2))
                    {
                        iMe.mapTo.Add(id2);
                        iMe2.bMappedAmount++;
                    }
                    //建立逆对应
                    if (!iMe2.mapTo.Contains(id1))
                    {
                        iMe2.mapTo.Add(id1);
                        iMe.bMappedAmount++;
                    }
                }
            }
        }
        /// <summary>
        /// 去掉1对1关系
        /// </summary>
        /// <param name="id1"></param>
        /// <param name="id2"></param>
        public void DelMapping(String id1, String id2)
        {
            lock (ITrans)
            {
                //第一个映射,如果已经存在，取出来
                InternalMapElement iMe = null;
                if (ITrans.Contains(id1))
                {
                    iMe = (InternalMapElement)ITrans[id1];
                }
                //第二个对应接口，如果已经存在，取出来
                InternalMapElement iMe2 = null;
                if (ITrans.Contains(id2))
                {
                    iMe2 = (InternalMapElement)ITrans[id2];
                }
                // Each direction is removed and counted down on its own, so a one-sided link is
                // undone too; a count is lowered only while the other entry still exists.
                if (iMe != null && iMe.mapTo.Contains(id2))
                {
                    iMe.mapTo.Remove(id2);
                    if (iMe2 != null)
                        iMe2.bMappedAmount--;
                }
                if (iMe2 != null && iMe2.mapTo.Contains(id1))
                {
                    iMe2.mapTo.Remove(id1);
                    if (iMe != null)
                        iMe.bMappedAmount--;
                }
                // Runs on the lock already held here, which works because C# locks are re-entrant
                // for the same thread; it also removes unlinked entries added by AddInte.
                ClearNoMap();
            }
        }
        /// <summary>
        /// 去掉1对1关系
        /// </summary>
        /// <param name="i1"></param>
        /// <param name="i2"></param>
        public void DelMapping(ITransition i1, ITransition i2)
        {
            lock (ITrans)
            {
                // Keys are built from the two interfaces the same way AddMapping(ITransition,
                // ITransition) builds them, so the two calls match.
                String mapKey = i1.IType.ToString() + i1.IID;
                String toMapKey = i2.IType.ToString() + i2.IID;
                //第一个映射,如果已经存在，取出来
                InternalMapElement iMe = null;
                if (ITrans.Contains(mapKey))
                {
                    iMe = (InternalMapElement)ITrans[mapKey];
                }
                //第二个对应接口，如果已经存在，取出来
                InternalMapElement iMe2 = null;
                if (ITrans.Contains(toMapKey))
                {
                    iMe2 = (InternalMapElement)ITrans[toMapKey];
                }
                if (iMe != null && iMe.mapTo.Contains(toMapKey))
                {
                    iMe.mapTo.Remove(toMapKey);
                    if (iMe2 != null)
                        iMe2.bMappedAmount--;
                }
                if (iMe2 != null && iMe2.mapTo.Contains(mapKey))
                {
                    iMe2.mapTo.Remove(mapKey);
                    if (iMe != null)
                        iMe.bMappedAmount--;
                }
                ClearNoMap();
            }
        }
        /// <summary>
        /// 清理链接池
        /// </summary>
        private void ClearNoMap()
        {
            lock (ITrans)
            {
                // Keys are collected first and removed after the loop, because removing from a
                // Hashtable while enumerating its keys invalidates the enumerator.
                List<Object> removeKeyList = new List<Object>();
                IEnumerator tempEnum = ITrans.Keys.GetEnumerator();
                while (tempEnum.MoveNext())
                {
                    InternalMapElement internalEntry = (InternalMapElement)ITrans[tempEnum.Current];
                    if (internalEntry.bMappedAmount <= 0 && internalEntry.mapTo.Count <= 0)
                    {
                        internalEntry.i.RcvedEvent -= RecvedData;
                        // Only COM, TCP and VCOM interfaces are closed; entries of other types are
                        // detached and removed but left open.
                        if (((internalEntry.i.IType == ETransitionInterfaceType.COM_ETI ||
                            internalEntry.i.IType == ETransitionInterfaceType.TCP_ETI))||internalEntry.i.IType == ETransitionInterfaceType.VCOM_ETI)
                        {
                            if (internalEntry.i.IsOpened)
                                internalEntry.i.Close();
                        }
                        //去掉这个链接
                        removeKeyList.Add(tempEnum.Current);
                    }
                }
                for (int i = 0; i < removeKeyList.Count; i++)
                {
                    ITrans.Remove(removeKeyList[i]);
                }
            }
        }
        /// <summary>
        /// 接收转发数据
        /// </summary>
        /// <param name="i"></param>
        /// <param name="rcvedData"></param>
        private void RecvedData(ITransition i, Byte[] rcvedData)
        {
            InternalMapElement mId = null;
            lock (ITrans)
            {
                // The key comes from the sender's own type and IID, so a sender that is not in the
                // table, or was removed, forwards nothing.
                if (ITrans.Contains(i.IType.ToString() + i.IID))
                {
                    try
                    {
                        mId = (InternalMapElement)ITrans[i.IType.ToString() + i.IID];
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Sends happen outside the lock so that slow sends do not block other threads; mapTo
            // is copied under the lock so a change to the mapping at the same moment cannot break this loop.
            if (mId != null)
            {
                String[] targets;
                lock (ITrans)
                {
                    targets = mId.mapTo.ToArray();
                }
                foreach (String mToId in targets)
                {
                    // The Hashtable indexer returns null for a missing key, so a target removed
                    // after the copy is skipped.
                    InternalMapElement maToe = (InternalMapElement)ITrans[mToId];
                    if (maToe != null)
                        maToe.i.TransData(rcvedData);
                }
            }

        }
        /// <summary>
        /// id is the full table key, type name plus IID, not the IID alone; an unknown key gives
        /// null.
        /// </summary>
        public ITransition GetItan(String id)
        {
            lock (ITrans)
            {
                if (ITrans.Contains(id))
                    return ((InternalMapElement)ITrans[id]).i;
                else
                    return null;
            }
        }
        public Boolean ExistItan(ITransition i)
        {
            lock (ITrans)
            {
                if (ITrans.Contains(i.IType.ToString() + i.IID))
                    return true;
                else
                    return false;
            }
        }
        public Boolean ExistItan(String typePlusIID)
        {
            lock (ITrans)
            {
                if (ITrans.Contains(typePlusIID))
                    return true;
                else
                    return false;
            }
        }
        public Boolean ExistItan(ETransitionInterfaceType iType, String id)
        {
            // Builds the same key as the other overloads: COM_ETI with "com3" checks
            // "COM_ETIcom3".
            return ExistItan(iType.ToString() + id);
        }
        /// <summary>
        /// 删除接口
        /// </summary>
        /// <param name="iType"></param>
        /// <param name="id"></param>
        public void DelInte(ETransitionInterfaceType iType, String id)
        {
            // Removes the entry whatever its links; other entries still list its key in mapTo and
            // are skipped by RecvedData, and the counts of entries it forwarded to are not
            // lowered.
            lock (ITrans)
            {
                if (ITrans.Contains(iType.ToString() + id))
                {
                    InternalMapElement iMe = (InternalMapElement)ITrans[iType.ToString() + id];
                    iMe.i.RcvedEvent -= RecvedData;
                    if (((iMe.i.IType == ETransitionInterfaceType.COM_ETI ||
                        iMe.i.IType == ETransitionInterfaceType.TCP_ETI)) || iMe.i.IType == ETransitionInterfaceType.VCOM_ETI)
                    {
                        if (iMe.i.IsOpened)
                            iMe.i.Close();
                    }
                    ITrans.Remove(iType.ToString() + id);
                }
            }
        }
        /// <summary>
        /// 开启的时候再添加，保证数据完整性，不打开的时候不添加接口
        /// </summary>
        /// <returns></returns>
        public void AddInte(ITransition i)
        {
            // Takes the lock, like the other methods that change the table.
            String mapKey = i.IType.ToString() + i.IID;
            lock (ITrans)
            {
                //第一个映射,如果已经存在，取出来，否则新创建一个
                InternalMapElement iMe = null;
                if (ITrans.Contains(mapKey))
                {
                    iMe = (InternalMapElement)ITrans[mapKey];
                }
                else
                {
                    // The new entry has no links, so the next DelMapping call removes it through
                    // ClearNoMap unless it has been mapped by then; an existing entry under the
                    // same key is left as it is.
                    iMe = new InternalMapElement();
                    iMe.i = i;
                    iMe.i.RcvedEvent += new dataRcved(RecvedData);
                    ITrans[mapKey] = iMe;
                }
            }
        }
    }
}
