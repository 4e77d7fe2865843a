/*
 * Handles a URL from the named parameters when its host is "package", opening the package
 * manager's install or uninstall dialog. It writes the outcome back as "handled" on every call.
 */
using System;
using Commands.ViewModels;
using Rhino.Runtime;

namespace Commands
{
  static class ProtocolHandler
  {
    /// <summary>
    /// Handles package links, "scheme://package/install/name[/version]" and
    /// "scheme://package/uninstall/name"; sets "handled" to false for any other "url".
    /// </summary>
    public static void HandleProtocolUrl(object sender, NamedParametersEventArgs args)
    {
      bool handled = false;
      if (args.TryGetString("url", out string url) && Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && uri.Host == "package")
      {
        string[] parts = uri.AbsolutePath.Trim('/').Split('/');
        // Install needs at least two path parts and ignores any after the version, while uninstall
        // needs exactly two. For example, /install/foo/1.2 gives the name foo and the version 1.2.
        handled = parts.Length >= 2 && (parts[0] == "install" || parts.Length == 2 && parts[0] == "uninstall");
        string name = handled ? Uri.UnescapeDataString(parts[1]) : null;
        if (handled && parts[0] == "install")
          new PackageManagerViewModel().ShowInstallDialog(name, parts.Length > 2 ? parts[2] : null);
        else if (handled)
          new PackageManagerViewModel().ShowUninstallDialog(name);
      }
      args.Set("handled", handled);
    }
  }
}
