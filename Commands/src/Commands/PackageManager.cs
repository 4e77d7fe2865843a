using System.IO;
using Commands.ViewModels;
using Rhino;
using Yak;

namespace Commands
{
  static class PackageManager
  {
    /// <summary>Removes the files of the packages that were uninstalled before this load.</summary>
    public static void CleanUpUninstalledPackages()
    {
      if (!Directory.Exists(YakClient.PackagesFolder))
        return;
      foreach (string folder in Directory.GetDirectories(YakClient.PackagesFolder))
      {
        if (File.Exists(Path.Combine(folder, YakClient.UninstalledMarker)))
          Directory.Delete(folder, true);
      }
    }

    /// <summary>Offers the package of a plug-in whose data an opened document holds while it isn't loaded.</summary>
    public static void RegisterUnknownPlugInDataEventHandler()
    {
      RhinoDoc.UnknownPlugInData -= OnUnknownPlugInData;
      RhinoDoc.UnknownPlugInData += OnUnknownPlugInData;
    }

    static void OnUnknownPlugInData(object sender, UnknownPlugInDataEventArgs e)
    {
      RhinoApp.WriteLine($"This document holds data of the plug-in \"{e.PlugInName}\", which is not loaded.");
      new PackageManagerViewModel().ShowInstallDialog(e.PlugInName, null);
    }
  }
}
