// Namespaces of the Elterix framework that files of this program import but take no type from.
namespace Elterix.Burn
{
}

namespace Elterix.Burn.Model
{
}

namespace Elterix.Burn.ViewModel
{
}

namespace Elterix.Sys
{
}

namespace Elterix.Toolkit
{
}

namespace Elterix.Toolkit.Logging
{
}

namespace Elterix.WPF.Command
{
}

namespace Elterix.WPF.UIExtension
{
}

namespace Elterix.WPF.Utilities
{
}

namespace Elterix.Wpf
{
}

namespace Elterix.Wpf.UI.Views
{
}
