using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace TalriZa.ViewModels
{
    /// <summary>
    /// Base of the application's view models: change notification for the views' bindings and the
    /// always-true predicates its commands are created with.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Property Changed

        /// <summary>
        /// Raises PropertyChanged for the named property; an empty name tells the view that every
        /// property changed.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises PropertyChanged for the property the expression reads, e.g. () => IsBackupOn.
        /// </summary>
        public void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            OnPropertyChanged(GetPropertyName(propertyExpression));
        }

        public void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        public void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            OnPropertyChanged(GetPropertyName(propertyExpression));
        }

        /// <summary>
        /// The name of the property the expression reads. Throws when the expression reads no
        /// member, since a wrong name would silently break the binding.
        /// </summary>
        public string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }

            MemberExpression member = propertyExpression.Body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression must read a property.", "propertyExpression");
            }

            return member.Member.Name;
        }

        #endregion

        #region Command predicates

        /// <summary>
        /// The predicate of commands that may always run.
        /// </summary>
        protected bool CanExcute()
        {
            return true;
        }

        protected bool CanExcute(object parameter)
        {
            return true;
        }

        #endregion
    }
}
