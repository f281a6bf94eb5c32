/*
 * Keeps a registry record of USB devices under HKLM SOFTWARE\SelleLin\USBDevice, mapping each
 * device id string to a small ordinal. Each vendor and product id pair has its own subkey, whose
 * child keys each hold an ordinal and an idString value. GetUSBDevices reads these children into a
 * dictionary, and the lookups go through it. A DWORD value per pair in the parent key counts
 * users, and DecrementUSBDeviceDirUsing deletes the pair's subkey tree when that count reaches
 * zero.
 */
using System;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Linq;
using VelriFen.ControllerFrame;
using VelriFen.Globals;

namespace VelriFen.Globals
{
    public class FRUSBDeviceManager
    {
        /// <summary>
        /// Lock scoped to the instance, so it orders only calls on the same manager. Monitor locks
        /// are re-entrant, so methods holding it can still call OpenUSBDeviceDir, which locks
        /// again.
        /// </summary>
        protected object objLock = new object();

        public bool ContainsUSBDeviceDir(int nVid, int nPid)
        {
            // x4 gives at least four lowercase hex digits; e.g. nVid 0x483 and nPid 0x5750 give
            // vid_0483&pid_5750.
            string usbDirKey = String.Format("vid_{0:x4}&pid_{1:x4}", nVid, nPid);
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\SelleLin\USBDevice\" + usbDirKey, false);
            if (key == null)
                return false;
            {
                key.Close();
                return true;
            }
        }

        /// <summary>
        /// CreateSubKey also opens an existing key, so this returns true for an existing directory
        /// as well.
        /// </summary>
        public bool CreateUSBDeviceDir(int nVid, int nPid)
        {
            string usbDirKey = String.Format("vid_{0:x4}&pid_{1:x4}", nVid, nPid);
            RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\SelleLin\USBDevice\" + usbDirKey);
            if (key == null)
                return false;
            {
                key.Close();
                return true;
            }
        }

        /// <summary>
        /// Creates the directory if needed and returns it open for writing; the caller must close
        /// it.
        /// </summary>
        public RegistryKey OpenUSBDeviceDir(int nVid, int nPid)
        {
            lock (objLock)
            {
                if (!ContainsUSBDeviceDir(nVid, nPid))
                {
                    CreateUSBDeviceDir(nVid, nPid);
                }
                String usbDirKey = String.Format("vid_{0:x4}&pid_{1:x4}", nVid, nPid);
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\SelleLin\USBDevice\" + usbDirKey, true);
                return key;
            }
        }

        /// <summary>
        /// Goes through GetUSBDevices, which opens the directory via OpenUSBDeviceDir and so
        /// creates it if absent.
        /// </summary>
        public bool ContainsUSBDevice(int nVid, int nPid, string idString)
        {
            Dictionary<string, uint> usbDevices = GetUSBDevices(nVid, nPid);
            return usbDevices.ContainsKey(idString);
        }

        /// <summary>
        /// Returns early when idString is already recorded; ordinal is written as given and never
        /// changed, despite ref.
        /// </summary>
        public void AddUSBDevice(int nVid, int nPid, string idString, ref uint ordinal)
        {
            lock (objLock)
            {
                if (ContainsUSBDevice(nVid, nPid, idString))
                    return;

                RegistryKey usbDirKey = OpenUSBDeviceDir(nVid, nPid);
                if (usbDirKey != null)
                {
                    // The subkey here is named after idString and holds both the ordinal and
                    // idString, so GetUSBDevices lists it.
                    RegistryKey key = usbDirKey.CreateSubKey(idString);
                    if (key != null)
                    {
                        key.SetValue("ordinal", ordinal, RegistryValueKind.DWord);
                        key.SetValue("idString", idString, RegistryValueKind.String);
                        key.Close();
                    }
                    usbDirKey.Close();
                }
            }
        }

        public void DeleteUSBDeviceDir(int nVid, int nPid)
        {
            lock (objLock)
            {
                if (ContainsUSBDeviceDir(nVid, nPid))
                {
                    String usbDirKey = String.Format("vid_{0:x4}&pid_{1:x4}", nVid, nPid);
                    Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\SelleLin\USBDevice\" + usbDirKey);
                }
            }
        }

        /// <summary>
        /// Starts the counter at 1 when the value is missing, otherwise adds one; e.g. 2 becomes 3.
        /// </summary>
        public void IncrementUSBDeviceDirUsing(int nVid, int nPid)
        {
            lock (objLock)
            {
                String dkey = @"SOFTWARE\SelleLin\USBDevice";
                RegistryKey devicesKey = RegiditHelper.OpenMachineKey(dkey);

                dkey = String.Format(@"vid_{0:x4}&pid_{1:x4}", nVid, nPid);
                if (!devicesKey.GetValueNames().Contains(dkey))
                    devicesKey.SetValue(dkey, 1, RegistryValueKind.DWord);
                else
                {
                    int value = (int)devicesKey.GetValue(dkey);
                    value++;
                    devicesKey.SetValue(dkey, value, RegistryValueKind.DWord);
                }
            }
        }

        /// <summary>
        /// Deletes the pair's directory when the count drops to 0 or no counter exists. Example: 1
        /// becomes 0 and the directory goes, but the 0 value stays in the parent key, so a later
        /// increment gives 1.
        /// </summary>
        public void DecrementUSBDeviceDirUsing(int nVid, int nPid)
        {
            lock (objLock)
            {
                String dkey = @"SOFTWARE\SelleLin\USBDevice";
                RegistryKey devicesKey = RegiditHelper.OpenMachineKey(dkey);

                dkey = String.Format(@"vid_{0:x4}&pid_{1:x4}", nVid, nPid);
                bool bDel = false;
                if (devicesKey.GetValueNames().Contains(dkey))
                {
                    int value = (int)devicesKey.GetValue(dkey);
                    value--;
                    if (value == 0)
                        bDel = true;
                    devicesKey.SetValue(dkey, value, RegistryValueKind.DWord);
                }
                else
                    bDel = true;

                if (bDel)
                    DeleteUSBDeviceDir(nVid, nPid);
            }
        }
        /// <summary>
        /// Returns the stored ordinal for idString, or else the smallest free one from 1 to 65535,
        /// written to a child key named after that number. Example: with 1, 2 and 4 taken, a new id
        /// gets 3. If all are taken, ordinal stays 0 and a child named 0 is written.
        /// </summary>
        public uint GetUSBDeviceOrdinal(int nVid, int nPid, string idString)
        {
            uint ordinal = 0;
            Dictionary<string, uint> usbDevices = GetUSBDevices(nVid, nPid);
            {
                if (usbDevices.ContainsKey(idString))
                {
                    ordinal = usbDevices[idString];
                }
                else
                {
                    lock (objLock)
                    {
                        for (uint i = 1; i <= 65535; i++)
                        {
                            if (!usbDevices.ContainsValue(i))
                            {
                                ordinal = i;
                                break;
                            }
                        }

                        RegistryKey usbDirKey = OpenUSBDeviceDir(nVid, nPid);
                        if (usbDirKey != null)
                        {
                            RegistryKey key = usbDirKey.CreateSubKey(ordinal.ToString());
                            if (key != null)
                            {
                                key.SetValue("ordinal", ordinal, RegistryValueKind.DWord);
                                key.SetValue("idString", idString, RegistryValueKind.String);
                                key.Close();
                            }
                            usbDirKey.Close();
                        }
                    }
                }
            }
            return ordinal;
        }

        /// <summary>
        /// Children missing either value are skipped; two children with the same idString make
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        public Dictionary<string, uint> GetUSBDevices(int nVid, int nPid)
        {
            Dictionary<string, uint> usbDevices = new Dictionary<string, uint>();

            RegistryKey usbDir = OpenUSBDeviceDir(nVid, nPid);
            if (usbDir != null)
            {
                string[] subkeys = usbDir.GetSubKeyNames();

                foreach (string subkey in subkeys)
                {
                    RegistryKey key = usbDir.OpenSubKey(subkey);
                    if (key == null)
                    {
                        continue;
                    }
                    object keyValue = key.GetValue(@"ordinal");
                    object keyValue1 = key.GetValue(@"idString");
                    key.Close();
                    if (keyValue != null && keyValue1 != null)
                    {
                        usbDevices.Add(keyValue1.ToString(), uint.Parse(keyValue.ToString()));
                    }
                }
                usbDir.Close();
            }
            return usbDevices;
        }

    }
}
