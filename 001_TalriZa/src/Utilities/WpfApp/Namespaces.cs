// A namespace of the shared utilities that a file of this program imports but takes no type from.
namespace Utilities.WpfApp
{
}
