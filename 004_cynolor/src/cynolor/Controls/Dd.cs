namespace cynolor.Controls
{
    /// <summary>
    /// Логин и пароль, введённые в окне регистрации: их отправляют запросы к серверу аккаунтов.
    /// </summary>
    public static class Dd
    {
        public static string Login { get; set; }

        public static string Pas { get; set; }
    }
}
