/*
 * Keeps an ordered chain of ControllerBase objects and passes each broadcast CMsg down that chain
 * until a controller marks it handled. Controllers added through AddHead or AddTail get this
 * manager as their MsgToOtherController, so they can broadcast back into the same chain. A list
 * assigned through Controllers needs Initial to make that link. When MsgControl is set and its
 * window handle exists, routing is posted to that control's UI thread; otherwise it runs on the
 * caller's thread. Lookups by ID scan the list and take the first match.
 */
#region using
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VelriFen.WorkFlow;
#endregion
namespace VelriFen.ControllerFrame
{
    public class ControllersManager : IMsgBroadCastor
    {
        protected List<ControllerBase> lsControllers = new List<ControllerBase>();
        /// <summary>
        /// Kept and exposed separately; the routing in this class reads only lsControllers.
        /// </summary>
        protected List<ControllerBase> defaultControllers = new List<ControllerBase>();
        public Control msgControl = null;
        private delegate void delBroadCastMsg(CMsg msg);
        public ControllersManager()
        {
        }
        /// <summary>
        /// Hands the element to every controller in the chain, whether or not that controller holds
        /// it.
        /// </summary>
        public void RemoveUIEleFromAllControllers(object ele)
        {
            foreach (ControllerBase ctrl in lsControllers)
            {
                ctrl.RemoveUIEle(ele);
            }
        }
        /// <summary>
        /// Points each controller's MsgToOtherController at this manager, for lists filled through
        /// the Controllers setter rather than AddHead or AddTail. A null or empty list does
        /// nothing.
        /// </summary>
        public void Initial()
        {
            if (lsControllers != null && lsControllers.Count > 0)
            {
                foreach (ControllerBase ctrl in lsControllers)
                {
                    if (!object.ReferenceEquals(ctrl.MsgToOtherController, this))
                        ctrl.MsgToOtherController = this;
                }
            }
        }
        public List<ControllerBase> Controllers
        {
            get { return lsControllers; }
            set { lsControllers = value; }
        }
        public List<ControllerBase> DefaultControllers
        {
            get { return defaultControllers; }
            set { defaultControllers = value; }
        }
        public Control MsgControl
        {
            set { msgControl = value; }
        }
        public virtual void BroadcastMsg(CMsg msg)
        {
            // BeginInvoke needs a created handle; it queues the call and returns at once, so the
            // broadcast completes after this method returns. Without a handle the route runs
            // synchronously here.
            if (msgControl != null && msgControl.IsHandleCreated)
            {
                delBroadCastMsg del = new delBroadCastMsg(BroadcastMsgRoute);
                msgControl.BeginInvoke(del, new object[] { msg });
            }
            else
            {
                BroadcastMsgRoute(msg);
            }
        }
        /// <summary>
        /// Order decides priority: index 0 sees the message first, and once any controller sets
        /// Handled the remaining ones are skipped. An exception from one controller is swallowed so
        /// the next still receives the message.
        /// </summary>
        protected virtual void BroadcastMsgRoute(CMsg msg)
        {
            try
            {
                for (int i = 0; i < lsControllers.Count; i++)
                {
                    try
                    {
                        if (msg.Handled)
                            break;
                        lsControllers[i].MsgHandlerBody(msg);
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception) { }
        }
        public void AddHead(ControllerBase c)
        {
            c.MsgToOtherController = this;
            // Inserting at index 0 gives this controller first chance at every later message.
            lsControllers.Insert(0, c);
        }
        public void AddTail(ControllerBase c)
        {
            c.MsgToOtherController = this;
            lsControllers.Add(c);
        }
        public ControllerBase RemovHead()
        {
            if (lsControllers.Count < 1)
                return null;
            ControllerBase ctrl = lsControllers[0];
            lsControllers.Remove(ctrl);
            ctrl.MsgToOtherController = null;
            return ctrl;
        }
        public ControllerBase RemoveTail()
        {
            if (lsControllers.Count < 1)
                return null;
            ControllerBase ctrl = lsControllers[lsControllers.Count - 1];
            lsControllers.Remove(ctrl);
            ctrl.MsgToOtherController = null;
            return ctrl;
        }
        /// <summary>
        /// Takes out the first controller whose non-null ID equals id. Returning right after Remove
        /// keeps the foreach from continuing over the changed list. A null id matches nothing.
        /// </summary>
        public ControllerBase Remove(string id)
        {
            foreach (ControllerBase ctrl in lsControllers)
            {
                if (ctrl.ID != null && ctrl.ID == id)
                {
                    lsControllers.Remove(ctrl);
                    return ctrl;
                }
            }
            return null;
        }
        public bool Contains(string id)
        {
            foreach (ControllerBase ctrl in lsControllers)
            {
                if (ctrl.ID != null && ctrl.ID == id)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the first controller with a matching non-null ID, or null when none matches.
        /// </summary>
        public ControllerBase this[string id]
        {
            get
            {
                foreach (ControllerBase ctrl in lsControllers)
                {
                    if (ctrl.ID != null && ctrl.ID == id)
                        return ctrl;
                }
                return null;
            }
        }
    }
}
