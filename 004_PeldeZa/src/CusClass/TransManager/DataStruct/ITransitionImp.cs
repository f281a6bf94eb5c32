using System;

namespace PeldeZa.CusClass.TransManager.DataStruct
{
    /// <summary>
    /// Base of the interfaces here, after 003's ITransitionImp but for this part's ITransition,
    /// whose TransData also gets the interface the data came from. TransData ignores data, Open
    /// returns true, and IsOpened starts as true until a subclass overrides it.
    /// </summary>
    public class ITransitionImp : ITransition
    {
        protected ETransitionInterfaceType iType = ETransitionInterfaceType.None;
        public ETransitionInterfaceType IType
        {
            get
            {
                return iType;
            }
            set
            {
                iType = value;
            }
        }
        protected String iid = "";
        public String IID
        {
            get
            {
                return iid;
            }
            set
            {
                iid = value;
            }
        }
        public virtual void TransData(Byte[] tranData, ITransition i)
        { }
        /// <summary>
        /// The manager subscribes its handler here; a subclass raises this event to pass received
        /// bytes on.
        /// </summary>
        protected dataRcved rcvedEvent;
        public dataRcved RcvedEvent
        {
            get
            {
                return rcvedEvent;
            }
            set
            {
                rcvedEvent = value;
            }
        }
        public virtual Boolean Open()
        {
            return true;
        }
        public virtual void Close()
        { }
        //判断是否打开
        protected Boolean isOpened = true;
        public virtual Boolean IsOpened
        {
            get
            {
                return isOpened;
            }
            set
            {
                isOpened = value;
            }
        }
    }
}
