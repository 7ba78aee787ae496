// Namespaces of the infrastructure that files of this program import but take no type from.
namespace TalriZa.Infrastructure.Adapter
{
}

namespace TalriZa.Infrastructure.Burn
{
}

namespace TalriZa.Infrastructure.CommonUtility.LocalRestore
{
}

namespace TalriZa.Infrastructure.CommonUtility.LocalRestore.MediaServer
{
}

namespace TalriZa.Infrastructure.EllemexGuide
{
}

namespace TalriZa.Infrastructure.Helpers
{
}

namespace TalriZa.Infrastructure.LayoutModel
{
}

namespace TalriZa.Infrastructure.Navigation
{
}

namespace TalriZa.Infrastructure.PopupNofication
{
}

namespace TalriZa.Infrastructure.Threads
{
}
