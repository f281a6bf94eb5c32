/*
 * Serves upgrade data to DTUs from the .hex file under the upfiles folder whose name has the
 * largest first number. LoadUpgradeFile reads that file into a list of lines, plus an index from
 * each line's four-character frame number to its position. It runs at route start and again
 * whenever the configured number of minutes has passed. When a DTU sends a four-byte frame number,
 * the reply is a 0x1C message with up to 20 lines starting at that frame. Frame numbers that are
 * not in the index get no reply.
 */
using System;
using System.IO;
using System.Collections.Generic;
using VelriFen.Globals;

namespace PeldeZa.CusClass.TransManager.DTUTrans
{
    public class DTUUpgradeTrans : DTUBagTrans
    {
        List<string> ls = new List<string>();
        /// <summary>
        /// The key is characters 3 to 6 of a line. A repeated key makes Dictionary.Add throw, which
        /// stops the load partway through.
        /// </summary>
        Dictionary<string, int> idxdic = new Dictionary<string, int>();
        DateTime dtLastCheckFile = DateTime.Now;
        /// <summary>
        /// The file is reloaded only when the chosen path is different from this one.
        /// </summary>
        string lastFileName = "";

        

        protected override void ProcessDTUBagInQueue(DTUProtocalBag bag)
        {
            try
            {
                DTUInfoForDC dtuinfo = env.trans.GetDTUInfo(bag.FromWhere.AppObj);
                if (dtuinfo == null)
                    return;
                // The payload must be exactly four bytes. As ASCII text these form the frame
                // number, for example "0010", which matches the line whose characters 3 to 6 are
                // "0010".
                if(bag.Cnt.Length != 4)
                    return;
                string frameno = VelriFen.Globals.StrHelper.AscArr2Str(bag.Cnt);
                int idx = idxdic.ContainsKey(frameno) ? idxdic[frameno] : -1;
                if (idx < 0)//说明DTU已经升级成功,或者文件错误
                {
                   return;
                }
                List<string> lReply = new List<string>();
                for (int i = idx; i < idx + 20 && i < ls.Count; i++)
                {
                    lReply.Add(ls[i]);
                }
                if (lReply.Count > 0)
                {
                    // The selected lines are joined into one string and encoded as ASCII bytes for
                    // the payload.
                    byte[] buf = VelriFen.Globals.StrHelper.Str2AscArr(CCommon.StrListToStr(lReply, "", null, false));
                    DTUProtocalBag tranbag = new DTUProtocalBag();
                    tranbag.SendTo = bag.FromWhere;
                    tranbag.MsgType = 0x1C;
                    tranbag.CntLen = (ushort)buf.Length;
                    tranbag.Cnt = buf;
                    env.trans.dtuServices.dtuAnalyser.SendToDTU(tranbag);
                }
            }
            catch (Exception err)
            {
                env.WriteLogWithTime("DTUUpgradeTrans:" + err.Message);
            }
            finally
            {
                base.ProcessDTUBagInQueue(bag);
            }
        }

        protected override void AfterProcessMsgQueue()
        {
            try
            {
                int interval = 1;
                // If the setting is missing or not a number, TryParse sets interval to 0, so the
                // file is checked again on every pass once any time has passed.
                int.TryParse(env.AppCfgFile["UpgradeFileScanInterval"], out interval);
                if ((DateTime.Now - dtLastCheckFile).TotalMinutes > interval)
                {
                    LoadUpgradeFile();
                    dtLastCheckFile = DateTime.Now;
                }
            }
            catch (Exception err)
            {
                env.WriteLogWithTime("DTUUpgradeTrans_AfterProcessMsgQueue:" + err.Message);
            }
        }

        void LoadUpgradeFile()
        {
            string dir = CCommon.GetExeDirPath() + "\\upfiles";
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            string[] files = Directory.GetFiles(dir, "*.hex", System.IO.SearchOption.AllDirectories);//递归查找目录下的所有.hex文件
            if (files == null || files.Length <= 0)
                return;
            int nmax = -1;
            string lastfilename = "";
            //文件名中不应该出现2个数字
            for (int i = 0; i < files.Length; i++)
            {
                int n = 0;
                // Files with no number in their name are skipped. Example: fw3.hex and fw12.hex
                // give fw12.hex. On a tie, the first file found is kept.
                if (CCommon.GetFirstInt(Path.GetFileNameWithoutExtension(files[i]), ref n))
                {
                    if (n > nmax)
                    {
                        nmax = n;
                        lastfilename = files[i];
                    }
                }
            }
            if (lastfilename != "" && lastfilename != lastFileName)
            {
                //重新加载文件
                ls.Clear();
                idxdic.Clear();
                List<string> lall;
                using (StreamReader reader = new StreamReader(lastfilename))
                {
                    lall = CCommon.StrSplitToList(reader.ReadToEnd(), "\r\n", StringSplitOptions.RemoveEmptyEntries);
                }
                if (lall != null && lall.Count > 0)
                {
                    foreach (string s in lall)
                    {
                        // Loading stops at the first line shorter than 7 characters, because the
                        // key needs characters 3 to 6. Every line after it is ignored.
                        if (s == "" || s.Length < 7)
                            break;
                        ls.Add(s);
                        idxdic.Add(s.Substring(3, 4), ls.Count - 1); //4位11-16进制
                    }
                }
                // This is set only after a load that did not throw. If a load throws, the next
                // scan tries the same file again.
                lastFileName = lastfilename;
            }
        }




        /// <summary>
        /// Loading here lets requests be answered before the first scan interval has passed.
        /// </summary>
        protected override void InitialRoute()
        {
            try
            {
                LoadUpgradeFile();
            }
            catch (Exception err)
            {
                env.WriteLogWithTime("DTUUpgradeTrans_InitialRoute:" + err.Message);
            }
        }
    }
}
