// Stands in for the Windows API Code Pack's jump list classes (Microsoft.WindowsAPICodePack.Taskbar.JumpList,
// JumpListCustomCategory, JumpListLink): only the members the application calls. The list is handed on to WPF's
// System.Windows.Shell.JumpList.
using System;
using System.Collections.Generic;
using System.Windows;

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    /// <summary>
    /// The application's jump list: custom categories of links, sent to the shell by Refresh.
    /// </summary>
    public class JumpList
    {
        private readonly List<JumpListCustomCategory> customCategories = new List<JumpListCustomCategory>();

        private JumpList()
        {
        }

        public static JumpList CreateJumpList()
        {
            return new JumpList();
        }

        /// <summary>
        /// WPF keeps one jump list for the application, so a window's list is the application's
        /// list; the window shows it through the application id it shares.
        /// </summary>
        public static JumpList CreateJumpListForIndividualWindow(string appId, IntPtr windowHandle)
        {
            return new JumpList();
        }

        public void AddCustomCategories(params JumpListCustomCategory[] customCategories)
        {
            this.customCategories.AddRange(customCategories);
        }

        /// <summary>
        /// Replaces the shell's jump list with the categories added so far.
        /// </summary>
        public void Refresh()
        {
            System.Windows.Shell.JumpList shellJumpList = new System.Windows.Shell.JumpList();
            foreach (JumpListCustomCategory category in this.customCategories)
            {
                foreach (JumpListLink link in category.Links)
                {
                    shellJumpList.JumpItems.Add(new System.Windows.Shell.JumpTask
                    {
                        CustomCategory = category.Name,
                        Title = link.Title,
                        ApplicationPath = link.Path,
                        Arguments = link.Arguments,
                        WorkingDirectory = link.WorkingDirectory
                    });
                }
            }

            if (Application.Current != null)
            {
                System.Windows.Shell.JumpList.SetJumpList(Application.Current, shellJumpList);
            }

            shellJumpList.Apply();
        }
    }

    /// <summary>
    /// A named group of links in the jump list.
    /// </summary>
    public class JumpListCustomCategory
    {
        private readonly List<JumpListLink> links = new List<JumpListLink>();

        public JumpListCustomCategory(string categoryName)
        {
            this.Name = categoryName;
        }

        public string Name { get; private set; }

        internal IEnumerable<JumpListLink> Links
        {
            get { return this.links; }
        }

        public void AddJumpListItems(params JumpListLink[] items)
        {
            this.links.AddRange(items);
        }
    }

    /// <summary>
    /// A jump list entry that starts a program with arguments.
    /// </summary>
    public class JumpListLink
    {
        public JumpListLink(string pathValue, string titleValue)
        {
            this.Path = pathValue;
            this.Title = titleValue;
        }

        public string Path { get; private set; }

        public string Title { get; private set; }

        public string Arguments { get; set; }

        public string WorkingDirectory { get; set; }
    }
}
