// Does the host's part: initialises Eto with the stand-in macOS platform and RhinoMac's
// handlers, loads the Commands plug-in as the host does, and reads commands until Exit.
using System.Reflection;
using Eto.Forms;
using Rhino;
using Rhino.PlugIns;

static class Program
{
  static void Main()
  {
    var platform = new Eto.Mac.Platform();
    platform.LoadAssembly(Assembly.Load("RhinoMac"));
    new Application(platform);
    RhinoDoc.Create();
    PlugIn.Load(typeof(Commands.CommandsPlugIn));
    RhinoApp.RunCommandLine();
  }
}
