using System;

internal static class RhinoBuildConstants
{
    /// <summary>
    /// These strings restate MAJOR_VERSION and MINOR_VERSION as text, so change them together.
    /// </summary>
    public const string
        VERSION_STRING = "7.25.22313.11002"
    ,   MAJOR_MINOR_VERSION_STRING = "7.25"
    ,   MAJOR_VERSION_STRING = "7"
    ;

    public const int
        MAJOR_VERSION = 7
    ,   MINOR_VERSION = 25
    ,   YEAR = 2022
    ,   MONTH = 11
    ,   DAY_OF_MONTH = 9
    ,   HOUR = 11
    ,   MINUTE = 0
    ;

    public const bool
        PRE_RELEASE = false
    ,   USE_COMMERCIAL_LICENSE = true
    ;

    // From: http://msdn.microsoft.com/en-us/library/ms233843.aspx
    //
    // You receive a set of registry parameters created for you by the update installer. Parameters such as where your 
    // application stores user settings or the full path and file name of your executable. These values are stored 
    // under HKEY_CURRENT_USER\Software\YourCompany\YourApplication. You can add what you want under this key.
    //
    // See: RhinoApp.SettingsFilePath
    public static string RegistryRoot
    {
      // The key is built from MAJOR_VERSION alone, so version 7 gives "...\Rhinoceros\7.0" and
      // every minor release shares one settings location.
      get { return string.Format(@"Software\TelteRa\Rhinoceros\{0}.0", MAJOR_VERSION); }
    }

    /// <summary>
    /// Guid cannot be const, so static readonly is used instead.
    /// </summary>
    public static readonly Guid
        LICENSE_GUID_V6_COMMERCIAL = new Guid("55500D41-3A41-4474-99B3-684032A4F4DF")
    ,   LICENSE_GUID_V7_COMMERCIAL = new Guid("59FF75C9-9C71-4EF8-A290-6B590F3FC63A")
    ,   LICENSE_GUID_V6_WIP = new Guid("06BB1079-5A56-47A1-AD6D-0B45183D894B")
    ;

    /// <summary>
    /// These aliases must track MAJOR_VERSION; moving to a new major version means repointing both.
    /// </summary>
    public static readonly Guid
        LICENSE_GUID_THIS_VERSION = LICENSE_GUID_V7_COMMERCIAL
    ,   LICENSE_GUID_PREV_VERSION = LICENSE_GUID_V6_COMMERCIAL
    ;

    public const string GoogleAnalyticsRhinoTrackingID = "<GOOGLE_ANALYTICS_TRACKING_ID>";
}
