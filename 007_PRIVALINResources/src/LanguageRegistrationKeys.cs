namespace PRIVALIN.Resources;

/// <summary>
/// Ключи перевода для форм об авторизации и регистрации
/// </summary>
public static class LanguageRegistrationKeys
{
    /// <summary>
    /// Регистрация
    /// </summary>
    public static readonly string BtnRegtistrationKey = "LRKBtnRegtistrationKey";
    /// <summary>
    /// Уже зарегистрирован
    /// </summary>
    public static readonly string BtnAlreadyRegtistrationKey = "LRKBtnAlreadyRegtistrationKey";
    /// <summary>
    /// Авторизация
    /// </summary>
    public static readonly string BtnAutorizationnKey = "LRKBtnAutorizationnKey";
    /// <summary>
    /// автоматически авторизоваться при запуске
    /// </summary>
    public static readonly string AutoAutorizationKey = "LRKAutoAutorizationKey";
    /// <summary>
    /// Сохранить логин и пароль
    /// </summary>
    public static readonly string SaveLoginAndPasswordKey = "LRKSaveLoginAndPasswordKey";

    /// <summary>
    /// Email
    /// </summary>
    public static readonly string EmailKey = "LRKEmailKey";
    /// <summary>
    /// Необходим введенный email для авторизации в программе
    /// </summary>
    public static readonly string EmailInfoKey = "LRKEmailInfoKey";
    /// <summary>
    /// Пароль
    /// </summary>
    public static readonly string PasswordKey = "LRKPasswordKey";
    /// <summary>
    /// Применение на ваш страх и риск...
    /// </summary>
    public static readonly string CaptionKey = "LRKCaptionKey";
    /// <summary>
    /// Запрещено присылать письма с содержимым, которое может быть использовано в противозаконных целях. Запрещено использовать сервис в целях торговли кредитными карточками и обмена платежной и конфиденциальной информацией. Любые действия с целью повлиять на рейтинг ресурса ведут к бану IP-адресов в зависимости от масштаба злоупотреблений. Отправляя письмо, вы подтверждаете, что вся информация, предоставленная вами, является верной, и вы законный владелец предоставленных контактных данных.
    /// </summary>
    public static readonly string CaptionInfoKey = "LRKCaptionInfoKey";


    /// <summary>
    /// Необходим логин для начала работы с регистрацией
    /// </summary>
    public static readonly string DialogNeedEmail = "LRKDialogNeedEmail";
    /// <summary>
    /// Авторизация не готова
    /// </summary>
    public static readonly string CaptionAuthorizationNotReady = "LRKCaptionAuthorizationNotReady";
    /// <summary>
    /// Регистрация пройдена! Всем удачи!
    /// </summary>
    public static readonly string DialogRegistrationSuccessfully = "LRKDialogRegistrationSuccessfully";
    /// <summary>
    /// Для авторизации необходимо ввести логин и пароль
    /// </summary>
    public static readonly string DialogNeedEmailandPassword = "LRKDialogNeedEmailandPassword";
    /// <summary>
    /// Ошибка при авторизации. Подробнее...
    /// </summary>
    public static readonly string DialogErrorAuthorization = "LRKDialogErrorAuthorization";
}
