namespace PM1610.wrap
{
    /// <summary>
    /// The device's language (ConfigureParams.SELECTED_LANG: 0 English, 3 Russian).
    /// </summary>
    public enum LanguageCode
    {
        English = 0,
        German = 1,
        Japan = 2,
        Russian = 3,
        Turkish = 4
    }
}
