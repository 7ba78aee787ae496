/*
 * Holds one navigation step: its title, tooltip, enabled and hidden flags, source URI and ID, and
 * the view and view model behind it. Title, ToolTip, IsEnabled and IsHidden raise change
 * notifications through OnPropertyChanged when set; the other properties do not. SourceElement and
 * ViewModel keep the stored view model and the element's DataContext in agreement, so whichever is
 * set first supplies the other.
 */
using TalriZa.Common;
using Ellemex.TalriZa.Models;
using TalriZa.Models;
using TalriZa.Backup;
using System.Windows;

namespace Ellemex.TalriZa.Navigation
{
    internal class NavigationStep : ModelBase, INavigationStep, INavigationBarItem
    {
        private bool _isHidden;

        public string _title;
        public string _toolTip;
        private FrameworkElement _sourceElement;
        public object _viewModel;
        private bool _isEnabled = true;

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public bool IsHidden
        {
            get { return _isHidden; }

            set
            {
                _isHidden = value;
                OnPropertyChanged("IsHidden");
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public string ToolTip
        {
            get
            {
                return _toolTip;
            }
            set
            {
                _toolTip = value;
                OnPropertyChanged("ToolTip");
            }
        }

        public object UserData
        {
            get;
            set;
        }

        public long SourceId
        {
            get;
            private set;
        }

        public string SourceUri
        {
            get;
            private set;
        }

        public FrameworkElement SourceElement
        {
            get
            {
                return _sourceElement;
            }
            // Null stores no element and changes nothing else. With no stored view model, the
            // element's DataContext is adopted. With a stored view model and no DataContext on the
            // element, the stored one is pushed into the element. When both are set, neither
            // changes.
            set
            {
                _sourceElement = value;

                if (_sourceElement == null)
                {
                    return;
                }

                if (_viewModel == null)
                {
                    _viewModel = _sourceElement.DataContext;
                }
                else if (_sourceElement.DataContext == null)
                {
                    _sourceElement.DataContext = _viewModel;
                }
            }
        }

        /// <summary>
        /// Falls back to the element's DataContext while no view model is stored, and is null when
        /// neither exists.
        /// </summary>
        public object ViewModel
        {
            get
            {
                if (_viewModel == null)
                {
                    if (SourceElement == null)
                    {
                        return null;
                    }

                    return SourceElement.DataContext;
                }

                return _viewModel;
            }
        }

        public string UserManualName
        {
            get;
            set;
        }

        public bool IsInitialized
        {
            get;
            set;
        }

        /// <summary>
        /// Writes the title field directly, so construction raises no change notification; sourceId
        /// is -1 when not given.
        /// </summary>
        public NavigationStep(string sourceUri, string title = null, long sourceId = -1, object viewModel = null)
        {
            _title = title;
            _viewModel = viewModel;
            SourceUri = sourceUri;
            SourceId = sourceId;
        }

        /// <summary>
        /// Copies flags, texts, user data and source identity, raising notifications for the first
        /// four. The view model, source element, UserManualName and IsInitialized are not copied
        /// and start unset.
        /// </summary>
        public NavigationStep(INavigationStep step)
        {            
            IsEnabled = step.IsEnabled;
            IsHidden = step.IsHidden;
            Title = step.Title;
            ToolTip = step.ToolTip;
            UserData = step.UserData;
            SourceUri = step.SourceUri;
            SourceId = step.SourceId;
        }
    }
}
