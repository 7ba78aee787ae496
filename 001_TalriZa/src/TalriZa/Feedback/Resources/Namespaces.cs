// The feedback view's resource namespace; a converter imports it but takes no type from it (its
// strings and images come from ResourceProvider).
namespace TalriZa.Feedback.Resources
{
}
