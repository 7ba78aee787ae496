/*
 * Code-behind for the restore explorer page: it hands the page's files-explorer control to the
 * view model and polls the search box every half second. The view model's search command runs
 * whenever the wildcard-stripped text differs case-insensitively from the last searched text.
 * Picking another folder clears the box, and the next tick then treats the search as emptied.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using TalriZa.Models.Restore;
using TalriZa.Common;
using TalriZa.Common.Converters;
using System.Windows.Threading;

namespace TalriZa.Restore
{
    /// <summary>
    /// Interaction logic for SubPageContentExplorer.xaml
    /// </summary>
    public partial class SubPageContentExplorer : Page
    {
        private DispatcherTimer timer;
        private ISubPageContentExplorerViewModel viewModel;

        public SubPageContentExplorer(ISubPageContentExplorerViewModel dataContext)
        {
            this.viewModel = dataContext;
            // DataContext is set before InitializeComponent so bindings resolve against the view
            // model, and userControlFilesExplorer exists only after InitializeComponent, so the
            // assignment below must follow it.
            this.DataContext = this.viewModel;
            this.InitializeComponent();
            dataContext.FilesExplorer = this.userControlFilesExplorer;

            // A DispatcherTimer ticks on the UI thread, so timer_Tick can read SearchTextBox
            // directly.
            this.timer = new DispatcherTimer();
            this.timer.Interval = TimeSpan.FromSeconds(0.5);
            this.timer.Tick += this.timer_Tick;
            timer.Start();

            this.userControlFilesExplorer.SumFilesChanged += userControlFilesExplorer_SumFilesChanged;
            this.userControlFilesExplorer.FilesExplorerSelectedPathChanged += userControlFilesExplorer_FilesExplorerSelectedPathChanged;
        }

        void userControlFilesExplorer_FilesExplorerSelectedPathChanged(string SelectedPath)
        {
            // Clearing the text makes the next tick run the search with an empty term.
            this.SearchTextBox.Text = string.Empty;
        }

        void userControlFilesExplorer_SumFilesChanged(long FilesCount, long FoldersCount, long Size, bool isFinished)
        {
        }

        private string currentSearchWords = string.Empty;
        private string IDS_FILES = UtilityFunctions.LoadString("IDS_FILES");
        private string IDS_FOLDERS = UtilityFunctions.LoadString("IDS_FOLDERS");

        private void timer_Tick(object sender, EventArgs e)
        {
            string inputWords = this.SearchTextBox.Text.Trim();
            // An empty box that was already empty does nothing; if a search was active, the
            // command first runs with the page as parameter, then the comparison below records the
            // empty term.
            if (string.IsNullOrEmpty(inputWords))
            {
                if (string.IsNullOrEmpty(this.currentSearchWords))
                    return;

                this.viewModel.StartSearchingCommand.Execute(this);
            }
            
            // Wildcards are removed before comparing, e.g. "Rep*ort?" becomes "Report".
            string filteredWords = inputWords.Replace("*", "");
            filteredWords = filteredWords.Replace("?", "");

            // Case-insensitive, so "REPORT" after "report" does not start a new search.
            if (string.Compare(this.currentSearchWords, filteredWords, true) == 0)
                return;

            this.viewModel.StartSearchingCommand.Execute(this.SearchTextBox);
            this.currentSearchWords = filteredWords;
        }
    }
}
