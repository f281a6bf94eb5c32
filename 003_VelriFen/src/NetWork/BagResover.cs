/*
 * Splits a receive buffer into framed packets. Each frame is a four-byte header marker, then a
 * four-byte length, then that many payload bytes. resolve scans with a small state machine: it
 * finds the header, reads the length, then waits for the whole frame. For each complete frame it
 * clones the bagObj template and lets the clone parse the raw bytes. Consumed bytes are cut from
 * the front of the shared buffer, while an incomplete trailing frame stays in place for the next
 * call.
 */
using System;
using System.Collections.Generic;
namespace VelriFen.NetWork
{
    public class BagResover:datagramresolver
    {

        public AppCommonClassLibrary.AppCommonClass.CLogFileAutoPaging log = new AppCommonClassLibrary.AppCommonClass.CLogFileAutoPaging();
        /// <summary>
        /// 复制使用的context工厂
        /// </summary>
        protected ProtocalBag _bagObj = new ProtocalBag();
        /// <summary>
        /// 复制使用的context工厂
        /// </summary>
        public ProtocalBag bagObj
        {
            get { return _bagObj; }
            set { _bagObj = value; }
        }
        /// <summary>
        /// Returns the packets found in this call, possibly none, and changes recvList in place.
        /// Example: a header at 0 with length 5 gives endPos 4+4+5=13, so bytes 0 to 12 become one
        /// packet and the buffer is cut by 13.
        /// </summary>
        public override List<Object> resolve(CusByteArray recvList)
        {
            List<Object> ret = new List<Object>();
            int basAddr = -1;
            try
            {
                
                // Nine bytes is the header plus the length plus at least one payload byte, so a
                // shorter buffer is left untouched.
                if (recvList.Length < 9)//最小长度为9
                    return ret;
                int dataLen=0;
                byte[] fourByte=new byte[]{90,95,93,92};
                int step = 1;
                for (int i = 0; i < recvList.Length; )
                {
                    if (step == 1)//搜索头标签成功
                    {
                        // Bytes before a found header stay in the buffer until a later frame
                        // completes, when CutFront(endPos) removes them as well.
                        basAddr = recvList.IndexOf(fourByte, i);
                        if(basAddr<0)
                        break;
                        step = 2;
                        i = basAddr + fourByte.Length;
                        
                    }
                    if (step == 2)//包含四位长度是成功的
                    {
                        if (!(i + 4 > recvList.Length))
                        {
                            byte[] retByte = new byte[4];
                            retByte[0] = recvList[i];
                            retByte[1] = recvList[i + 1];
                            retByte[2] = recvList[i + 2];
                            retByte[3] = recvList[i+3];
                            // The length is read in the byte order BitConverter uses on the
                            // running platform.
                            dataLen = BitConverter.ToInt32(retByte, 0);
                            if (dataLen <= 0)//粘包了
                            {
                                // Dropping one front byte and searching again repeats until the
                                // header itself has been removed, so a frame with a non-positive
                                // length is skipped.
                                recvList.CutFront(1);
                                i = 0;
                                step = 1;
                                continue;
                            }
                            else
                                step = 3;
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (step == 3)
                    {
                        // endPos counts from the start of the length field, so the packet spans
                        // from basAddr through the last payload byte.
                        int endPos = i + 4 + dataLen;
                        if (endPos <= recvList.Length)
                        {
                            

                            ProtocalBag newBag = this.bagObj.MakeACopy();
                            newBag.ParseProtocalBagFromBytes(recvList.ToBytes(basAddr, endPos-basAddr));
                            ret.Add(newBag);
                            recvList.CutFront(endPos);
                            i = 0;
                            step = 1;
                        }
                        else
                        {
                            // The frame is not complete yet, so its bytes are kept for a later
                            // call to finish.
                            break;
                            
                        }
                    }

                    
                }

            }
            catch (Exception ex)
            { 
                log.WriteLogWithCurTime("BagResover:" + ex.Message);
                // Cutting just past the header where parsing failed lets the next call search
                // beyond it instead of failing on the same frame again.
                if (basAddr >= 0 && basAddr < recvList.Length)
                    recvList.CutFront(basAddr + 1);
            }
            return ret;
        }

        
    }
}
