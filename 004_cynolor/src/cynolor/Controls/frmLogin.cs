namespace cynolor.Controls
{
    public static class frmLogin
    {
        /// <summary>
        /// Раздел реестра, где клиент лицензий хранит сохранённую лицензию (значение "Translate").
        /// </summary>
        public static string RegPath = @"HKEY_CURRENT_USER\Software\cynolor";
    }
}
