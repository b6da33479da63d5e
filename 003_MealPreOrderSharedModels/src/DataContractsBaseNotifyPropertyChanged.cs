using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    /// <summary>
    /// Base for serializable models that must notify bindings. The event is a field-like event, so
    /// it goes through binary serialization with its handlers unless it is excluded.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DataContractsBaseNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name when no argument is given. The
        /// subclasses in these files pass the name explicitly, so renaming a property means
        /// updating that string as well.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
