// Stand-in of the host's own commands that reach the plug-in: each takes the rest of its command line.
using System;
using System.Collections.Generic;
using Rhino.Commands;

namespace Rhino
{
  public static partial class RhinoApp
  {
    static readonly Dictionary<string, Func<string, bool, Result>> HostCommands = new Dictionary<string, Func<string, bool, Result>>
    {
    };
  }
}
