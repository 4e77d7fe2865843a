// Stand-ins of the host's settings, licensing and script engine.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Rhino.ApplicationSettings
{
  public static class AdvancedSettings
  {
    /// <summary>The host's settings by name, as text.</summary>
    public static readonly SortedDictionary<string, string> Values = new SortedDictionary<string, string>
    {
      ["Files.AutosaveInterval"] = "20",
      ["General.UndoLevels"] = "100",
      ["View.ZoomScale"] = "2",
    };
  }
}

namespace Rhino.Runtime
{
  /// <summary>The host's licensing: this stand-in has no licence and refuses every key.</summary>
  public static class Licensing
  {
    public static string State => "Unlicensed";

    public static bool TryAddLicenseKey(string key, out string message)
    {
      message = "The license key was refused.";
      return false;
    }
  }

  /// <summary>The host's script engine: runs the script with the machine's python3.</summary>
  public class PythonScript
  {
    public static PythonScript Create() => new PythonScript();

    public bool ExecuteScript(string script)
    {
      var info = new ProcessStartInfo("python3", "-") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
      using (var process = Process.Start(info))
      {
        process.StandardInput.Write(script);
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
        process.WaitForExit();
        RhinoApp.WriteLine(output.TrimEnd());
        return process.ExitCode == 0;
      }
    }
  }
}
