using System.Collections.ObjectModel;

namespace BelbeNor
{
    /// <summary>
    /// A list the views observe.
    /// </summary>
    public class ObservableList<T> : ObservableCollection<T>
    {
    }
}
