/*
 * Holds the account data used for SMS notices: login, password, phone number and sender name, all
 * kept as plain strings. Each setter stores only a changed value and raises a notification, and
 * the four strings are written and read back by name through ISerializable.
 */
using System;
using System.Runtime.Serialization;

namespace BelbeNor.CommonSettings.Notice;

[Serializable]
public class SmsSignalNotice : ViewModelBase, ISerializable
{
    /// <summary>
    /// Логин 
    /// </summary>
    private string _login;
    
    /// <summary>
    ///пароль
    /// </summary>
    private string _password;

    /// <summary>
    /// Номер телефона
    /// </summary>
    private string _numberPhone;

    /// <summary>
    /// Имя отправителя
    /// </summary>
    private string _nameSender;

    public string Login
    {
        get => _login;
        set
        {
            if (_login != value)
            {
                _login = value;
                RaisePropertyChanged("Login");
            }
        }
    }

    public string Password
    {
        get => _password;
        set
        {
            if (_password != value)
            {
                _password = value;
                RaisePropertyChanged("Password");
            }
        }
    }

    public string NumberPhone
    {
        get => _numberPhone;
        set
        {
            if (_numberPhone != value)
            {
                _numberPhone = value;
                RaisePropertyChanged("NumberPhone");
            }
        }
    }

    public string NameSender
    {
        get => _nameSender;
        set
        {
            if (_nameSender != value)
            {
                _nameSender = value;
                RaisePropertyChanged("NameSender");
            }
        }
    }

    /// <summary>
    /// All four strings stay null until they are set, and GetObjectData then writes them as null
    /// values.
    /// </summary>
    public SmsSignalNotice()
    {
    }
    
    public SmsSignalNotice(SerializationInfo info, StreamingContext context)
    {
        // Each key must be present in the stored data; if one is absent, SerializationInfo throws.
        Login = info.GetString("Login");
        Password = info.GetString("Password");
        NumberPhone = info.GetString("NumberPhone");
        NameSender = info.GetString("NameSender");
    }
    
   
    /// <summary>
    /// Сериализация объекта
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // Values are written exactly as they were set; the phone number and sender name are not
        // reshaped here.
        info.AddValue("Login", Login);
        info.AddValue("Password", Password);
        info.AddValue("NumberPhone", NumberPhone);
        info.AddValue("NameSender", NameSender);
    }
}
