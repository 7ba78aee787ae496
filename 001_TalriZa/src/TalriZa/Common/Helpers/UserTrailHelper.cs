/*
 * Stores and reads a yes/no user trail flag as the DWORD value UserTrailReport under a product key
 * in the registry. SetIsUserTrail writes 1 or 0 to the current user hive and creates the key if it
 * is missing. GetIsUserTrail reads the current user hive first, then the local machine hive, and
 * treats anything but 1 as false. Registry errors go to Trace and are never thrown. A single
 * shared instance is exposed through Instance and is built by the nested class on first use.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace TalriZa.Common.Helpers
{
    /// <summary>
    /// reference from CloudAccess
    /// </summary>
    public class UserTrailHelper
    {
        private const string REGISTRY_ELLEMEX_TALRIZA = @"SOFTWARE\Ellemex\Ellemex TalriZa";
        private const string REGISTRY_VALUE_NAME = "UserTrailReport";

        private UserTrailHelper() { }
        public static UserTrailHelper Instance { get { return Nested.instance; } }
        class Nested
        {
            internal static readonly UserTrailHelper instance = new UserTrailHelper();
        }

        public void SetIsUserTrail(bool isUserTrail)
        {
            int flag = isUserTrail ? (int) 1 : (int) 0;

            SetUserTrailCodeToReg(flag);
        }

        private void SetUserTrailCodeToReg(int code)
        {

            RegistryKey key = Registry.CurrentUser;
            try
            {
                RegistryKey subKey = key.CreateSubKey(REGISTRY_ELLEMEX_TALRIZA);
                if (subKey != null)
                {
                    // The value is stored as a DWORD so that the int cast in
                    // GetUserTrailCodeFromReg can read it back.
                    subKey.SetValue(REGISTRY_VALUE_NAME, code, RegistryValueKind.DWord);
                    subKey.Close();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }
        }

        public bool GetIsUserTrail()
        {
            int code = GetUserTrailCodeFromReg();

            // 0 : default to not tracker
            // 1 : allow tracker
            if (1 != code)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// code reference from CloudAccess Trace.cs
        /// </summary>
        /// <returns></returns>
        private int GetUserTrailCodeFromReg()
        {
            int code = -1;

            RegistryKey key = Registry.CurrentUser;
            try
            {
                RegistryKey subKey = key.OpenSubKey(REGISTRY_ELLEMEX_TALRIZA);
                if (subKey != null)
                {
                    // A missing value yields -1. A value of another registry type makes the int
                    // cast throw, which is caught and also leaves code at -1.
                    code = (int)subKey.GetValue(REGISTRY_VALUE_NAME, -1);
                    subKey.Close();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }

            // The local machine hive is read only when the current user hive gave nothing, so a
            // user value of 0 overrides a machine value of 1.
            if (-1 == code)
            {
                RegistryKey hkml = Registry.LocalMachine;
                try
                {
                    RegistryKey subKey = hkml.OpenSubKey(REGISTRY_ELLEMEX_TALRIZA);
                    if (subKey != null)
                    {
                        code = (int)subKey.GetValue(REGISTRY_VALUE_NAME, -1);
                        subKey.Close();
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
                finally
                {
                    if (hkml != null)
                    {
                        hkml.Close();
                    }
                }
            }

            // When neither hive has the value, the flag reads as 0, which GetIsUserTrail reports
            // as false.
            if (-1 == code)
            {
                code = 0;
            }

            return code;
        }
    }
}
