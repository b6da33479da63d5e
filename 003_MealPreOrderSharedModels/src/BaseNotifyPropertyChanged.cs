using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MealPreOrder.Shared.Models
{
    /// <summary>
    /// Base for models that must notify bindings. Unlike DataContractsBaseNotifyPropertyChanged it has
    /// no [DataContract], so JSON stores every public member of UserDataModel and ConfigDataModel.
    /// </summary>
    [Serializable]
    public class BaseNotifyPropertyChanged : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
