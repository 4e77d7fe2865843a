/*
 * Build-time constants: version numbers and flags, a registry root path built from the major
 * version, and license GUIDs used to tell this version's license from the previous one's.
 */
using System;

namespace Commands
{
  internal static class RhinoBuildConstants
  {
    public const string VERSION_STRING = "7.25.22313.11002";
    public const string MAJOR_MINOR_VERSION_STRING = "7.25";
    public const string MAJOR_VERSION_STRING = "7";
    public const int MAJOR_VERSION = 7;
    public const int MINOR_VERSION = 25;
    public const int YEAR = 2022;
    public const int MONTH = 11;
    public const int DAY_OF_MONTH = 9;
    public const int HOUR = 11;
    public const int MINUTE = 0;
    public const bool PRE_RELEASE = false;
    public const bool USE_COMMERCIAL_LICENSE = true;
    public const string GoogleAnalyticsRhinoTrackingID = "UA-000000-0";

    /// <summary>
    /// Rebuilt from MAJOR_VERSION on every read, so it follows any change to that constant.
    /// </summary>
    public static string RegistryRoot
    {
      // With MAJOR_VERSION 7 this gives "Software\TelteRa\Rhinoceros\7.0".
      get { return string.Format("Software\\TelteRa\\Rhinoceros\\{0}.0", MAJOR_VERSION); }
    }

    public static readonly Guid LICENSE_GUID_V6_COMMERCIAL = new Guid("55500D41-3A41-4474-99B3-684032A4F4DF");
    public static readonly Guid LICENSE_GUID_V7_COMMERCIAL = new Guid("59FF75C9-9C71-4EF8-A290-6B590F3FC63A");
    public static readonly Guid LICENSE_GUID_V6_WIP = new Guid("06BB1079-5A56-47A1-AD6D-0B45183D894B");
    /// <summary>
    /// These two aliases pick which commercial GUIDs count as current and previous; moving to
    /// another license means re-pointing only these.
    /// </summary>
    public static readonly Guid LICENSE_GUID_THIS_VERSION = LICENSE_GUID_V7_COMMERCIAL;
    public static readonly Guid LICENSE_GUID_PREV_VERSION = LICENSE_GUID_V6_COMMERCIAL;
  }
}
