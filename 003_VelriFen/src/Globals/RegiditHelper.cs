/*
 * Opens keys under HKEY_LOCAL_MACHINE for writing and creates them first when they are missing.
 */
using Microsoft.Win32;

namespace VelriFen.Globals
{
    public class RegiditHelper
    {
        protected static object objLock = new object();

        public static bool ContainsMachineKey(string strSearch)
        {
            // Opened read-only only to test whether the key exists, then closed at once.
            RegistryKey Rgy = Registry.LocalMachine.OpenSubKey(strSearch, false);
            if (Rgy == null)
                return false;

            Rgy.Close();
            return true;
        }
        public static bool CreateMachineKey(string strSearch)
        {
            // CreateSubKey also opens a key that already exists, and throws when the process lacks
            // the rights to create it.
            RegistryKey Rgy = Registry.LocalMachine.CreateSubKey(strSearch);
            if (Rgy == null)
                return false;
            Rgy.Close();
            return true;
        }
        public static RegistryKey OpenMachineKey(string strSearch)
        {
            // The lock covers the check, the create and the open, so threads in this process do
            // not interleave them. The caller owns the returned key and must close it.
            lock (objLock)
            {
                if (!ContainsMachineKey(strSearch))
                {
                    CreateMachineKey(strSearch);
                }
                return Registry.LocalMachine.OpenSubKey(strSearch, true);
            }
        }
    }
}
