using VelriFen.ControllerFrame;
using VelriFen.Timer;
using VelriFen.WorkFlow; 

namespace CommManager.Controllers
{
    /// <summary>
    /// 停止抄表回写
    /// </summary>
    public class WriteDelayer : ControllerBase
    { 
        
        /// <summary>
        /// Called by the framework; no timer is started here, so timerDelayCalib_Tick never fires
        /// from this class.
        /// </summary>
        public override void Initial()
        {           
        }

        /// <summary>
        /// 重新计时
        /// </summary>
        /// <param name="obj"></param>
        public void ResetTimeCount(object obj)
        {           
        }

        /// <summary>
        /// 控制开始还是不开始
        /// </summary>
        /// <param name="sender"></param>
        void timerDelayCalib_Tick(object sender)
        { 
        }
    }
}
