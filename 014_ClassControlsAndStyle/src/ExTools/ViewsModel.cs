namespace ClassControlsAndStyle.ExTools
{
    /// <summary>
    /// Языки в порядке LanguageModel.Languages: значение равно индексу языка.
    /// </summary>
    public enum ViewsModel
    {
        Russian = 0,
        English = 1
    }
}
