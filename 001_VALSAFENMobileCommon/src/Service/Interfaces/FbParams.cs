namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    /// <summary>
    /// Layout values of the top feature bar.
    /// </summary>
    public class FbParams
    {
    }
}
