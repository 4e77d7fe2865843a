// Replacement of the package client: packages come from a local source folder holding
// <name>/<version>/<files>, and are installed into a local packages folder.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Yak
{
  public class YakClient
  {
    static readonly string home = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".yak");

    /// <summary>Where packages come from: the YAK_SOURCE setting, else a folder under the user's.</summary>
    public static string SourceFolder { get; set; } = Environment.GetEnvironmentVariable("YAK_SOURCE") ?? Path.Combine(home, "source");
    public static string PackagesFolder { get; set; } = Environment.GetEnvironmentVariable("YAK_PACKAGES") ?? Path.Combine(home, "packages");
    /// <summary>The marker file of a package that is uninstalled and whose files go at the next load.</summary>
    public const string UninstalledMarker = ".uninstalled";

    public string ErrorString { get; private set; } = string.Empty;

    string Error(string message) => ErrorString = message;

    /// <summary>Copies the version (the newest when none is given) into the packages folder.</summary>
    public Task<string> Install(string name, string version, CancellationToken token, IProgress<float> progress) => Task.Run(() =>
    {
      string versions = Path.Combine(SourceFolder, name);
      if (!Directory.Exists(versions))
        return Error($"Package \"{name}\" not found in {SourceFolder}");
      version = version ?? Directory.GetDirectories(versions).Select(Path.GetFileName)
        .OrderBy(v => Version.TryParse(v, out var parsed) ? parsed : new Version()).LastOrDefault();
      string source = Path.Combine(versions, version ?? string.Empty);
      if (version == null || !Directory.Exists(source))
        return Error($"Version {version} of package \"{name}\" not found");
      string target = Path.Combine(PackagesFolder, name), partial = target + ".partial";
      var files = Directory.GetFiles(source, "*", SearchOption.AllDirectories);
      progress?.Report(0);
      try
      {
        for (int i = 0; i < files.Length; i++)
        {
          token.ThrowIfCancellationRequested();
          string copy = Path.Combine(partial, files[i].Substring(source.Length + 1));
          Directory.CreateDirectory(Path.GetDirectoryName(copy));
          File.Copy(files[i], copy, true);
          progress?.Report((i + 1f) / files.Length);
        }
        token.ThrowIfCancellationRequested();
      }
      catch (OperationCanceledException)
      {
        if (Directory.Exists(partial))
          Directory.Delete(partial, true);
        return Error($"Install of package \"{name}\" cancelled");
      }
      if (Directory.Exists(target))
        Directory.Delete(target, true);
      Directory.CreateDirectory(partial);
      Directory.Move(partial, target);
      return $"Successfully installed package {name} ({version})";
    });

    /// <summary>Marks the installed package as uninstalled; its files go at the next load.</summary>
    public Task<string> Remove(string name, bool allVersions) => Task.Run(() =>
    {
      string folder = Path.Combine(PackagesFolder, name);
      if (!Directory.Exists(folder) || File.Exists(Path.Combine(folder, UninstalledMarker)))
        return Error("Package not removed because it isn't installed.");
      File.WriteAllText(Path.Combine(folder, UninstalledMarker), string.Empty);
      return $"Successfully removed package {name}";
    });
  }
}
