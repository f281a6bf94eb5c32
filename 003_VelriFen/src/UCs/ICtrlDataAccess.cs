/*
 * Contract for a control that loads from memory with parameter lists and returns its data as
 * UInt64 values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VelriFen.UCs
{
    public interface ICtrlDataAccess
    {
        List<UInt64> GetData();
        void LoadData(Real_Mem_Ctrl.CommonControlMem mems, Real_Mem_Ctrl.CtrlAndMemOp CtrlMemOp, List<List<double>> paraLs);

    }
}
