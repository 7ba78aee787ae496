// The burning engine's namespace; a file of this program imports it but takes no type from it
// (the disc tools are Burn.BurnAPIWrapper).
namespace Ellemex.BurningEngine
{
}
