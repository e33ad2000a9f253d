namespace cynolor.Controls.sourse
{
    /// <summary>
    /// Документ лицензии: оборудование, к которому она привязана, последняя сессия, срок работы без сети и окончание.
    /// </summary>
    public class License
    {
        public string Hdd { get; set; }
        public string Cpu { get; set; }
        public string Bios { get; set; }
        public string Motherboard { get; set; }
        public int LastSession { get; set; }
        public int OfflineTerm { get; set; }
        public string EndDateString { get; set; }
    }

    /// <summary>
    /// Сервер требует активировать лицензию (код ошибки 2).
    /// </summary>
    public class NeedLicenseActivation : Exception
    {
        public NeedLicenseActivation(string message) : base(message) { }
    }
}
