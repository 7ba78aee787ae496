/*
 * Base for models that notify bindings of property changes; subclasses call OnPropertyChanged with
 * the changed property's name.
 */
using System.ComponentModel;

namespace TalriZa.Models
{
  public abstract class ModelBase : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
    {
      var handler = PropertyChanged;
      if (handler != null)
        handler(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
