/*
 * Looks up localized strings from a ResourceManager over the entry assembly, using the current
 * thread's culture. SetCurrentCulture must run first; until then GetString returns the id
 * unchanged.
 */
using System;
using System.Threading;
using System.Reflection;
using System.Globalization;
using System.Resources;

namespace VelriFen.Globals
{
    public class ResourceCulture
    {
        private ResourceManager rm = null;
        /// <summary>
        /// 设置语言资源类的语言环境
        /// </summary>
        /// <param name="resPath">入口程序集中资源的根名称</param>
        /// <param name="cultureName">语言环境资源名：zh-CN(默认)，en-US(英文)</param>
        public virtual void SetCurrentCulture(string resPath, string cultureName)
        {
            // Null or empty falls back to "zh-CN". An unknown culture name makes the CultureInfo
            // constructor throw.
            if (string.IsNullOrEmpty(cultureName))
            {
                cultureName = "zh-CN";
            }

            // Only CurrentCulture is set, and only on the calling thread, so GetString on another
            // thread uses that thread's culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(cultureName);
            rm = new ResourceManager(resPath, Assembly.GetEntryAssembly());
        }

        public virtual string GetString(string id)
        {
            string ret = "";
            try
            {
                if (rm != null)
                {
                    CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                    // A missing id gives null here, and the id itself is returned instead.
                    // Exceptions, such as a missing resource set, also yield the id, so callers
                    // always receive some text.
                    object rs = rm.GetObject(id, culture);
                    if (rs != null)
                        return rs.ToString();
                    else
                        return id;
                }
                else
                    return id;
            }
            catch (Exception)
            {
                ret = id;
            }
            return ret;
        }

        public virtual string CurCultureName
        {
            get
            {
                return Thread.CurrentThread.CurrentCulture.Name;
            }
        }
    }
}
