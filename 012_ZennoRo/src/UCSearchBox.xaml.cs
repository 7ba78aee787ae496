/*
 * Search box control that reports its trimmed text, with every * and ? removed, through
 * SearchWordChanged. The reporting mode is fixed at Loaded from IsSearchWhenEnter. If it is true,
 * words are raised when Return is released. Otherwise a one-second DispatcherTimer polls the text
 * and raises only when the cleaned words differ, ignoring case, from the last words it raised. The
 * clear button empties the box, shows the prompt, and raises an empty string.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZennoRo
{
    /// <summary>
    /// UCSearchBox.xaml 的交互逻辑
    /// </summary>
    public partial class UCSearchBox : UserControl
    {
        #region fields

        private System.Windows.Threading.DispatcherTimer timer;
        /// <summary>
        /// The last words the timer raised; used to suppress repeats.
        /// </summary>
        private string currentSearchWords = string.Empty;

        #endregion

        public UCSearchBox()
        {
            InitializeComponent();
            this.btnClear.Click += new RoutedEventHandler(btnClear_Click);

            this.Loaded += new RoutedEventHandler(UCSearchBox_Loaded);
        }

        /// <summary>
        /// IsSearchWhenEnter is read only here, so changing it after Loaded does not switch the
        /// mode.
        /// </summary>
        private void UCSearchBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsSearchWhenEnter)
            {
                tbSearch.KeyUp += new KeyEventHandler(tbSearch_KeyUp);
            }
            else
            {
                timer = new System.Windows.Threading.DispatcherTimer();
                timer.Interval = TimeSpan.FromSeconds(1.0);
                timer.Tick += new EventHandler(timer_Tick);
                timer.Start();

            }
        }

        public event SearchWordChangedEventHandle SearchWordChanged;

        private void tbSearch_KeyUp(object sender, KeyEventArgs e)
        {
            if (this.tbPrompt.Visibility == Visibility.Visible)
            {
                this.tbPrompt.Visibility = Visibility.Hidden;
            }

            string searchWords = this.tbSearch.Text.Trim();
            searchWords = searchWords.Replace("*", "");
            searchWords = searchWords.Replace("?", "");

            // Only Return raises the event; other keys only hide the prompt.
            if (e.Key == Key.Return)
            {
                if (this.SearchWordChanged != null)
                {
                    this.SearchWordChanged(searchWords);
                }
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            string currentSearch = this.tbSearch.Text.Trim();

            if (string.IsNullOrEmpty(currentSearch))
            {
                // An empty box with nothing previously raised does nothing.
                if (string.IsNullOrEmpty(currentSearchWords))
                {
                    return;
                }

                if (this.SearchWordChanged != null)
                {
                    this.SearchWordChanged(string.Empty);
                }

            }

            string searchWords = currentSearch.Replace("*", "");
            searchWords = searchWords.Replace("?", "");

            // The comparison ignores case, so typing "Foo" after "foo" raises nothing.
            if (string.Compare(this.currentSearchWords, searchWords, true) == 0)
            {
                return;
            }

            if (this.SearchWordChanged != null)
            {
                this.SearchWordChanged(searchWords);
            }

            this.currentSearchWords = searchWords;

            LogHelper.Log("Search words:" + searchWords);
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            this.tbSearch.Text = string.Empty;
            this.tbPrompt.Visibility = Visibility.Visible;

            if (this.SearchWordChanged != null)
            {
                this.SearchWordChanged(string.Empty);
            }
        }

        /// <summary>
        /// Does not raise or reset currentSearchWords; in timer mode, the next tick sees the empty
        /// box and raises the empty string.
        /// </summary>
        public void ClearSearchWord()
        {
            this.tbSearch.Text = string.Empty;
            this.tbPrompt.Visibility = Visibility.Visible;
        }

        #region property

        private bool _isSearchWhenEnter = false;

        public bool IsSearchWhenEnter
        {
            get
            {
                return this._isSearchWhenEnter;
            }
            set
            {
                if (this._isSearchWhenEnter != value)
                {
                    this._isSearchWhenEnter = value;
                }
            }
        }

        #endregion
    }
}
