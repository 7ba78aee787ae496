/*
 * Holds a category-backup flag, false by default, and the selected categories, null until
 * assigned.
 */
using TalriZa.MediaLib;

namespace TalriZa.Wizard
{
    public class ExtraWizardData
    {
        public bool IsCategoryBackup = false;
        public CategoryType[] SelectedCategories;
    }
}
