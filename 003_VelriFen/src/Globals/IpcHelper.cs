using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;

namespace VelriFen.Globals
{
    public class IpcHelper
    {
        public static void RegisterChannel(string chName)
        {
            BinaryServerFormatterSinkProvider serverProvider =
               new BinaryServerFormatterSinkProvider();

            IDictionary props = new Hashtable();
            props["portName"] = chName; //类似于http协议中的端口号

            // Lets every local account connect to the channel. The false passed to RegisterChannel
            // turns Remoting's channel security off.
            props["authorizedGroup"] = "Everyone";//认证身份  

            IpcServerChannel ipcchannel = new IpcServerChannel(props, serverProvider);
            ChannelServices.RegisterChannel(ipcchannel, false);
        }
        /// <summary>
        /// In the default Singleton mode, one server instance serves every client call.
        /// </summary>
        public static void RegisterObj(Type objType, string objName, WellKnownObjectMode callmode = WellKnownObjectMode.Singleton)
        {
            RemotingConfiguration.RegisterWellKnownServiceType(objType, objName, callmode);
        }

        public static object GetChObj(Type t, string chName, string objName)
        {
            // Activator.GetObject only builds a proxy; the server is not contacted until the first
            // call made through it.
            return Activator.GetObject(t, string.Format("ipc://{0}/{1}", chName, objName));
        }

        public static T GetChObj<T>(string chName, string objName) where T : class
        {
            object obj = Activator.GetObject(typeof(T), string.Format("ipc://{0}/{1}", chName, objName)) as T;

            return obj as T;
        }
    }
}
