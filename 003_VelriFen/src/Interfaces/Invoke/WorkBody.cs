/*
 * Delegate and interface shapes for units of work; VelriFen.WorkFlow declares the same names, so
 * code importing both namespaces must qualify them.
 */
namespace VelriFen.Interfaces.Invoke
{
    public delegate void WorkBody(object para);

    public interface IWork
    {
        void Work(params object[] paras);

    }
    public interface IWork1Para
    {
        void Work(object para);
    }
    public interface IWork2Para
    {
        void Work(object para1, object para2);
    }
    public interface IWorkAndRet
    {
        object Work(params object[] paras);
    }
    public delegate void afterProcess(object para,object retPara);
}
