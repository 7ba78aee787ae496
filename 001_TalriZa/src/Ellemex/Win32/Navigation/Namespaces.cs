// A namespace that a file of this program imports but takes no type from (its summing worker
// comes from ZennoRo.SumFiles).
namespace Ellemex.Win32.Navigation
{
}
