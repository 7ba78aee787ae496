/*
 * Two phone connection kinds: Wi-Fi (0) and MTP (1).
 */
namespace TalriZa.ViewModels
{
    public enum PhoneConnectionType
    {
        WifiConnection = 0,
        MTPConnection = 1,
    }
}
