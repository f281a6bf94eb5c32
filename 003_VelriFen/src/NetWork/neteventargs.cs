using System;

namespace VelriFen.NetWork
{
    /// <summary>
    /// The link an event is about, and for received data the resolved object (or the raw bytes
    /// when no resolver is set).
    /// </summary>
    public class neteventargs : EventArgs
    {
        public neteventargs(session client)
        {
            this.client = client;
        }

        public neteventargs(session client, object eventData)
        {
            this.client = client;
            this.EventData = eventData;
        }

        public session client;

        public object EventData;
    }
}
