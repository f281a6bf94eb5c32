/*
 * Workflow contracts. IWorkFlow carries a number, state, type and owning manager; it is started,
 * stopped, suspended and resumed, and offers ExeInstruction and CanAnalyzeInstruction.
 * IWorkFlowManager is itself a workflow that creates, looks up by number or type, removes and
 * lists workflows.
 */
using System;

namespace VelriFen.WorkFlow
{
    public enum EWorkFlowState
    { 
        Running = 0x01,
        Stopped = 0x02,
        Suspend = 0x03,
        WaitForNetServerReturn = 0x04,
        UnStarted = 0x05
    }
    public enum EWorkFlowType
    {
        /// <summary>
        /// None is the only workflow type, so CreateWorkFlow and type lookups can only be given
        /// None.
        /// </summary>
        None = 0x00
    }
    /// <summary>
    /// 流工作流
    /// </summary>
  public  interface IWorkFlow : IDisposable
  {
      #region 成员
      ushort WorkFlowNo { get; set; }
      EWorkFlowState WorkFlowState { get; set; }
      EWorkFlowType WorkFlowType { get; set; }
      IWorkFlowManager WFManager { get; set; }
      #endregion

      #region 私有成员，当作调用监控
      void Start();
      void Stop();
      void Suspend();
      void Resume();
      void ExeInstruction(IMsg instruciton);
      bool CanAnalyzeInstruction(IMsg instruction);
      void ClearRestInstruction();
      #endregion
  }
    /// <summary>
    /// 流工作流管理
    /// </summary>
  public interface IWorkFlowManager : IWorkFlow, IDisposable
  {
      #region 工作流管理
      IWorkFlow CreateWorkFlow(EWorkFlowType workFlowType);

      bool ExistWorkFlow(ushort workFlowNo);
      IWorkFlow GetWorkFlow(ushort workFlowNo);
      IWorkFlow GetWorkFlow(EWorkFlowType workFlowType);
      void RemoveWorkFlow(ushort workFlowNo);
      IWorkFlow[] GetAllWorkFlow();
      #endregion
  }
}
