/*
 * Pairs a timestamp with an integer count, set through the constructor or the public fields.
 */
using System;

namespace PeldeZa.CusClass.TransManager.DataStruct
{
    public class TimeCountPair
    {
        public DateTime dt;
        public int count;
        public TimeCountPair() { }
        public TimeCountPair(DateTime dt,int count)
        {
            this.dt = dt;
            this.count = count;
        }
    }
}
