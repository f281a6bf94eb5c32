/*
 * Keeps a table of transfer interfaces and the two-way mappings between them, and forwards each
 * block of data an interface receives to every interface mapped to it. Each entry is keyed by
 * IType.ToString() + IID, so COM_ETI with IID "3" gives "COM_ETI3". An entry holds the interface,
 * mapTo (the keys it forwards to) and bMappedAmount (how many entries list it in their mapTo).
 * Registering an interface subscribes RecvedData to its RcvedEvent, and RecvedData calls TransData
 * on each target. Deleting mappings runs ClearNoMap, which unsubscribes, closes COM, TCP and VCOM
 * interfaces and drops entries left with no link in either direction.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PeldeZa.CusClass.TransManager.DataStruct;

namespace PeldeZa
{
    namespace CusClass
    {
        namespace TransManager
        {
            namespace DataStruct
            {

                /// <summary>
                /// 传输接口管理器
                /// </summary>
                public class TranInteManager
                {
                    //存放传输接口
                    private Hashtable ITrans = new Hashtable();

                    /// <summary>
                    /// 添加映射（相同传输接口类型，若id不同，则为不同的映射）
                    /// </summary>
                    /// <param name="i1"></param>
                    /// <param name="i2"></param>
                    public void AddMapping(ITransition i1, ITransition i2)
                    {
                        //参数检测
                        if (i1 == null || i2 == null)
                            return;

                        // Both keys are built the same way as every lookup in this class, so an
                        // interface is found again only while its IType and IID stay unchanged.
                        string id1 = i1.IType.ToString() + i1.IID;
                        string id2 = i2.IType.ToString() + i2.IID;

                        lock (ITrans)
                        {
                            //插入hash表 传输接口
                            InternalMapElement ime1 = null;

                            // If the key is already registered, the stored interface is kept even
                            // when i1 is a different object, and the new object is not subscribed.
                            if (ITrans.Contains(id1))
                                ime1 = (InternalMapElement)ITrans[id1];
                            else
                            {
                                ime1 = new InternalMapElement();
                                ime1.i = i1;
                                i1.RcvedEvent += new dataRcved(RecvedData);
                                ITrans[id1] = ime1;
                            }
                            InternalMapElement ime2 = null;
                            if (ITrans.Contains(id2))
                                ime2 = (InternalMapElement)ITrans[id2];
                            else
                            {
                                ime2 = new InternalMapElement();
                                ime2.i = i2;
                                i2.RcvedEvent += new dataRcved(RecvedData);
                                ITrans[id2] = ime2;
                            }
                            //两个传输接口的添加映射包括：修该映射计数 添加映射内容
                            if (!ime1.mapTo.Contains(id2))
                            {
                                // Adding a link raises the other side's bMappedAmount, and the
                                // Contains checks make a repeated call a no-op. Mapping an
                                // interface to itself (same key) lists it once in its own mapTo
                                // with a count of 1.
                                ime1.mapTo.Add(id2);
                                ime2.bMappedAmount += 1;
                            }
                            if (!ime2.mapTo.Contains(id1))
                            {
                                
                                ime2.mapTo.Add(id1);
                                ime1.bMappedAmount += 1;
                            }
                        }
                        
                    }

                    /// <summary>
                    /// 添加映射关系
                    /// </summary>
                    /// <param name="id1">与key对应的kicp传输接口的 typeID strTransType+"-"+kicp_internal_id</param>
                    /// <param name="id2">传输接口的type_id</param>
                    public void AddMapping(string id1, string id2)
                    {

                        // Unlike the overload taking interfaces, this one does nothing unless both
                        // keys are already registered; an existing entry is not added or counted
                        // again.
                        lock (ITrans)
                        {
                            InternalMapElement ime1 = null;
                            if (ITrans.Contains(id1))
                                ime1 = (InternalMapElement)ITrans[id1];
                            InternalMapElement ime2 = null;
                            if (ITrans.Contains(id2))
                                ime2 = (InternalMapElement)ITrans[id2];

                            // Keys must match the IType.ToString() + IID form built by the other
                            // overload; otherwise nothing is linked.
                            if (ime1 != null && ime2 != null)
                            {
                                if (!ime1.mapTo.Contains(id2))
                                {
                                    ime1.mapTo.Add(id2);
                                    ime2.bMappedAmount += 1;
                                }
                                if (!ime2.mapTo.Contains(id1))
                                {
                                    ime2.mapTo.Add(id1);
                                    ime1.bMappedAmount += 1;
                                }
                            }
                        }
                    }

                    /// <summary>
                    /// 删除映射关系，若相应的传输接口没有映射，则删除相应的条目
                    /// </summary>
                    /// <param name="id1">与key对应的kicp传输接口的 typeID strTransType+"-"+kicp_internal_id</param>
                    /// <param name="id2">传输接口的type_id str</param>
                    public void DelMapping(string id1, string id2)
                    {
                        lock (ITrans)
                        {
                            //获取相应的mape对象
                            InternalMapElement ime1 = null;
                            if (ITrans.Contains(id1))
                                ime1 = (InternalMapElement)ITrans[id1];
                            InternalMapElement ime2 = null;
                            if (ITrans.Contains(id2))
                                ime2 = (InternalMapElement)ITrans[id2];
                            //id1中show有id2,则删除id2
                            if (ime1 != null && ime1.mapTo.Contains(id2))
                            {
                                // Each direction is removed independently, and the partner's count
                                // is lowered only while the partner is still registered; removing
                                // a mapping that does not exist changes nothing.
                                ime1.mapTo.Remove(id2);
                                if (ime2 != null)
                                    ime2.bMappedAmount--;
                            }
                            if (ime2 != null && ime2.mapTo.Contains(id1))
                            {
                                ime2.mapTo.Remove(id1);
                                if (ime1 != null)
                                    ime1.bMappedAmount--;
                            }
                            // ClearNoMap runs inside this lock, and C# locks are re-entrant on the
                            // same thread, so its own lock on ITrans does not block. Both sides
                            // are dropped here if this was their last link.
                            ClearNoMap();
                        }
                    }

                    /// <summary>
                    /// Same as the string overload, but builds both keys from the interfaces; a
                    /// null argument does nothing.
                    /// </summary>
                    public void DelMapping(ITransition i1, ITransition i2)
                    {
                        //参数检查
                        if (i1 == null || i2 == null)
                            return;
                        string id1 = i1.IType.ToString() + i1.IID;
                        string id2 = i2.IType.ToString() + i2.IID;
                        lock (ITrans)
                        {
                            //获取相于应的MAP对象
                            InternalMapElement ime1 = null;
                            if (ITrans.Contains(id1))
                                ime1 = (InternalMapElement)ITrans[id1];

                            InternalMapElement ime2 = null;
                            if (ITrans.Contains(id2))
                                ime2 = (InternalMapElement)ITrans[id2];

                            //id1中show有id2,则删除id2
                            if (ime1 != null && ime1.mapTo.Contains(id2))
                            {
                                ime1.mapTo.Remove(id2);
                                if (ime2 != null)
                                    ime2.bMappedAmount--;
                            }
                            if (ime2 != null && ime2.mapTo.Contains(id1))
                            {
                                ime2.mapTo.Remove(id1);
                                if (ime1 != null)
                                    ime1.bMappedAmount--;
                            }
                            ClearNoMap();
                        }
                    }



                    //清理没有映射关系的传输接口
                    private void ClearNoMap()
                    {
                        lock (ITrans)
                        {
                            // Keys to drop are collected first and removed after the loop, since a
                            // Hashtable cannot be changed while its Keys are enumerated.
                            List<Object> keyRemoveList = new List<object>();

                            foreach (object o in ITrans.Keys)
                            {

                                InternalMapElement ime1 = (InternalMapElement)ITrans[o];
                                // An entry survives while it forwards somewhere or is the target
                                // of another entry. For example, after DelMapping(A, B) with no
                                // other links, A and B both have an empty mapTo and a count of 0,
                                // so both are removed.
                                if (ime1.bMappedAmount <= 0 && ime1.mapTo.Count <= 0)
                                {
                                    ime1.i.RcvedEvent -= this.RecvedData;
                                    //长连接的接口需要断开
                                    
                                    if (ime1.i.IType == ETransitionInterfaceType.COM_ETI ||
                                        ime1.i.IType == ETransitionInterfaceType.TCP_ETI||
                                        ime1.i.IType == ETransitionInterfaceType.VCOM_ETI)
                                    {
                                        // Only COM, TCP and VCOM interfaces are closed on removal;
                                        // other types are just unsubscribed and dropped.
                                        if (ime1.i.IsOpened)
                                            ime1.i.Close();
                                    }
                                        
                                    keyRemoveList.Add(o);
                                    
                                }

                            }
                            for (int j = 0; j < keyRemoveList.Count; j++)
                            {
                                ITrans.Remove(keyRemoveList[j]);
                            }
                        }
                    }

                    //收到数据的处理函数
                    private void RecvedData(ITransition i, Byte[] rcvedData)
                    {
                        // A null sender is ignored, and a sender with no entry forwards nothing.
                        if (i == null)
                            return ;

                        InternalMapElement ime = null;
                        ArrayList targets = null;
                        // Only the lookup and a copy of the targets are locked; sending happens
                        // outside the lock so a slow TransData does not block mapping changes.
                        lock (ITrans)
                        {
                            if (ITrans.Contains(i.IType.ToString() + i.IID))
                            {
                                try
                                {
                                    ime = (InternalMapElement)ITrans[i.IType.ToString() + i.IID];
                                }
                                catch (Exception)
                                {

                                }
                            }
                            // The copy lets the send loop below run outside the lock while
                            // ime.mapTo may change.
                            if (ime != null)
                                targets = new ArrayList(ime.mapTo);
                        }
                        //transition i: the recvdata trans , dataevent trans; targetid: the data is to trans
                        if (ime != null)
                        {
                            //将数据发送给点出目标:若传输接口存在，则发送数据，否则从映射关系中删除
                            var removenList = new List<String>();
                            foreach (String targetid in targets)
                            {
                                var tid = targetid;
                                // Each target is looked up by key at send time, and the receiving
                                // interface i is passed as the second TransData argument. A key
                                // with no entry is collected for pruning instead of being sent to.
                                InternalMapElement t = (InternalMapElement)ITrans[tid];
                                if (t != null)
                                t.i.TransData(rcvedData, i);
                                else
                                    removenList.Add(tid);
                            }
                            // Dangling keys are pruned only from the sender's mapTo; the missing
                            // target has no entry whose count would need adjusting.
                            lock (ITrans)
                            {
                                foreach (String tid in removenList)
                                {
                                    ime.mapTo.Remove(tid);
                                }
                            }
                        }
                    }

                    /// <summary>
                    /// 判断接口是否存在
                    /// </summary>
                    /// <param name="i"></param>
                    /// <returns></returns>
                    public bool ExistItan(ITransition i)
                    {
                        if (i == null)
                            return false;
                        lock (ITrans)
                        {
                            if (ITrans.Contains(i.IType.ToString() + i.IID))
                                return true;
                            else
                                return false;
                        }
                    }

                    /// <summary>
                    /// 判断接口是否存在
                    /// </summary>
                    /// <param name="typePlusIID"></param>
                    /// <returns></returns>
                    public bool ExistItan(string typePlusIID)
                    {
                        lock (ITrans)
                        {
                            if (ITrans.Contains(typePlusIID))
                                return true;
                            else
                                return false;
                        }
                    }

                    //判断传输接口是否存在
                    public bool ExistItan(ETransitionInterfaceType iType,string id)
                    {
                        // Builds the same key as the other overloads, so (TCP_ETI, "7") checks
                        // "TCP_ETI7".
                        return ExistItan(iType.ToString() + id );
                    }


                    /// <summary>
                    /// 移除传输接口，若有映射，先移除映射关系，并删除原本的映射
                    /// </summary>
                    /// <param name="iType"></param>
                    /// <param name="id"></param>
                    public void DelInte(ETransitionInterfaceType iType, string id)
                    {
                        InternalMapElement ime;

                        lock (ITrans)
                        {
                            // An absent key skips this block, but the cleanup loop below still
                            // runs.
                            if (ITrans.Contains(iType.ToString()+id))
                            {
                                // The interface is unsubscribed, and COM, TCP and VCOM interfaces
                                // are also closed if open, before the entry goes. Unlike
                                // DelMapping, this does not run ClearNoMap, so partners left with
                                // no links stay registered.
                                ime = (InternalMapElement)ITrans[iType.ToString() + id];
                                //先移除接收处理函数
                                ime.i.RcvedEvent -= this.RecvedData;
                                if (ime.i.IType == ETransitionInterfaceType.COM_ETI ||
                                    ime.i.IType == ETransitionInterfaceType.TCP_ETI ||
                                    ime.i.IType == ETransitionInterfaceType.VCOM_ETI)
                                {
                                    if (ime.i.IsOpened)
                                        ime.i.Close();
                                }

                                //修改其他被映射的计数
                                foreach (string s in ime.mapTo)
                                {
                                    

                                    // Each key in the removed entry's mapTo had its bMappedAmount
                                    // raised when linked, so it is lowered here; keys no longer in
                                    // the table are skipped.
                                    if (ITrans.Contains(s))
                                    {
                                        InternalMapElement ime2 = (InternalMapElement)ITrans[s];
                                        ime2.bMappedAmount--;
                                    }
                                }
                                //删除接口
                                ITrans.Remove(iType.ToString() + id);
                            }
                            //移除后，清除映射
                            IEnumerator ie = ITrans.Keys.GetEnumerator();
                            // Drops the removed key from every remaining mapTo, so later receives
                            // do not try to send to it. Changing these lists is allowed here
                            // because the Hashtable's own keys are not modified.
                            while (ie.MoveNext())
                            {
                                ime = (InternalMapElement)ITrans[ie.Current];
                                if (ime.mapTo.Contains(iType.ToString() + id ))
                                    ime.mapTo.Remove(iType.ToString() + id);
                            }


                        }
                    }

                    /// <summary>
                    /// Registers an interface with no mappings. This runs under the lock used
                    /// elsewhere, and an entry added this way is removed by the next ClearNoMap
                    /// unless it gets a mapping first.
                    /// </summary>
                    public void AddInte(ITransition i)
                    {
                        if (i == null)
                            return;
                        string id1 = i.IType.ToString() + i.IID;

                        lock (ITrans)
                        {
                            InternalMapElement ime1 = null;
                            // A key already present keeps its existing interface and subscription,
                            // so a repeated call does not subscribe RecvedData twice.
                            if (ITrans.Contains(id1))
                                ime1 = (InternalMapElement)ITrans[id1];
                            else
                            {
                                ime1 = new InternalMapElement();
                                ime1.i = i;
                                i.RcvedEvent += new dataRcved(RecvedData);
                                ITrans[id1] = ime1;
                            }
                        }

                    }

                    public void ClearAllInte()
                    {
                        //删除所有请
                        List<KeyValuePair<ETransitionInterfaceType, string>> inteList = new List<KeyValuePair<ETransitionInterfaceType, string>>();
                        // Collects type and id pairs first, because DelInte removes entries and
                        // the table cannot change while its keys are enumerated.
                        IEnumerator ie = ITrans.Keys.GetEnumerator();

                        //放入一个删除队列
                        while (ie.MoveNext())
                        {

                            InternalMapElement ime = (InternalMapElement)ITrans[ie.Current];

                            inteList.Add(new KeyValuePair<ETransitionInterfaceType, string>(ime.i.IType, ime.i.IID));

                        }

                        //删除接口
                        foreach (KeyValuePair<ETransitionInterfaceType, string> pair in inteList)
                        {
                            try
                            {
                                // DelInte rebuilds each key from the pair, then unsubscribes and
                                // closes the interface. A failure for one interface is swallowed
                                // so that the rest are still removed.
                                DelInte(pair.Key, pair.Value);
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                        }
                        // Clears whatever remains, including entries whose removal threw.
                        ITrans.Clear();
                    }

                }
                //endof class TranInteManager


            }
        }
    }


}
