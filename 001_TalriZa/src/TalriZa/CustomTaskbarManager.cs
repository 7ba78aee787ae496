/*
 * Declares a taskbar manager type whose constructor does nothing.
 */
namespace TalriZa
{
    public class CustomTaskbarManager
    {

        #region Constructors

        public CustomTaskbarManager()
        {
            
        }

        #endregion
    }
}
