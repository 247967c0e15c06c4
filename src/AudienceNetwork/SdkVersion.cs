namespace AudienceNetwork
{
  /// <summary>
  /// SDK version global settings.
  /// </summary>
  public class SdkVersion
  {
    /// <summary>
    /// Current version of the Audience Network SDK.
    /// </summary>
    public static string Build
    {
      // Fixed literal; nothing in this class reads it at runtime.
      get { return "4.22.0"; }
    }
  }
}
