/*
 * Keeps a package list that grows on demand. Find returns the package with a given name or adds a
 * new entry for it, so recording an installed version, installing or uninstalling an unknown name
 * creates the entry first. Both dialogs open modally over the main window and return their result.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Commands.Models;
using Commands.UI;
using Rhino.UI;

namespace Commands.ViewModels
{
  public class PackageManagerViewModel : ViewModel
  {
    public ObservableCollection<PackageInformation> Packages { get; } = new ObservableCollection<PackageInformation>();

    PackageInformation Find(string name)
    {
      var package = Packages.FirstOrDefault(p => p.Name == name);
      if (package == null)
        Packages.Add(package = new PackageInformation { Name = name });
      return package;
    }

    public void UpdateNewlyInstalledPackage(string name, string version)
    {
      Find(name).InstalledVersion = version;
      RaisePropertyChanged(() => Packages);
    }

    /// <summary>Opens the install dialog of the package; version null means the newest.</summary>
    public bool ShowInstallDialog(string name, string version)
    {
      var package = Find(name);
      package.SelectedVersion = version == null ? null : new PackageVersion { Number = version };
      return new InstallDialog(this, package).ShowModal(RhinoEtoApp.MainWindow);
    }

    public bool ShowUninstallDialog(string name) => new UninstallDialog(this, Find(name)).ShowModal(RhinoEtoApp.MainWindow);
  }
}
