// Namespaces of the licence library that files of this program import but take no type from.
namespace Ellemex.License.Util
{
}

namespace Ellemex.Licensing
{
}
