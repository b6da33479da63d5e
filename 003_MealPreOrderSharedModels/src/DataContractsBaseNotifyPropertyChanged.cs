using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    /// <summary>
    /// Base for serializable models that must notify bindings. The event's field is left out of
    /// binary serialization, so its handlers are not serialized with the model.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DataContractsBaseNotifyPropertyChanged : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name when no argument is given. Where a
        /// subclass passes the name explicitly, renaming a property means updating that string as
        /// well.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
