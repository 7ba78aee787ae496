// Namespaces of the Ellemex framework that files of this program import but take no type from.
namespace Ellemex.Framework.Core
{
}

namespace Ellemex.Framework.Wpf.Common
{
}

namespace Ellemex.Framework.Wpf.UI
{
}

namespace Ellemex.Framework.Wpf.ViewModel
{
}
