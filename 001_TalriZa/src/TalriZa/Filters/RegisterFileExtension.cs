/*
 * Holds one file extension's icon, name and type; ToString returns ExtensionName, so a list or
 * combo box without a template shows the name.
 */
using System; using System.Linq; using System.Text; using System.Windows.Media;

namespace TalriZa.Filters {
    public class RegisterFileExtension {

        public ImageSource FileIcon {
             get;
             set;
        }

        public string ExtensionName {
            get;
            set;
        }
        
        public string ExtensionType {
            get;
            set;
        }

        public override string ToString() {
            return ExtensionName;
        }
    }
}
