/*
 * Holds one account's ID, Union, Type and Currency strings and five Ml double values as a bindable
 * object. Each setter stores a new value and raises PropertyChanged with the property's name only
 * when that value differs from the stored one, so repeating an assignment produces no event.
 */
using System.ComponentModel;

namespace Adapter.TransaqConnector.Model.BaseTransaqCalss;

public class ClientAccount : INotifyPropertyChanged
{
    #region Implementation of INotifyPropertyChanged

    /// <summary>
    /// Stays null until a handler subscribes. Each setter writes its field before raising this
    /// event, so a handler that reads the property sees the new value.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    #endregion

    #region Properties

    string _id;
    public string ID
    {
        get => _id;
        set
        {
            // String != compares contents, not references, so an equal string built elsewhere
            // raises nothing. Null and empty count as different values.
            if (_id != value)
            {
                _id = value;
                RaisePropertyChanged("ID");
            }
        }
    }
    
    string _union;
    public string Union
    {
        get => _union;
        set
        {
            if (_union != value)
            {
                _union = value;
                RaisePropertyChanged("Union");
            }
        }
    }
    
    string _type;
    public string Type
    {
        get => _type;
        set
        {
            if (_type != value)
            {
                _type = value;
                RaisePropertyChanged("Type");
            }
        }
    }
    
    string _currency;
    public string Currency
    {
        get => _currency;
        set
        {
            if (_currency != value)
            {
                _currency = value;
                RaisePropertyChanged("Currency");
            }
        }
    }
    
    double _mlInterday = default;
    public double MlInterday
    {
        get => _mlInterday;
        set
        {
            // This is an exact double comparison, so any difference notifies. Because NaN != NaN
            // is true, assigning NaN raises MlInterday every time, even when NaN is already
            // stored.
            if (_mlInterday != value)
            {
                _mlInterday = value;
                RaisePropertyChanged("MlInterday");
            }
        }
    }
    
    double _mlOverNight = default;
    public double MlOverNight
    {
        get => _mlOverNight;
        set
        {
            if (_mlOverNight != value)
            {
                _mlOverNight = value;
                RaisePropertyChanged("MlOverNight");
            }
        }
    }
    
    double _mlRestrict = default;
    public double MlRestrict
    {
        get => _mlRestrict;
        set
        {
            if (_mlRestrict != value)
            {
                _mlRestrict = value;
                RaisePropertyChanged("MlRestrict");
            }
        }
    }
    
    double _mlCall = default;
    public double MlCall
    {
        get => _mlCall;
        set
        {
            if (_mlCall != value)
            {
                _mlCall = value;
                RaisePropertyChanged("MlCall");
            }
        }
    }
	
    double _mlClose = default;
    public double MlClose
    {
        get => _mlClose;
        set
        {
            if (_mlClose != value)
            {
                _mlClose = value;
                RaisePropertyChanged("MlClose");
            }
        }
    }
	
    #endregion
	
    /// <summary>
    /// With no subscribers the null-conditional call does nothing. The string passed must match the
    /// property name exactly, because listeners compare against it.
    /// </summary>
    protected void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}
