/*
 * Runs the package install and uninstall dialogs against a throw-away package source, typing a
 * line such as Install as the dialog's input through Host.Run. Each test instance points YakClient
 * at a new temporary folder holding package Foo in versions 1.0.0 and 1.2.0. Each version has 100
 * files whose text is the version, so reading one installed file tells which version was copied.
 * The tests check the installed folder, the dialog's Result and output, and what the view model
 * records.
 */
using System;
using System.IO;
using System.Linq;
using Commands;
using Commands.Models;
using Commands.UI;
using Commands.ViewModels;
using Eto.Forms;
using Rhino.PlugIns;
using Xunit;
using Yak;

namespace Tests
{
  public class PackageTests
  {
    readonly PackageManagerViewModel viewModel = new PackageManagerViewModel();

    public PackageTests()
    {
      Host.Start();
      // A new Guid folder per test keeps one test's installs out of another's. xUnit builds a new
      // instance, and so runs this constructor, for each test.
      string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
      YakClient.SourceFolder = Path.Combine(root, "source");
      YakClient.PackagesFolder = Path.Combine(root, "packages");
      foreach (string version in new[] { "1.0.0", "1.2.0" })
      {
        Directory.CreateDirectory(Path.Combine(YakClient.SourceFolder, "Foo", version, "sub"));
        for (int i = 0; i < 100; i++)
          File.WriteAllText(Path.Combine(YakClient.SourceFolder, "Foo", version, "sub", $"{i}.txt"), version);
      }
    }

    string Installed(string name) => Path.Combine(YakClient.PackagesFolder, name);

    /// <summary>
    /// Shows the dialog modally inside Host.Run, so the given text is its console input and the
    /// returned output is what it printed.
    /// </summary>
    static string Show(Dialog<bool> dialog, string input) => Host.Run(input + "\n", () => dialog.ShowModal());

    /// <summary>
    /// A null version leaves SelectedVersion null, which the tests below use to install the newest
    /// version, 1.2.0.
    /// </summary>
    InstallDialog Install(string name, string version) =>
      new InstallDialog(viewModel, new PackageInformation { Name = name, SelectedVersion = version == null ? null : new PackageVersion { Number = version } });

    [Fact]
    public void InstallCopiesThePackageAndRecordsIt()
    {
      var dialog = Install("Foo", "1.0.0");
      string output = Show(dialog, "Install");
      Assert.Equal("1.0.0", File.ReadAllText(Path.Combine(Installed("Foo"), "sub", "99.txt")));
      Assert.Equal(100, dialog.Children.OfType<ProgressBar>().Single().Value);
      Assert.Contains("Install finished.", output);
      Assert.True(dialog.Result);
      Assert.Equal("1.0.0", viewModel.Packages.Single(p => p.Name == "Foo").InstalledVersion);

      // No version is given, so the newest, 1.2.0, replaces 1.0.0, and file 0.txt now holds
      // "1.2.0".
      Show(Install("Foo", null), "Install");
      Assert.Equal("1.2.0", File.ReadAllText(Path.Combine(Installed("Foo"), "sub", "0.txt")));
    }

    [Fact]
    public void InstallOfWhatTheSourceLacksShowsTheError()
    {
      var dialog = Install("Foo", "9.9");
      string output = Show(dialog, "Install");
      Assert.Contains("Version 9.9 of package \"Foo\" not found", output);
      Assert.False(dialog.Result);
      Assert.Empty(viewModel.Packages);
      output = Show(Install("Bar", null), "Install");
      Assert.Contains("Package \"Bar\" not found", output);
      Assert.DoesNotContain("Install finished.", output);
      Assert.False(Directory.Exists(Installed("Bar")));
    }

    /// <summary>
    /// Presses Cancel as soon as the base click handler has returned, so the install is stopped
    /// while it runs.
    /// </summary>
    class CancelledInstall : InstallDialog
    {
      public CancelledInstall(PackageManagerViewModel pmvm, PackageInformation pi) : base(pmvm, pi) { }

      public override void Default_Click(object sender, EventArgs args)
      {
        base.Default_Click(sender, args);
        AbortButton.PerformClick();
      }
    }

    [Fact]
    public void CancelDuringInstallStopsIt()
    {
      string output = Show(new CancelledInstall(viewModel, new PackageInformation { Name = "Foo" }), "Install");
      Assert.Contains("cancelled", output);
      Assert.False(Directory.Exists(Installed("Foo")));
    }

    [Fact]
    public void UninstallMarksThePackageAndTheNextLoadRemovesIt()
    {
      Show(Install("Foo", null), "Install");
      var dialog = new UninstallDialog(viewModel, new PackageInformation { Name = "Foo" });
      Assert.Contains("Uninstall finished.", Show(dialog, "Uninstall"));
      Assert.True(dialog.Result);
      Assert.True(Directory.Exists(Installed("Foo")));
      // Uninstall only marks the folder, which the assert above shows still exists. This cleanup
      // is the step that deletes it.
      PackageManager.CleanUpUninstalledPackages();
      Assert.False(Directory.Exists(Installed("Foo")));

      dialog = new UninstallDialog(viewModel, new PackageInformation { Name = "Foo" });
      string output = Show(dialog, "Uninstall");
      Assert.Contains("Package not removed because it isn't installed.", output);
      Assert.DoesNotContain("Uninstall finished.", output);
      Assert.False(dialog.Result);
    }

    [Fact]
    public void UnknownPlugInDataAndPackageLinksOpenTheDialogs()
    {
      // Writes the text of a new random Guid, the name Foo and a zero int, so the id matches no
      // plug-in. Open then offers Foo with an empty version, printed as "Foo ()".
      string path = Path.GetTempFileName();
      using (var writer = new BinaryWriter(File.Create(path)))
      {
        writer.Write(Guid.NewGuid().ToString());
        writer.Write("Foo");
        writer.Write(0);
      }
      string output = Host.Run($"Open {path}\nInstall\n");
      Assert.Contains("Foo ()", output);
      Assert.Contains("Install finished.", output);
      output = Host.Run("OpenUrl app://package/uninstall/Foo\nUninstall\nOpenUrl app://package/install/Foo/1.0.0\n\n");
      Assert.Contains("Uninstall finished.", output);
      Assert.Contains("Foo (1.0.0)", output);
      Assert.Contains("Not handled: app://other", Host.Run("OpenUrl app://other\n"));
    }
  }
}
