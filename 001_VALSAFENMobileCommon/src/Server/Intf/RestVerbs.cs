/*
 * Holds the HTTP method names as string constants for request code.
 */
namespace VALSAFEN.Mobile.Common.Server.Intf
{
  public class RestVerbs
  {
    public const string Get = "GET";
    public const string Post = "POST";
    public const string Put = "PUT";
    public const string Delete = "DELETE";
  }
}
