// The infrastructure's common namespace as some files of this program import it (from the global
// namespace); they take no type from it.
namespace Infrastructure.Common
{
}
