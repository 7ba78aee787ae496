using System;
using NBEngineLib;

namespace TalriZa.Tests.TalriZa
{
    /// <summary>
    /// An engine job (IJobData) for tests; a test's job overrides what its code reads, everything
    /// else throws.
    /// </summary>
    internal abstract class EngineJob : IJobData
    {
        public virtual dynamic GetProperty(NB_JOBDATA_PROPERTY_TYPE eType)
        {
            throw new NotSupportedException();
        }

        public virtual void SetProperty(NB_JOBDATA_PROPERTY_TYPE eType, object vValue)
        {
            throw new NotSupportedException();
        }

        public virtual dynamic GetCollection(NB_JOBDATA_COLLECTION_TYPE eType)
        {
            throw new NotSupportedException();
        }

        public virtual void SetCollection(NB_JOBDATA_COLLECTION_TYPE eType, object pCollection)
        {
            throw new NotSupportedException();
        }

        public NB_ERROR_CODE Load(READ_DATA_TYPES eType, object vValue, object vCreateThread, object vReadTree)
        {
            throw new NotSupportedException();
        }

        public void Save(READ_DATA_TYPES eType, object vValue)
        {
            throw new NotSupportedException();
        }

        public bool IsPopupRestrictionDialog(long i64MaxFileSize, string bstrPath)
        {
            throw new NotSupportedException();
        }

        public dynamic GetPatchProperty(NB_BACKUP_PATCH_PROPERTY eType)
        {
            throw new NotSupportedException();
        }

        public void SetPatchProperty(NB_BACKUP_PATCH_PROPERTY eType, object vValue)
        {
            throw new NotSupportedException();
        }

        public object Abort(bool isBlock)
        {
            throw new NotSupportedException();
        }

        public void LoadOnlineDefaultData()
        {
            throw new NotSupportedException();
        }
    }
}
