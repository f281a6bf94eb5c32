/*
 * Contract for a progress display: Intial sets the total, hint and optional cancel callback; Step
 * advances; hint text and colour can change.
 */
using System.Threading;
using System.Drawing;


namespace VelriFen.Interfaces
{
    public interface IProgressor
    {

        void Intial(double totalEle, string hintTxt = "", WaitCallback cancelBack = null,object para=null);
        void ChangeHintTxt(string txt);
        void ChangeHintTxtColor(Color clr);
        void Close();
        void Dispose();

        void Step(double iCount);

        void ChangeHint(string txt, Color clr);
    }
}
