// A namespace of the local file restore that a file of this program imports but takes no type
// from.
namespace LocalFileRestore.Model
{
}
