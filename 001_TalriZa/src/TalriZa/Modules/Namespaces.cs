// Namespaces of the Prism modules that files of this program import but take no type from.
namespace TalriZa.Modules.Backup.Views
{
}
