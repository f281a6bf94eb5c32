/*
 * Contract for objects that serialize to a byte array and rebuild an object from one.
 */
namespace VelriFen.Globals
{
    public interface ICusSerializable
    { 
       byte[] ToBytes();
       object FromBytes(byte[] bytes);
    }

}
