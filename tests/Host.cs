using System;
using System.IO;
using Commands;
using Eto.Forms;
using Rhino;
using Rhino.PlugIns;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
  /// <summary>Starts the host as the example does, once, and runs its command line on given input.</summary>
  static class Host
  {
    public static readonly CommandsPlugIn PlugIn;

    static Host()
    {
      var platform = new Eto.Mac.Platform();
      platform.LoadAssembly(typeof(RhinoMac.Controls.FontPickerHandler).Assembly);
      new Application(platform);
      RhinoDoc.Create();
      PlugIn = (CommandsPlugIn)Rhino.PlugIns.PlugIn.Load(typeof(CommandsPlugIn));
    }

    /// <summary>Makes sure the host has started.</summary>
    public static void Start()
    {
    }

    /// <summary>Runs the input as typed at the command line, or at what run shows; returns the output.</summary>
    public static string Run(string input, Action run = null)
    {
      var output = new StringWriter();
      var console = Console.Out;
      Console.SetIn(new StringReader(input));
      Console.SetOut(output);
      try { (run ?? RhinoApp.RunCommandLine)(); }
      finally { Console.SetOut(console); }
      return output.ToString();
    }
  }
}
