// Namespaces of the Nfx framework that files of this program import but take no type from.
namespace Nfx.AdvancedRegistry
{
}

namespace Nfx.Burn.Model
{
}

namespace Nfx.Burn.UI
{
}

namespace Nfx.Burn.UI.Common
{
}

namespace Nfx.Burn.ViewModel
{
}

namespace Nfx.Core.Common
{
}

namespace Nfx.Licensing
{
}

namespace Nfx.Licensing.Core
{
}

namespace Nfx.Security.Cryptography
{
}

namespace Nfx.Toolkit
{
}

namespace Nfx.UIController.Controls
{
}

namespace Nfx.UIController.Core
{
}

namespace Nfx.UIController.Device
{
}

namespace Nfx.UIController.Device.Info
{
}

namespace Nfx.UIController.Device.Info.DiskInfo.VolumeInfo
{
}

namespace Nfx.UIController.Model.FileSystem
{
}

namespace Nfx.UIController.Model.Location
{
}

namespace Nfx.UIController.Painter
{
}

namespace Nfx.UIController.Task
{
}

namespace Nfx.UIController.Task.Config
{
}

namespace Nfx.UIController.Task.Config.Data
{
}

namespace Nfx.UIController.Task.Config.Option
{
}

namespace Nfx.UXLibrary
{
}

namespace Nfx.UXLibrary.TranslationService
{
}

namespace Nfx.Wpf
{
}

namespace Nfx.Wpf.BaseClasses
{
}

namespace Nfx.Wpf.Presentation.WpfPages.UserControls
{
}

namespace Nfx.Wpf.UI
{
}

namespace NFX.Burn.Model
{
}
