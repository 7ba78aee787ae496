// The file explorer's old namespace (the explorer now lives in ZennoRo); files of this program
// still import it but take no type from it.
namespace FileExplorer
{
}
