// A namespace a file of this program imports but takes no type from.
namespace NFEA
{
}
