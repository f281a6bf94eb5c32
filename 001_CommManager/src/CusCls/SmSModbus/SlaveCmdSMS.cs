/*
 * Parses and builds SMS Modbus reply bodies. Codes in byteFormatFucCode (set to only 70 here) are
 * kept as raw bytes, and code 70 is also decoded into a word list. Other codes carry a one-byte or
 * two-byte length followed by 16-bit words. ParseBsArr and FillCntOtherThanHeadAndCRC share
 * wordCount, addrCnt and byteCnt. Length fields are reversed to high byte first, while data words
 * are read and written with BitConverter unreversed, so the two methods mirror each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelriFen.ModbusBase;

namespace CommManager.CusCls.SmSModbus
{
    public class SlaveCmdSMS : ModbusSlaveCmd
    {
        public SlaveCmdSMS()
        {
            this.byteFormatFucCode = new List<byte>() { (byte)70 };
        }
        /// <summary>
        /// iCount points just past the address and function code on entry and is advanced past
        /// everything consumed.
        /// </summary>
        protected override void ParseBsArr(ref byte[] frameCnt, ref int iCount)
        {
            // Byte-format codes read no length field here; every byte before the CRC is taken
            // further down.
            if (byteFormatFucCode.Contains(fucCode))//只以字节取得返回值
            {//不处理
            }
            else
            {
                //对于回读集合时为int_size
                //写操作时也返回2Byte 
                if (byteLenOfTwoByte.Contains(fucCode))
                {//字长为2个byte
                    //在这里我们需要取得两个Byte的数据报 返回值保存在wordCount
                    Array.Reverse(frameCnt, iCount, 2);
                    //这样相当于取得一个 UInt16数据
                    //实即是取得字数
                    wordCount = BitConverter.ToUInt16(frameCnt, iCount);

                    //将字数由byte数过度成 字数
                    wordCount /= 2;
                    //实际上是一个U32数只返回两个字节的数据量

                    iCount += 2;
                }
                else
                {//通常一个字长为`个byte
                    //而这个byte正是 取得的 字数
                    wordCount = frameCnt[iCount];


                    //将字数由byte数过度成 字数
                    wordCount /= 2;

                    // The length counts bytes, so for example 6 becomes wordCount 3 and the loop
                    // below reads 6 bytes.
                    iCount += 1;
                }
            }// else对于其相反的情况
            //只返回Byte而不是返回字的读取情况下


            if (byteFormatFucCode.Contains(fucCode))
            {
                // This is the remaining bytes minus the 2 CRC bytes. When j is 0 or negative,
                // byteCnt keeps its previous value.
                int j = frameCnt.Length - 2 - iCount; //- 2是减去两个byte校验接收到的数据包包括的 字节数

                //下列情况j为 0
                //1只接收到本站操作码06的情况  
                //2或其他情况
                if (j > 0)
                {
                    //要求字典型返回结果1结尾的
                    //然后格式化是要按字典型返回而已 
                    //真实取得的回复报文则是如此
                    byteCnt = new byte[j];
                    Array.Copy(frameCnt, iCount, byteCnt, 0, j);

                    iCount += j;
                    if (fucCode == 70 && byteCnt.Length >= 4)//当前为事件读取
                    {
                        // The reversal works on the byteCnt copy, not the frame; the first two
                        // bytes become a big-endian byte length.
                        Array.Reverse(byteCnt, 0, 2);
                        wordCount = BitConverter.ToUInt16(byteCnt, 0);
                        // For example, a length of 8 gives 8/2-1 = 3 words; a length of 0 or 1
                        // wraps the ushort to 65535, and the clamp below then limits it.
                        wordCount = (ushort)(wordCount / 2 - 1);//终止操作码是1没有返回值

                        // These are the whole words that byteCnt actually holds after its 4-byte
                        // header; for example, 10 bytes allow 3.
                        int availableWords = (byteCnt.Length - 4) / 2;
                        if (wordCount > availableWords)
                            wordCount = (ushort)availableWords;

                        // Bytes 2-3 go into iPara without reversal, and the words follow from
                        // offset 4.
                        iPara = BitConverter.ToUInt16(byteCnt, 2);
                        addrCnt = new ushort[wordCount];
                        for (int i = 0; i < wordCount; i++)
                        {
                            //以UInt16形式返回
                            addrCnt[i] = BitConverter.ToUInt16(byteCnt, 4 + i * 2);
                        }

                    }


                }
            }
            else
            {
                // Words are read straight from the frame with BitConverter, unlike the reversed
                // length fields above.
                addrCnt = new ushort[wordCount];
                for (int i = 0; i < wordCount; i++)
                {
                    //以UInt16形式返回
                    addrCnt[i] = BitConverter.ToUInt16(frameCnt, iCount + (i * 2));
                }

                //最终类变量的iCount您的工作量是：

                //1+wordCount+wordCount*2 为所有包内容长度
                //-2 为CRC两个Byte的长度 
                // -1 功能码Byte的长度
                // -1 地址码Byte的长度 
                //=== =======-==(这里应当理解为除去长度的字节外的字节数)===========
                //=============** -1（见下字长注释）  字长Byte的长度    ********
                //合计可写为
                //1+wordCount+wordCount*2-2-1-1-1-wordCount*2+1
                //=wordCount
                //等于说 取得回读字节数等于 包内容字节数(记为总字节数)
                //-总字节数下减去上列几项字节数-1改数据为CRC的前一个字节
                //所以减去****部分的*-1*(提到前面以免有误)



                //这里计算应该注意可能两个字节装载字数

                //下面要式changeTrans生效，应确保 
                iCount += (wordCount * 2);
            }
        }

        /// <summary>
        /// 组合除了头部两个Byte（地址码和功能码）和CRC的报文内容
        /// </summary>
        /// <param name="cnt"></param>
        /// <param name="iCount">填充的起始</param>
        protected override void FillCntOtherThanHeadAndCRC(ref byte[] cnt, ref int iCount)
        {
            // Byte-format codes write no length field.
            if (byteFormatFucCode.Contains(fucCode))
            {//不写任何东西到包内含物中
                //进入下一步处理换算字节写内容命令
            }
            else
            {
                //这步填充的是数组的大小有时为字节数有时为字数
                if (byteLenOfTwoByte.Contains(fucCode) == false)
                {//操作码10H时 此处数据为Byte的数量（不包含自己 CRC 地址 功能码的内容）
                    //所以下面只根据被写内容的数量量 来取得字节数量
                    //这个情况下得到的值是
                    //1+addrCnt.Length*2 为总字节数
                    //-1为功能码Byte长度
                    //-1地址码Byte的长度 
                    //-2（见下字长）
                    //-2 CRC
                    if (addrCnt != null)
                    {
                        // One length byte holds twice the word count, so 3 words give 6 and a null
                        // addrCnt gives 0. Only the first byte of the GetBytes result is kept.
                        cnt[iCount] = BitConverter.GetBytes(
                                (int)(addrCnt.Length * 2))[0];
                        iCount += 1;
                    }
                    else
                    {
                        cnt[iCount] = BitConverter.GetBytes(
                                (int)0)[0];
                        iCount += 1;
                    }
                }
                else//此处数值为字数（两个Byte包括的）
                {
                    //此处我们要注意大小端问题需要传输反置的数据
                    //小端模式则需要反置
                    //同时小端模式带过去需要变为uint16类型
                    //这个情况下得到的值是
                    //1+addrCnt.Length 为总字节数
                    //-1为功能码Byte长度
                    //-1地址码Byte的长度 
                    //-1-2（见下字长）
                    //-2 CRC

                    if (addrCnt != null)
                    {

                        // Two-byte-length codes write the byte count high byte first by reversing
                        // it.
                        byte[] _bytes = BitConverter.GetBytes(
                              (ushort)(addrCnt.Length * 2));
                        Array.Reverse(_bytes);
                        Array.Copy(_bytes, 0, cnt, iCount, 2);

                        iCount += 2;

                    }
                    else
                    {
                        byte[] _bytes = BitConverter.GetBytes(
                              (ushort)0);
                        Array.Reverse(_bytes);
                        Array.Copy(_bytes, 0, cnt, iCount, 2);

                        iCount += 2;
                    }
                }
            }
            // Byte-format codes copy byteCnt as it is; the other codes write each word unreversed.
            // cnt must be large enough for either.
            if (byteFormatFucCode.Contains(fucCode))
            {
                //包括的内容

                if (byteCnt != null && byteCnt.Length != 0)
                {
                    Array.Copy(byteCnt, 0, cnt, iCount, byteCnt.Length);

                    iCount += byteCnt.Length;
                }
            }
            else
            {
                //包括的内容
                //1+size为包括独立一个CRC校验而且没有按字长显示的所有数据长度
                //这里不能够把字长单独写出来
                if (addrCnt != null && addrCnt.Length != 0)
                {
                    for (int i = 0; i < addrCnt.Length; i++)
                    {
                        byte[] _bytes = BitConverter.GetBytes(addrCnt[i]);

                        Array.Copy(_bytes, 0, cnt, iCount + (i * 2), 2);
                    }
                    iCount += (addrCnt.Length * 2);
                }
            }
        }

    }


}
