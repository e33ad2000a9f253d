namespace PRIVALIN.Resources;

/// <summary>
/// Ключи перевода для License
/// </summary>
public static class LanguageLicenseKeys
{
    #region GetLicenseCodeForm Form

    /// <summary>
    /// Программа не зарегистрирована
    /// </summary>
    public static readonly string ProgramIsNotRegisteredKey = "LLKProgramIsNotRegisteredKey";
    /// <summary>
    /// Не удалось проверить лицензию
    /// </summary>
    public static readonly string ProgramIsNotRegisteredInfoKey = "LLKProgramIsNotRegisteredInfoKey";
    /// <summary>
    /// Необходимо зарегистрировать.
    /// </summary>
    public static readonly string NeedRegisterKey = "LLKNeedRegisterKey";
    /// <summary>
    /// Ваш серийный номер
    /// </summary>
    public static readonly string ActivationLicenseCodeKey = "LLKActivationLicenseCodeKey";
    /// <summary>
    /// Ввести код
    /// </summary>
    public static readonly string AddCodeActivationKey = "LLKAddCodeActivationKey";
    /// <summary>
    /// Сообщение: Необходимо ввести серийный номер
    /// </summary>
    public static readonly string DialogNeedLicenseCodeKey = "LLKDialogNeedLicenseCodeKey";
    /// <summary>
    /// Регистрация кода.
    /// </summary>
    public static readonly string RegisteringCodeKey = "LLKRegisteringCodeKey";
    /// <summary>
    /// Код успешно прошел регистрацию!
    /// </summary>
    public static readonly string DialogLicenseCodeSuccessfulKey = "LLKDialogLicenseCodeSuccessfulKey";
    #endregion

    #region AutoFormButtonContainerVM

    /// <summary>
    /// Сообщение: Статистика не проверена...
    /// </summary>
    public static readonly string DialogNotCheckLicenseKey = "LLKDialogNotCheckLicenseKey";

    /// <summary>
    /// Демо версия
    /// </summary>
    public static readonly string DialogDemoVersionKey = "LLKDialogDemoVersionKey";
    /// <summary>
    /// Лицензирован по ключу
    /// </summary>
    public static readonly string DialogLicenseKey = "LLKDialogLicenseKey";
    /// <summary>
    /// Лицензирован по тарифу
    /// </summary>
    public static readonly string DialogByTariffKey = "LLKDialogByTariffKey";
    /// <summary>
    /// Демо Версия. Действие истекает через 3 дня
    /// </summary>
    public static readonly string DialogEndAfter3DaysKey = "LLKDialogEndAfter3DaysKey";
    /// <summary>
    /// Демо Версия. Действие истекает через 2 дня
    /// </summary>
    public static readonly string DialogEndAfter2DaysKey = "LLKDialogEndAfter2DaysKey";
    /// <summary>
    ///  демо-режим. Действие истекает через 1 день
    /// </summary>
    public static readonly string DialogEndAfter1DayKey = "LLKDialogEndAfter1DayKey";
    /// <summary>
    /// Последний день работы с демо версией
    /// </summary>
    public static readonly string DialogWorkLastDayKey = "LLKDialogWorkLastDayKey";
    /// <summary>
    /// Период автоматической авторизации еще не закончен
    /// </summary>
    public static readonly string DialogAutohorizationNotEndKey = "LLKDialogAutohorizationNotEndKey";
    /// <summary>
    /// Неожиданная ошибка проверки лицензии.
    /// </summary>
    public static readonly string DialogCheckLicenseKey = "LLKDialogCheckLicenseKey";
    /// <summary>
    /// Не удалось пройти авторизацию.
    /// </summary>
    public static readonly string DialogFaildToPassAuthorizationKey = "LLKDialogFaildToPassAuthorizationKey";
    /// <summary>
    /// Сообщение: Тариф
    /// </summary>
    public static readonly string DialogTariffKey = "LLKDialogTariffKey";
    /// <summary>
    /// Демо-тариф
    /// </summary>
    public static readonly string DialogDemoTariffKey = "LLKDialogDemoTariffKey";
    /// <summary>
    /// до
    /// </summary>
    public static readonly string DialogToKey = "LLKDialogToKey";
    /// <summary>
    /// активирован до
    /// </summary>
    public static readonly string DialogCurrentDemoTariffToKey = "LLKDialogCurrentDemoTariffToKey";
    /// <summary>
    /// Доступен
    /// </summary>
    public static readonly string DialogCurrentTariffKey = "LLKDialogCurrentTariffKey";
    /// <summary>
    /// Не удалось подключиться к серверу
    /// </summary>
    public static readonly string DialogNotNetConnectionKey = "LLKDialogNotNetConnectionKey";
    /// <summary>
    /// Не удалось проверить лицензию
    /// </summary>
    public static readonly string DialogFaildToCheckLicenseKey = "LLKDialogFaildToCheckLicenseKey";
    /// <summary>
    /// Ошибка!проверки лицензии..
    /// </summary>
    public static readonly string DialogErrroToCheckLicenseKey = "LLKDialogErrroToCheckLicenseKey";
    /// <summary>
    /// Приложение не зарегистрированно. Некоторое функции будут недоступны...
    /// </summary>
    public static readonly string DialogApplicationNotRegisteredKey = "LLKDialogApplicationNotRegisteredKey";
    #endregion
}
