namespace ModulRiskManager.Config
{
    /// <summary>
    /// Имена основных правил риск-менеджера (RiskModel.Name в Conditions робота) и правила по инструменту.
    /// </summary>
    public static class CfgModulRm
    {
        public const string MainRiskDd = "Просадка за день";
        public const string MainRiskProfit = "Прибыль за день";
        public const string MainRiskDefenseProfit = "Защита прибыли";
        public const string MainRiskTrelling = "Трейлинг прибыли";
        public const string MainRiskMoneyOnAccount = "Деньги на счете";
        public const string TypeRuleDecreaseLimit = "Уменьшить лимит";
    }
}
