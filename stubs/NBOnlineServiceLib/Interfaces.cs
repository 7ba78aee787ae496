// Stands in for the interfaces of the COM library NBOnlineServiceLib: only the members its callers use.
namespace NBOnlineServiceLib
{
    public interface INBDataPaires
    {
        string GetData(short type);
        void SetData(short type, string value);
    }

    public interface INBDataCollection
    {
        uint GetCount();
        INBDataPaires At(uint index);
    }

    public interface INBPogoplug
    {
        bool Initial(bool option, string hostAddress, string logPath);
        E_POGOPLUG_ERROR_CODE GetLastErrorCode();
        string GetLastErrorString();
        bool AcceptTOS(string email);
        INBDataPaires Login(string email, string password);
        INBDataPaires CreateAccount(INBDataPaires accountInfo);
        bool Logout();
        bool DeletePogoplugFile(string path);
        INBDataCollection GetPlanList(string currency);
        INBDataCollection GetFileList(string path, E_POGOPLUG_FILE_TYPE fileType, uint offset, uint count);
        INBDataPaires GetAccountInfo(bool refresh);
    }
}
