/*
 * Holds a nested, parameterless NavigationStatusChanged delegate type.
 */
namespace TalriZa.Wizard
{
    public class Delegates
    {
        public delegate void NavigationStatusChanged();
    }
}
