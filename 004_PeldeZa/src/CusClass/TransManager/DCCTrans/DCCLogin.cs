/*
 * Authenticates DCC client logins. On success it attaches a new session object to the connection
 * and replies with message type 0x30. A virtual COM port registers a one-shot callback through
 * AddVComCall beforehand, and a virtual-COM login carrying the matching ID fires that callback
 * with the connection, then drops it. An ordinary login gets an empty list of monitored DTU IDs as
 * its session object. Failed credentials close the connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using VelriFen;
using Globals = VelriFen.Globals;

namespace PeldeZa.CusClass.TransManager.DCCTrans
{
    public class DCCLogin : DCCBagTrans
    {
        //与DCC连接的COM虚端口连接会话
        protected System.Collections.Hashtable vComConnectionCalls = new System.Collections.Hashtable();
        /// <summary>
        /// Registers or replaces the callback for a virtual COM ID. Null or empty IDs and null
        /// callbacks are ignored. An entry stays until a login with that ID consumes it.
        /// </summary>
        public void AddVComCall(string vcomid, VComConnEvent vComEvent)
        {
            if (vcomid == null || vcomid == "" || vComEvent == null)
                return;
            lock (vComConnectionCalls)
            {
                vComConnectionCalls[vcomid] = vComEvent;
            }
        }
        protected override void ProcessDCCBagInQueue(DCCProtocalBag bag)
        {
            try
            {
                // Decrypts the content in place. The fields below are read at fixed offsets: byte
                // 0 is the login kind, bytes 1–19 the user name, bytes 20–39 the password, and
                // bytes 40–49 the virtual COM ID. Content shorter than these offsets makes
                // Array.Copy throw, which is only logged.
                Globals.GeneralEncryptor.Discrypt(bag.Cnt, 0, bag.Cnt.Length);
                byte[] username = new byte[19];
                Array.Copy(bag.Cnt,1,username,0,username.Length);
                string userName = Globals.StrHelper.AscArr2Str(username);//截至空格
                userName = userName.Replace("\0","");
                byte[] pwd = new byte[20];
                Array.Copy(bag.Cnt, 20, pwd, 0, pwd.Length);
                string enpwd = Globals.StrHelper.AscArr2Str(pwd);//截至空格
                enpwd = enpwd.Replace("\0", "");
                // When BValidatingDCC is false, every login is accepted regardless of the
                // credentials.
                if ((userName == env.trans.serverCfger.DCCUserName && enpwd == env.trans.serverCfger.DCCLogonPwd) || !env.trans.serverCfger.BValidatingDCC)//登录成功
                {
                    bag.FromWhere.bIsValid = true;

                    //登录会话对象
                    DCCSessionObj newSession = new DCCSessionObj();
                    // The other DCC handlers here cast AppObj to DCCSessionObj, so it must be set
                    // before any later request from this connection is handled.
                    bag.FromWhere.AppObj = newSession;

                    if (bag.Cnt[0] == 1)//虚端口登录
                    {
                        newSession.dccType = EDCCType.VirtualCom;

                        byte[] tempArr = new byte[10];
                        Array.Copy(bag.Cnt, 40, tempArr, 0, tempArr.Length);
                        newSession.obj = Globals.StrHelper.AscArr2Str(tempArr);

                        //通知虚端口，登录成功
                        lock (vComConnectionCalls)
                        {
                            if (vComConnectionCalls.Contains(newSession.obj))
                            {
                                VComConnEvent vcomevent = (VComConnEvent)vComConnectionCalls[newSession.obj];
                                vcomevent.Invoke(bag.FromWhere);
                                // Removing the entry right after invoking it makes each registered
                                // callback fire at most once.
                                vComConnectionCalls.Remove(newSession.obj);
                            }
                        }                        
                    }
                    else
                    {
                        newSession.dccType = EDCCType.OrdinaryDCC;

                        List<string> monitoringDTU = new List<string>();
                        
                        newSession.obj = monitoringDTU;
                    }
                    
                    DCCProtocalBag sendBag = new DCCProtocalBag();
                    
                    sendBag.MsgType = 0x30;
                    // The reply content is a single zero byte.
                    sendBag.Cnt = new byte[1];
                    sendBag.CntLen = 1;
                    sendBag.SendTo = bag.FromWhere;
                    env.trans.dccServices.dccAnalyser.SendToDCC(sendBag);
                }
                else//拒绝无效登录，并关闭会话
                {
                    env.trans.dccServices.dccAnalyser.CloseDCC((IPEndPoint)bag.FromWhere.clientsocket.RemoteEndPoint);
                }
            }
            catch (Exception e)
            {
                env.WriteLogWithTime("DCCLogin:" + e.Message);
            }
            finally
            {
                base.ProcessDCCBagInQueue(bag);
            }
        }
    }
}
