/*
 * Static helpers that scan a List<double>, optionally over an inclusive index range, for its
 * minimum, maximum or mean, for the index nearest a value, or for an x value interpolated from
 * paired y and x lists. The range helpers share one guard that returns NaN or -1 for a null or
 * empty list and for some out-of-range bounds, and they read an end index of -1 as the last
 * element. GetLinearXFromY uses GetMin and GetMax to reject y values outside the data before it
 * searches for a bracketing pair.
 */
using System;
using System.Collections.Generic;


namespace VelriFen.Globals
{
    public class DataProcessor
    {
        /// <summary>Calculate min value by given a list</summary>
        /// <remarks>when iStart==0&&iEnd==-1 means to calculate all values in given a list</remarks>
        public static double GetMin(List<double> ls, int iStart = 0, int iEnd = -1)
        {
            if (ls == null || ls.Count == 0 || iStart > ls.Count || iEnd > ls.Count || iStart < 0) return double.NaN;
            if (iEnd == -1) iEnd = ls.Count - 1;

            // iStart and iEnd are both inclusive; the first element in range seeds the running
            // minimum.
            double dleast = ls[iStart];
            for (int i = iStart + 1; i <= iEnd; i++)
            {
                if (dleast > ls[i])
                    dleast = ls[i];
            }
            return dleast;
        }//end func GetMin

        /// <summary>Calculate max value by given a list</summary>
        /// <remarks>when iStart==0&&iEnd==-1 means to calculate all values in given a list</remarks>
        public static double GetMax(List<double> ls, int iStart = 0, int iEnd = -1)
        {
            if (ls == null || ls.Count == 0 || iStart > ls.Count || iEnd > ls.Count || iStart < 0) return double.NaN;
            if (iEnd == -1) iEnd = ls.Count - 1;

            double dlarget = ls[iStart];
            for (int i = iStart + 1; i <= iEnd; i++) if (dlarget < ls[i]) dlarget = ls[i];
            return dlarget;
        }

        public static int GetIdxClosestValue(double value, List<double> ls, int idxStart = 0, int idxEnd = -1)
        {
            if (ls == null || ls.Count == 0 ||idxStart>ls.Count||idxEnd>ls.Count||idxStart<0) return -1;
            if (idxEnd == -1) idxEnd = ls.Count - 1;

            int idx = idxStart;
            // Ties keep the earlier index because only a strictly smaller distance replaces it.
            // For value 5 in [3, 7, 5.5] the distances 2, 2 and 0.5 give index 2; without the last
            // element the result is index 0.
            double diff = Math.Abs(ls[idxStart]- value);
            for (int i = idxStart+1; i <= idxEnd;i++ )
            {
                if (Math.Abs( ls[i] - value) < diff)
                {
                    idx = i;
                    diff = Math.Abs(ls[i] - value);
                }            
            }
            return idx;
        }

        /// <summary>
        /// Assumes the range is sorted in the direction given by bfirstAscending. It stops at the
        /// first element past value, then picks whichever of that element and its predecessor is
        /// closer, the predecessor on a tie. For value 5 in [1, 3, 6, 8] it stops at 6 and returns
        /// 2; for 4.5 the distances tie at 1.5 and it returns 1. If no element passes value the
        /// result is the range end; if the first one does, it is idxStart.
        /// </summary>
        public static int GetIdxFirstClosestValue(double value, List<double> ls, int idxStart = 0, int idxEnd = -1,bool bfirstAscending=true)
        {
            if (ls == null || ls.Count == 0 || idxStart > ls.Count || idxEnd > ls.Count || idxStart < 0) return -1;
            if (idxEnd == -1) idxEnd = ls.Count - 1;

            int idx = idxStart;
            if (bfirstAscending)
            {
                for (int i = idxStart; i <= idxEnd; i++)
                {
                    if (ls[i] > value)
                    {
                        if (i == idxStart) idx = i;
                        else
                        {
                            if (Math.Abs(ls[i] - value) >= Math.Abs(ls[i - 1] - value)) idx = i - 1;
                            else idx = i;
                        }
                        break;
                    }
                    else idx = i;
                }
            }
            else
            {
                for (int i = idxStart; i <= idxEnd; i++)
                {
                    if (ls[i] < value)
                    {
                        if (i == idxStart) idx = i;
                        else
                        {
                            if (Math.Abs(ls[i] - value) >= Math.Abs(ls[i - 1] - value)) idx = i - 1;
                            else idx = i;
                        }
                        break;
                    }
                    else idx = i;
                }
            }



            return idx;
        }

        public static double GetAve(List<double> ls, int iStart=0,int iEnd=-1)
        {
            if (ls == null || ls.Count == 0 || iStart > ls.Count || iEnd > ls.Count || iStart < 0) return double.NaN;
            if (iEnd == -1) iEnd = ls.Count - 1;

            // Sums the inclusive range and divides by its length: [2, 4, 6] gives 12 / 3 = 4.
            double dleast = ls[iStart];
            for (int i = iStart + 1; i <= iEnd; i++)
            {
                dleast+=ls[i];            
            }
            return dleast / (iEnd - iStart + 1);
        }

        /// <summary>
        /// Finds the first adjacent pair of ys that brackets yValue, rising or falling, and
        /// interpolates linearly between the matching xs. ys [0, 10] with xs [100, 200] and yValue
        /// 2.5 gives 2.5 * 100 / 10 + 100 = 125.
        /// </summary>
        public static double GetLinearXFromY(double yValue,List<double> ys,List<double> xs)
        {
            double yMax=GetMax(ys);
            double yMin=GetMin(ys);

            // Values outside the data range give NaN without searching. An empty ys makes both
            // bounds NaN, so both comparisons are false and the loop below runs zero times, and
            // NaN is returned too.
            if (yValue < yMin || yValue > yMax) return double.NaN;
            for (int i = 0; i < ys.Count - 1; i++)
            {
                if (yValue <= ys[i] && yValue >= ys[i + 1] || yValue <= ys[i + 1] && yValue >= ys[i])
                {
                    return (yValue - ys[i]) * (xs[i + 1] - xs[i]) / (ys[i + 1] - ys[i]) + xs[i];
                }
            }
            return double.NaN;

        }
    }
}
