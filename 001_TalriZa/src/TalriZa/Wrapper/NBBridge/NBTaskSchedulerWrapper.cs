/*
 * Owns one task-scheduler COM interface, taken from App.NBEngine (elevated or not) or handed in
 * through Attach, and forwards job calls to it: create, update, enable, run, stop and query jobs
 * by file name or path. Each forwarding method throws when no interface is held, so
 * CreateInstanceAndAttach or Attach must come first. GetLastError maps the interface's raw error
 * into ErrorCode, GetErrorDescription turns that into a localized message, and ReportError shows
 * it in a task dialog. Dispose, the finalizer and Attach release the held object; Dettach hands it
 * to the caller instead.
 */
using System;
using TalriZa.Common;

namespace TalriZa.Wrapper.NBBridge
{
    public class NBTaskSchedulerWrapper : IDisposable
    {
        /// <summary>
        /// Failures are negative and success is 0; SCHED_E_FAILED_TO_CREATE_INSTANCE has the same
        /// value as SCHED_E_FAILED_CREATE_JOB, so both get the same description.
        /// </summary>
        public enum ErrorCode
        {
            SCHED_E_OK							= 0,
            SCHED_E_SERVICE_NOT_RUNNING			= -1,
            SCHED_E_ACCESSDENIED				= -2,
            SCHED_E_FAILED_CREATE_JOB			= -3,
            SCHED_E_JOB_NOT_FOUND				= -4,

            SCHED_E_FAILED_TO_CREATE_INSTANCE	= SCHED_E_FAILED_CREATE_JOB,
            SCHED_E_UNKOWN						= -99
        }

        /// <summary>
        /// Null until attached and again after Dettach or Dispose; IsValidInstance reports whether
        /// it is set.
        /// </summary>
        private NBBridgeLib.INBTaskScheduler _iNBTaskScheduler;

        /// <summary>
        /// Leaves the wrapper empty; CreateInstanceAndAttach or Attach has to be called before any
        /// job method.
        /// </summary>
        public NBTaskSchedulerWrapper()
        {
        }

        /// <summary>
        /// Throws if App.NBEngine is null; a null interface from the engine leaves the wrapper
        /// invalid rather than throwing.
        /// </summary>
        public NBTaskSchedulerWrapper(bool isElevated)
        {
            this.CreateInstanceAndAttach(isElevated);
        }

        /// <summary>
        /// Finalizer path: releases the COM object when Dispose was never called.
        /// </summary>
        ~NBTaskSchedulerWrapper()
        {
            Dispose(false);
        }

        public bool IsValidInstance
        {
            get { return _iNBTaskScheduler != null; }
        }

        /// <summary>
        /// isElevated picks which engine property is read; when the engine yields null this returns
        /// false and the field holds null.
        /// </summary>
        public bool CreateInstanceAndAttach(bool isElevated)
        {
            if (App.NBEngine == null)
            {
                throw new ArgumentNullException("Must create NBEngine before construct class NBTaskSchedulerWrapper.");
            }

            _iNBTaskScheduler = (NBBridgeLib.INBTaskScheduler)App.NBEngine.GetProperty(
                isElevated ?
                NBEngineLib.NB_ENGINE_PROPERTY_TYPE.NB_ENG_PROP_R_INTERFACE_NB_TASK_SCHEDULE_HLP_EL : 
                NBEngineLib.NB_ENGINE_PROPERTY_TYPE.NB_ENG_PROP_R_INTERFACE_NB_TASK_SCHEDULER_HLP);

            if (_iNBTaskScheduler == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Releases any interface already held before taking the new one, so the wrapper owns the
        /// passed object and releases it on Dispose.
        /// </summary>
        public void Attach(NBBridgeLib.INBTaskScheduler iNBTaskScheduler)
        {
            Dispose(false);
            _iNBTaskScheduler = iNBTaskScheduler;
        }

        /// <summary>
        /// Gives up ownership: the caller receives the interface and must release it, and the
        /// wrapper becomes invalid.
        /// </summary>
        public NBBridgeLib.INBTaskScheduler Dettach()
        {
            NBBridgeLib.INBTaskScheduler iNBTaskScheduler = _iNBTaskScheduler;
            _iNBTaskScheduler = null;
            return iNBTaskScheduler;
        }

        public bool CreateNewTask(string lpszJobFilePath, string lpszPassword)
        {
            if (_iNBTaskScheduler == null)
            {
                throw new ArgumentNullException(
                    "INBTaskScheduler must not null for class NBTaskSchedulerWrapper, you may call CreateInstanceAndAttach or Attach before");
            }

            return _iNBTaskScheduler.CreateNewTask(lpszJobFilePath, lpszPassword);
        }

        public bool EnableTask(string lpszJobFileName, bool bEnable)
        {
            if (_iNBTaskScheduler == null)
            {
                throw new ArgumentNullException(
                    "INBTaskScheduler must not null for class NBTaskSchedulerWrapper, you may call CreateInstanceAndAttach or Attach before");
            }
            return _iNBTaskScheduler.EnableTask(lpszJobFileName, bEnable);
        }

        /// <summary>
        /// Three states: null when the query call itself fails, otherwise the enabled flag it
        /// returned.
        /// </summary>
        public bool? IsTaskEnable(string lpszJobFileName)
        {
            if (_iNBTaskScheduler == null)
            {
                throw new ArgumentNullException(
                    "INBTaskScheduler must not null for class NBTaskSchedulerWrapper, you may call CreateInstanceAndAttach or Attach before");
            }
            bool bEanble;
            if (!_iNBTaskScheduler.IsTaskEnable(lpszJobFileName, out bEanble))
            {
                return null;
            }
            return bEanble;
        }

        public bool IsTaskExist(string lpszJobFileName)
        {
            if (_iNBTaskScheduler == null)
            {
                throw new ArgumentNullException(
                    "INBTaskScheduler must not null for class NBTaskSchedulerWrapper, you may call CreateInstanceAndAttach or Attach before");
            }
            return _iNBTaskScheduler.IsTaskExist(lpszJobFileName);
        }

        public bool IsTaskRunning(string lpszJobFileName)
        {
            if (_iNBTaskScheduler == null)
            {
                throw new ArgumentNullException(
                    "INBTaskScheduler must not null for class NBTaskSchedulerWrapper, you may call CreateInstanceAndAttach or Attach before");
            }
            return _iNBTaskScheduler.IsTaskRunning(lpszJobFileName);
        }

        public bool RunTask(string lpszJobFileName)
        {
            if (_iNBTaskScheduler == null)
            {
                throw new ArgumentNullException(
                    "INBTaskScheduler must not null for class NBTaskSchedulerWrapper, you may call CreateInstanceAndAttach or Attach before");
            }
            return _iNBTaskScheduler.RunTask(lpszJobFileName);
        }

        public void SetAppParams(string lpszCommandLine)
        {
            if (_iNBTaskScheduler == null)
            {
                throw new ArgumentNullException(
                    "INBTaskScheduler must not null for class NBTaskSchedulerWrapper, you may call CreateInstanceAndAttach or Attach before");
            }
            _iNBTaskScheduler.SetAppParams(lpszCommandLine);
        }

        public bool StopTask(string lpszJobFileName)
        {
            if (_iNBTaskScheduler == null)
            {
                throw new ArgumentNullException(
                    "INBTaskScheduler must not null for class NBTaskSchedulerWrapper, you may call CreateInstanceAndAttach or Attach before");
            }
            return _iNBTaskScheduler.StopTask(lpszJobFileName);
        }

        public bool UpdateJobData(string lpszJobFilePath)
        {
            if (_iNBTaskScheduler == null)
            {
                throw new ArgumentNullException(
                    "INBTaskScheduler must not null for class NBTaskSchedulerWrapper, you may call CreateInstanceAndAttach or Attach before");
            }
            return _iNBTaskScheduler.UpdateJobData(lpszJobFilePath);
        }

        public bool UpdateTask(string lpszJobFilePath, string lpszPassword)
        {
            if (_iNBTaskScheduler == null)
            {
                throw new ArgumentNullException(
                    "INBTaskScheduler must not null for class NBTaskSchedulerWrapper, you may call CreateInstanceAndAttach or Attach before");
            }
            return _iNBTaskScheduler.UpdateTask(lpszJobFilePath, lpszPassword);
        }

        /// <summary>
        /// With no interface this reports SCHED_E_FAILED_CREATE_JOB, so callers see a creation
        /// failure instead of an exception.
        /// </summary>
        public ErrorCode GetLastError()
        {
            if (_iNBTaskScheduler == null)
            {
                return ErrorCode.SCHED_E_FAILED_CREATE_JOB;
            }

            ErrorCode errorCode = ErrorCode.SCHED_E_OK;

            // Only the listed raw values map to specific codes; any other value becomes
            // SCHED_E_UNKOWN.
            switch ((ulong)_iNBTaskScheduler.GetLastError())
            {
                case 0:
                    errorCode = ErrorCode.SCHED_E_OK;
                    break;
                case 0xFFFFFFFF80041315:
                    errorCode = ErrorCode.SCHED_E_SERVICE_NOT_RUNNING;
                    break;
                case 0xFFFFFFFF80070005:
                    errorCode = ErrorCode.SCHED_E_ACCESSDENIED;
                    break;
                case 0xFFFFFFFF80070002:
                    errorCode = ErrorCode.SCHED_E_JOB_NOT_FOUND;
                    break;
                default:
                    errorCode = ErrorCode.SCHED_E_UNKOWN;
                    break;
            }

            return errorCode;
        }

        /// <summary>
        /// Returns null for SCHED_E_OK; any value without its own case, including SCHED_E_UNKOWN,
        /// gets the generic problem message loaded by resource key.
        /// </summary>
        public string GetErrorDescription(ErrorCode error)
        {
            string errMsg = null;
            switch (error)
            {
                case ErrorCode.SCHED_E_SERVICE_NOT_RUNNING:
                    errMsg = UtilityFunctions.LoadString("IDS_TASK_SCHEDULE_NOT_RUNNING");
                    break;
                case ErrorCode.SCHED_E_ACCESSDENIED:
                    errMsg = UtilityFunctions.LoadString("IDS_TASK_SCHEDULE_ACCESS_DENIED");
                    break;
                case ErrorCode.SCHED_E_FAILED_CREATE_JOB:
                    errMsg = UtilityFunctions.LoadString("IDS_TASK_SCHEDULE_FAILED_CREATE_TASK");
                    break;
                case ErrorCode.SCHED_E_JOB_NOT_FOUND:
                    errMsg = UtilityFunctions.LoadString("IDS_TASK_SCHEDULE_NO_JOB");
                    break;
                case ErrorCode.SCHED_E_OK:
                    break;
                default:
                    errMsg = UtilityFunctions.LoadString("IDS_TASK_SCHEDULE_ENCOUNTERED_PROBLEM");
                    break;
            }

            return errMsg;
        }

        /// <summary>
        /// Shows nothing for SCHED_E_OK or an empty description; otherwise opens a task dialog with
        /// the loaded title string and a single OK button.
        /// </summary>
        public void ReportError(ErrorCode error)
        {
            string errMsg = GetErrorDescription(error);

            if (!string.IsNullOrEmpty(errMsg))
            {
                string strTitle = UtilityFunctions.LoadString("IDS_ELLEMEX_TALRIZA");
                string strOk = UtilityFunctions.LoadString("IDS_OK");

                UtilityFunctions.ShowTaskDialog(strTitle, errMsg, strOk, null, null);
            }
        }

        /// <summary>
        /// isDisposing is not consulted, so the COM object is released on both the Dispose and the
        /// finalizer path; nulling the field keeps a second call from releasing it again.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if(_iNBTaskScheduler != null)
            {
                UtilityFunctions.DisposeCOMObject(_iNBTaskScheduler);
                _iNBTaskScheduler = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // The object is already released, so the finalizer is skipped.
            System.GC.SuppressFinalize(this);
        }
    }
}
