/*
 * Contract for simulating a click from code through MimikClick.
 */
namespace VelriFen.UCs.Inteface
{
   public interface IMimicClick
    {
        void MimikClick();
    }
}
