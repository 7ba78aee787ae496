/*
 * Delegate type for handlers that receive the new target path.
 */
namespace TalriZa.Backup
{
    public delegate void TargetPathChangedEventHandler(string newPath);
}
