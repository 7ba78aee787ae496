// A namespace a file of this program imports but takes no type from (the drive list it names is
// TalriZa.DrivesExplorer.UserControlListDrive).
namespace NBEngineLib.ViewModel
{
}
