/*
 * Forwards user data from a DCC client to the addressed DTU and reports the outcome back with
 * message type 0x14 and a one-byte status. The status is 1 if the DTU is unknown and 2 if it is
 * offline. Once the send to the DTU completes, it is 0 on success or 3 on failure. The reply bag
 * is built up front and handed to the post-send callback, so for an online DTU the reply goes out
 * only after the DTU send finishes.
 */
using System;

using PeldeZa.CusClass.TransManager.DataStruct;

namespace PeldeZa.CusClass.TransManager.DCCTrans
{
    public class DCCUserDataTrans : DCCBagTrans
    {
        protected override void ProcessDCCBagInQueue(DCCProtocalBag bag)
        {
            try
            {
                DCCProtocalBag retBag = new DCCProtocalBag();
                retBag.SendTo = bag.FromWhere;
                retBag.DTUID = bag.DTUID;
                retBag.MsgType = 0x14;
                retBag.CntLen = 1;
                retBag.Cnt = new byte[1];

                string dtuid = bag.DTUID;

                DTUInfoForDC dtu = env.trans.GetDTUInfo(dtuid);
                if (dtu != null && dtu.BIsOnline)
                {
                    DTUProtocalBag dtuBag = new DTUProtocalBag();
                    dtuBag.SendTo = dtu.relateDTUSession;
                    dtuBag.MsgType = 0x17;
                    dtuBag.CntLen = (ushort)bag.CntLen;
                    dtuBag.Cnt = bag.Cnt;
                    // The lambda captures retBag, so afterSendToDTU receives that same reply
                    // object together with the send result.
                    dtuBag.postSent = new VelriFen.WorkFlow.afterProcess((para, retPara) => afterSendToDTU(retBag, retPara));
                    env.trans.dtuServices.dtuAnalyser.SendToDTU(dtuBag);     
                }
                else if (dtu == null)//请求的DTU不存在标志
                {
                    retBag.Cnt[0] = 0x1;
                    env.trans.dccServices.dccAnalyser.SendToDCC(retBag);
                }
                else//DTU不在线标志
                {
                    retBag.Cnt[0] = 0x2;
                    env.trans.dccServices.dccAnalyser.SendToDCC(retBag);   
                }
            }
            catch (Exception e)
            {
                env.WriteLogWithTime("DCCUserDataTrans:" + e.Message);
            }
            finally
            {
                base.ProcessDCCBagInQueue(bag);
            }
        }
        private void afterSendToDTU(object para, object retPara)
        {
            DCCProtocalBag retBag = (DCCProtocalBag)para;
            // retPara is the count reported by the send; zero or less is treated as failure.
            int count = (int)retPara;
            if (count > 0)//发送成功
            {
                retBag.Cnt[0] = 0x0;
                env.trans.dccServices.dccAnalyser.SendToDCC(retBag);
            }
            else//发送不成功标志
            {
                retBag.Cnt[0] = 0x3;
                env.trans.dccServices.dccAnalyser.SendToDCC(retBag);
            }
        }
    }
}
