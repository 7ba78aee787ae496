// Namespaces of the backup core that files of this program import but take no type from.
namespace BIUCore.Define
{
}

namespace BIUCore.Event
{
}

namespace BIUCore.Interface
{
}

namespace BIUCore.Utilities
{
}
