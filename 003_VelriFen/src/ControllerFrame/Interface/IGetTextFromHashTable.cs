/*
 * Contract for producing display text from a control's settings hashtable; LabelViewCon implements
 * it.
 */
using System.Collections;

namespace VelriFen.ControllerFrame.Interface
{
    public interface IGetTextFromHashTable
    {
        string GetTextFromCtrlDic( Hashtable ctrlDic );
    }
}
