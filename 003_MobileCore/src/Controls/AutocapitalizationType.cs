namespace Mobile.Core.Controls
{
    /// <summary>
    /// Text autocapitalization modes, from none through characters, words and sentences.
    /// </summary>
    public enum AutocapitalizationType
    {
        None = 0,
        Characters = 1,
        Words = 2,
        Sentences = 3
    }
}
