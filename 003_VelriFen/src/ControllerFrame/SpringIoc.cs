/*
 * Holds three Spring.NET application contexts in static slots, each null until a caller assigns it
 * and then shared by every reader in the process.
 */
using Spring.Context;
using Spring.Context.Support;

namespace VelriFen.ControllerFrame
{
    public class SpringIoc
    {
        /// <summary>
        /// Static fields, so all code in the process sees the same three references.
        /// </summary>
        static IApplicationContext cxt = null;
        static IApplicationContext cxt2 = null;
        static IApplicationContext cxt3 = null;

        public static IApplicationContext Cxt
        {
            get { return cxt; }
            set { cxt = value; }
        }

        public static IApplicationContext Cxt2
        {
            get { return cxt2; }
            set { cxt2 = value; }
        }

        public static IApplicationContext Cxt3
        {
            get { return cxt3; }
            set { cxt3 = value; }
        }


    }
}
