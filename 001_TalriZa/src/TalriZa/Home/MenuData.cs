/*
 * Describes one entry of a job context menu: its caption, optional icon, whether it can be chosen,
 * whether it is only a separator bar, and the action value it carries.
 */
using System;
using System.Windows.Controls;

namespace TalriZa.Home
{
    public class MenuData
    {
        public string Header { get; set; }

        public Image Icon { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsSeparator { get; set; }

        public Object Data { get; set; }

    }
}
