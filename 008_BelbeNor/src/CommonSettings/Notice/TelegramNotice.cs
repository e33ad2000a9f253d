/*
 * Holds the settings for sending notices through a Telegram bot: the bot token, the target chat
 * id, a user name, a last id value, and an optional proxy given by address, port, login and
 * password. Each setter stores only a changed value and raises a notification with the property
 * name. All nine values are written by GetObjectData and read back under the same names by the
 * streaming constructor, so adding a setting means changing both.
 */
using System;
using System.Runtime.Serialization;

namespace BelbeNor.CommonSettings.Notice;

[Serializable]
public class TelegramNotice : ViewModelBase, ISerializable
{
 
    /// <summary>
    /// Token
    /// </summary>

    private string _token;

    /// <summary>
    /// ChatId
    /// </summary>
    private string _chatId;
    

    /// <summary>
    /// Имя пользователя
    /// </summary>
    private string _nameUser;

    /// <summary>
    /// Последнее значение Id
    /// </summary>
    private int _lastId;


    /// <summary>
    /// Использование прокси
    /// </summary>
    private bool _useProxy;
    
    /// <summary>
    /// IP адрес прокси сервера
    /// </summary>
    private string _ip;

    /// <summary>
    /// Порт прокси сервера
    /// </summary>
    private string _port;

    /// <summary>
    /// Логин
    /// </summary>
    private string _login;

    /// <summary>
    ///пароль
    /// </summary>
    private string _password;


    public string Token
    {
        get => _token;
        set
        {
            if (_token != value)
            {
                _token = value;
                RaisePropertyChanged("Token");
            }
        }
    }
    public string ChatId
    {
        get => _chatId;
        set
        {
            if (_chatId != value)
            {
                _chatId = value;
                RaisePropertyChanged("ChatId");
            }
        }
    }
    
    public string NameUser
    {
        get => _nameUser;
        set
        {
            if (_nameUser != value)
            {
                _nameUser = value;
                RaisePropertyChanged("NameUser");
            }
        }
    }
    
    /// <summary>
    /// Stored as an int and persisted with GetInt32. The setter compares exactly, so writing the
    /// same id again raises nothing.
    /// </summary>
    public int LastId
    {
        get => _lastId;
        set
        {
            if (_lastId != value)
            {
                _lastId = value;
                RaisePropertyChanged("LastId");
            }
        }
    }

    /// <summary>
    /// Only a flag: the proxy address, port and credentials are kept and saved whether it is on or
    /// off.
    /// </summary>
    public bool UseProxy
    {
        get => _useProxy;
        set
        {
            if (_useProxy != value)
            {
                _useProxy = value;
                RaisePropertyChanged("UseProxy");
            }
        }
    }
    
    public string Ip
    {
        get => _ip;
        set
        {
            if (_ip != value)
            {
                _ip = value;
                RaisePropertyChanged("Ip");
            }
        }
    }
    /// <summary>
    /// Port is a string, so this class enforces no numeric range; any text given is stored and
    /// saved.
    /// </summary>
    public string Port
    {
        get => _port;
        set
        {
            if (_port != value)
            {
                _port = value;
                RaisePropertyChanged("Port");
            }
        }
    }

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

    
    
    
    /// <summary>
    /// Leaves every string null, LastId at 0 and UseProxy false.
    /// </summary>
    public TelegramNotice()
    {
    }

    public TelegramNotice(SerializationInfo info, StreamingContext context)
    {
        // SerializationInfo looks values up by key, so read order does not matter to it. A key
        // absent from the stored data makes the matching Get call throw.
        Token = info.GetString("Token");
        ChatId = info.GetString("ChatId");
        NameUser = info.GetString("NameUser");
        LastId = info.GetInt32("LastId");
        // UseProxy is read before the proxy fields, but no setter here depends on another, so the
        // order only affects the sequence of notifications.
        UseProxy = info.GetBoolean("UseProxy");
        Ip = info.GetString("Ip");
        Port = info.GetString("Port");
        Login = info.GetString("Login");
        Password = info.GetString("Password");
    }
    
   
    /// <summary>
    /// Сериализация объекта
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("Token", Token);
        info.AddValue("ChatId", ChatId);
        info.AddValue("NameUser", NameUser);
        info.AddValue("LastId", LastId);
        info.AddValue("UseProxy", UseProxy);
        info.AddValue("Ip", Ip);
        info.AddValue("Port", Port);
        info.AddValue("Login", Login);
        info.AddValue("Password", Password);
    }
}
