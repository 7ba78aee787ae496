/*
 * Starts files or links through Process.Start and reports success as a bool, so the expected
 * launch failures do not escape. LaunchLink asks App.NBEngine for the path behind a WebLinkId,
 * then hands that path to StartProcess.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace TalriZa.Common.Helpers
{
    public class Utils
    {
        public static bool StartProcess(string filePath)
        {
            try
            {
                Process.Start(filePath);
                return true;
            }
            catch (System.ComponentModel.Win32Exception)
            {

            }
            catch (System.IO.FileNotFoundException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            // Reached after a Win32, file-not-found or disposed exception; any other exception
            // still propagates to the caller.
            return false;
        }

        public static bool LaunchLink(NBEngineLib.WebLinkId linkType)
        {
            bool retVal = false;

            string sFilePath = string.Empty;
            string sFileName = string.Empty;

            try
            {
                //Getting the Link ID
                App.NBEngine.GetLinkID(linkType, ref sFilePath, ref sFileName);

                //Start the process for help link
                retVal = StartProcess(sFilePath);
            }
            catch (COMException)
            {
                return false;
            }
            return retVal;
        }
    }
}
