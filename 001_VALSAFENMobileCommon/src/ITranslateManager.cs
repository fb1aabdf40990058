namespace VALSAFEN.Mobile.Common
{
    /// <summary>
    /// Looks up the text of a resource key.
    /// </summary>
    public interface ITranslateManager
    {
        string Translate(string key);
    }
}
