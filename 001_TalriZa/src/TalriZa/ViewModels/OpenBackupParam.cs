/*
 * Bundles a file path and an IsReadTree flag into one object; the constructor sets both, and they
 * stay mutable afterwards.
 */
namespace TalriZa.ViewModels
{
    internal class OpenBackupParam
    {
        public OpenBackupParam(string filePath ,  bool isReadTree)
        {
            ActiveFilePath = filePath;
            IsReadTree = isReadTree;
        }
        public string ActiveFilePath
        {
            get;
            set;
        }
        public bool IsReadTree
        {
            get;
            set;
        }
    }
}
