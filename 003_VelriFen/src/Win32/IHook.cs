/*
 * Declarations for Windows hooks: HookType values are the Win32 hook identifiers, and
 * HookEventArgs carries no data. IHook starts a hook of a given type on a thread id, stops or
 * resumes it, raises HookInvoked and exposes its HookProc callback.
 */
namespace VelriFen.Win32
{
    /// <summary>
    /// 钩子事件处理
    /// </summary>
    public delegate void HookEventHandler(object sender, HookEventArgs e);

    /// <summary>
    /// 钩子事件参数
    /// </summary>
    public class HookEventArgs : System.EventArgs
    {
    }

    /// <summary>
    /// 钩子类型
    /// </summary>
    public enum HookType
    {
        WH_JOURNALRECORD = 0,
        WH_JOURNALPLAYBACK = 1,
        WH_KEYBOARD = 2,
        WH_GETMESSAGE = 3,
        WH_CALLWNDPROC = 4,
        WH_CBT = 5,
        WH_SYSMSGFILTER = 6,
        WH_MOUSE = 7,
        WH_HARDWARE = 8,
        WH_DEBUG = 9,
        WH_SHELL = 10,
        WH_FOREGROUNDIDLE = 11,
        WH_CALLWNDPROCRET = 12,
        WH_KEYBOARD_LL = 13,
        WH_MOUSE_LL = 14
    }

    /// <summary>
    /// 钩子接口
    /// </summary>
    public interface IHook
    {
        event HookEventHandler HookInvoked;
        void ResumeHook();
        bool StartHook(HookType type, long dwThreadId);
        bool StopHook();
        HookProc HookProc { get; }
    }
}
