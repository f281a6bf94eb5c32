/*
 * Base class for controllers that mirror memory into UI elements. MsgHandlerBody finds the
 * registered elements affected by a message and calls the MemChangedControl hook, which subclasses
 * override to update the element. MemChanged updates only elements whose addresses fall in the
 * changed ranges, and it runs under bLoading so subclass change handlers do not write back.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using VelriFen.ControllerFrame.Interface;
using VelriFen.LittleDB.MemDB;
using VelriFen.WorkFlow;
using VelriFen.UCs;
using AppCommonClassLibrary;

namespace VelriFen.ControllerFrame.Controllers
{
    public class MemChangedCon : ControllerBase
    {
        public override void MsgHandlerBody(CMsg msg)
        {
            switch (msg.MsgType)
            {
                case EMsgType.MemChanged:
                    bLoading = true;
                    try
                    {
                        List<MemRange> memRanges = (List<MemRange>)msg.MsgContent;
                        // msg.Para optionally lists elements to skip; when it is null, every
                        // matching element is updated.
                        List<Object> exceptionCtrls = (List<Object>)msg.Para;

                        IEnumerator itor1 = ctrlDics.GetEnumerator();
                        while (itor1.MoveNext())
                        {
                            KeyValuePair<Object, Hashtable> pair = (KeyValuePair<Object, Hashtable>)itor1.Current;
                            if (UIElePsr.addrsInMemRanges(pair.Value, memRanges))
                            {
                                if (exceptionCtrls == null || !exceptionCtrls.Contains(pair.Key))
                                    MemChangedControl(pair.Key, pair.Value);
                            }
                        }
                    }
                    catch (Exception ex) { }
                    // The catch swallows an exception from any element and ends the loop; bLoading
                    // is cleared afterwards either way.
                    bLoading = false;
                    break;
                // Every element is refreshed with no address check, without setting bLoading and
                // without catching exceptions.
                case EMsgType.LanguageChanged:
                    IEnumerator itor2 = ctrlDics.GetEnumerator();
                    while (itor2.MoveNext())
                    {
                        KeyValuePair<Object, Hashtable> pair = (KeyValuePair<Object, Hashtable>)itor2.Current;
                        MemChangedControl(pair.Key, pair.Value);
                    }
                    break;
            }
        }
        /// <summary>
        /// Does nothing by default; subclasses put their element update here.
        /// </summary>
        protected virtual void MemChangedControl(Object ctrl, Hashtable ctrlDic)
        {
        }
    }
}
