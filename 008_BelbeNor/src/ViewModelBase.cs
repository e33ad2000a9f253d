using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BelbeNor
{
    /// <summary>
    /// Base of the models the views bind to: raises PropertyChanged for the named property.
    /// </summary>
    [Serializable]
    public class ViewModelBase : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
