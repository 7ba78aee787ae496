using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace TalriZa.GlobalOptions.ViewModels
{
    /// <summary>
    /// Base of the view models of the option pages: each loads its settings into its properties and
    /// saves them back when the options window is confirmed.
    /// </summary>
    public abstract class GlobalOptionViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Reads the page's settings into its properties; false when they could not be read.
        /// </summary>
        public abstract bool LoadData();

        /// <summary>
        /// Writes the page's properties to the settings; false when they could not be written.
        /// </summary>
        public abstract bool SaveData();

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises PropertyChanged for the property the expression reads, e.g. () => this.PortText.
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            MemberExpression member = propertyExpression.Body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression must read a property.", "propertyExpression");
            }

            OnPropertyChanged(member.Member.Name);
        }

        /// <summary>
        /// The pages' commands can always run.
        /// </summary>
        protected bool CanExcute(object parameter)
        {
            return true;
        }
    }
}
