/*
 * Contract for converting protocol bytes into a packet object and back.
 */
using System.IO.Ports;

namespace VelriFen.Communication
{
  public  interface IProtocalBag22BARR
    {
        object Bytes2Bag(byte[] protocalBytes);
        byte[] Bag2Bytes();
    }
}
