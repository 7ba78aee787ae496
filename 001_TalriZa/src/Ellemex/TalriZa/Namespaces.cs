// Namespaces of the application's Ellemex side that files of this program import but take no type
// from.
namespace Ellemex.TalriZa.Engine
{
}

namespace Ellemex.TalriZa.Framework
{
}

namespace Ellemex.TalriZa.ViewModels
{
}
