/*
 * Turns engine values into display text for one-way bindings by checking the exact runtime type of
 * the bound value. DateTime, job status, sync type, job type and backup type each get their own
 * branch. Int64 and bool values are handled only when the converter parameter names the binding,
 * as "Size" or "FolderSizeVisibility". Any type or enum value not matched leaves the result null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using NBEngineLib;

namespace TalriZa.Common.Converters
{
    internal class JobDataTypeConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Stays null unless a branch below matches, so unknown types and enum values without a
            // case reach the view as null.
            object returnValue = null;
            if(value == null)
                return null;
            if (value.GetType() == typeof(System.DateTime))
            {
                // The date and time are formatted with the current thread culture, not the culture
                // argument, for example a short date, a space, then the long time.
                returnValue = ((System.DateTime)value).ToShortDateString() + " " + ((System.DateTime)value).ToLongTimeString();
            }
            // Each check compares the exact type, so at most one branch sets the result even
            // though they are separate ifs.
            if(value.GetType() == typeof(JobStatus))
            {
                switch ((JobStatus)value)
                {
                    case JobStatus.eJobStarted:
                        // Job status text comes from string keys through
                        // UtilityFunctions.LoadString. Sync type and device plug-in text come from
                        // the engine's resource IDs instead.
                        returnValue = UtilityFunctions.LoadString("IDS_JOB_STATUS_STARTED");
                        break;

                    case JobStatus.eJobCompleted:
                        returnValue = UtilityFunctions.LoadString("IDS_JOB_STATUS_COMPLETED");
                        break;

                    case JobStatus.eJobFailed:
                        returnValue = UtilityFunctions.LoadString("IDS_JOB_STATUS_FAILED");
                        break;

                    case JobStatus.eJobMissed:
                        returnValue = UtilityFunctions.LoadString("IDS_JOB_STATUS_MISSED");
                        break;

                    case JobStatus.eJobNoStatus:
                        returnValue = UtilityFunctions.LoadString("IDS_JOB_STATUS_NOT_EXECUTED");
                        break;
                }

            }
            if(value.GetType() == typeof(NBSyncType))
            {
                // The five sync types map in order to the engine's combo box strings TYPE1 to
                // TYPE5.
                switch((NBSyncType) value)
                {
                    case NBSyncType.eNBSyncSynchronize:
                        returnValue = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_COMBO_SYNC_TYPE1);
                        break;

                    case NBSyncType.eNBSyncEcho:
                        returnValue = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_COMBO_SYNC_TYPE2);
                        break;

                    case NBSyncType.eNBSyncSubscribe:
                        returnValue = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_COMBO_SYNC_TYPE3);
                        break;

                    case NBSyncType.eNBSyncContribute:
                        returnValue = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_COMBO_SYNC_TYPE4);
                        break;

                    case NBSyncType.eNBSyncCombine:
                        returnValue = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_COMBO_SYNC_TYPE5);
                        break;
                }
            }
            if (value.GetType() == typeof(JobType))
            {
                switch ((JobType)value)
                {
                    // These three job types share the empty case, so the result stays null and
                    // nothing is shown for them.
                    case JobType.eJobManual:
                    case JobType.eJobOnlineAutomatic:
                    case JobType.eJobDiscAutomatic:
                        break;
                    case JobType.eJobNoType:
                        returnValue = UtilityFunctions.LoadString("IDS_JOB_NOT_SCHEDULED");
                        break;

                    case JobType.eJobOnce:
                        returnValue = UtilityFunctions.LoadString("IDS_JOB_TYPE_ONCE");
                        break;

                    case JobType.eJobDaily:
                        returnValue = UtilityFunctions.LoadString("IDS_JOB_TYPE_DAILY");
                        break;

                    case JobType.eJobWeekly:
                        returnValue = UtilityFunctions.LoadString("IDS_JOB_TYPE_WEEKLY");
                        break;

                    case JobType.eJobMonthly:
                        returnValue = UtilityFunctions.LoadString("IDS_JOB_TYPE_MONTHLY");
                        break;

                    case JobType.eJobOnDirChange:
                        returnValue = UtilityFunctions.LoadString("IDS_JOB_TYPE_DIRECTORY_CHANGE");
                        break;

                    // This is the only job type whose text is loaded from the engine resources
                    // rather than from a string key.
                    case JobType.eJobOnPlugDeviceIn:
                        returnValue = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_DEVICE_PLUGIN_JOB);
                        break;

                    case JobType.eJobAtSystemStart:
                        returnValue = UtilityFunctions.LoadString("IDS_JOB_TYPE_SYSTEM_STARTUP");
                        break;

                    case JobType.eJobAtLogon:
                        returnValue = UtilityFunctions.LoadString("IDS_JOB_TYPE_LOG_ON");
                        break;

                    case JobType.eJobOnIdle:
                        returnValue = UtilityFunctions.LoadString("IDS_JOB_TYPE_IDLE");
                        break;
                }
            }
            if(value.GetType() == typeof(NBBackupType))
            {
                // File and drive variants of normal and incremental backups share one label, so
                // the view does not tell them apart.
                switch ((NBBackupType) value)
                {
                    case NBBackupType.eFileNormalBackup:
                    case NBBackupType.eDriveNormalBackup:
                        returnValue = UtilityFunctions.LoadString("IDS_FULL_BACKUP");
                        break;

                    case NBBackupType.eFileIncrementalBackup:
                    case NBBackupType.eDriveIncrementalBackup:
                        returnValue = UtilityFunctions.LoadString("IDS_INCREMENTAL_BACKUP");
                        break;

                    case NBBackupType.eFileUpdateBackup:
                        returnValue = UtilityFunctions.LoadString("IDS_UPDATE_BACKUP");
                        break;

                    case NBBackupType.eFileDifferentialBackup:
                        returnValue = UtilityFunctions.LoadString("IDS_DIFFERENTIAL_BACKUP");
                        break;
                    
                    // A sync job is labelled with the same text as a full backup.
                    case NBBackupType.eFileSync:
                        returnValue = UtilityFunctions.LoadString("IDS_FULL_BACKUP");
                        break;
                } 
            }
            // The parameter is read only for Int64 and bool values, so bindings that pass those
            // types must supply a string ConverterParameter. An Int64 with any other parameter
            // gives null.
            if(value.GetType() == typeof(Int64) && ((string)parameter).Equals("Size", StringComparison.OrdinalIgnoreCase))
            {
                returnValue = UtilityFunctions.GetStringForSizeInHighestUnit((Int64)value);
            }
            else if (value is bool && ((string)parameter).Equals("FolderSizeVisibility", StringComparison.OrdinalIgnoreCase))
            {
                // Hidden is used instead of Collapsed, so when the value is true the size element
                // keeps its layout space. When it is false the size shows.
                returnValue = ((bool)value)? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
            }
            return returnValue;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion runs only one way, so any value pushed back from the view becomes null.
            return null;
        }
    }
}
