// Stand-in of the host application: its command line (plug-in commands by name, "-Name tokens" for a
// scripted run, and the few host commands that reach the plug-in), named callbacks and interop buffers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Rhino.Commands;
using Rhino.PlugIns;

namespace Rhino
{
  public static partial class RhinoApp
  {
    static readonly Queue<string> tokens = new Queue<string>();

    public static void WriteLine(string message) => Console.WriteLine(message);

    /// <summary>Runs the method on the screen's loop when one runs, else at once.</summary>
    public static void InvokeOnUiThread(Delegate method, params object[] args)
    {
      var context = SynchronizationContext.Current;
      if (context == null)
        method.DynamicInvoke(args);
      else
        context.Post(_ => method.DynamicInvoke(args), null);
    }

    /// <summary>The next token of the scripted command that runs, or null.</summary>
    internal static string NextToken() => tokens.Count > 0 ? tokens.Dequeue() : null;

    /// <summary>Reads command lines from the console until Exit or the end of input.</summary>
    public static void RunCommandLine()
    {
      while (true)
      {
        Console.Write("Command: ");
        string line = Console.ReadLine();
        if (line == null || line.Trim().Equals("Exit", StringComparison.OrdinalIgnoreCase))
          return;
        RunScript(line, true);
      }
    }

    /// <summary>Runs each line of the script as a command; false when one does not succeed.</summary>
    public static bool RunScript(string script, bool echo)
    {
      bool ok = true;
      foreach (string line in script.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
      {
        if (echo)
          Console.WriteLine($"> {line}");
        int space = line.IndexOf(' ');
        string name = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
        bool scripted = name.StartsWith("-");
        name = name.TrimStart('-');
        Result result;
        var command = Command.Registered.Find(c => c.EnglishName.Equals(name, StringComparison.OrdinalIgnoreCase));
        var hostCommand = HostCommands.FirstOrDefault(c => c.Key.Equals(name, StringComparison.OrdinalIgnoreCase)).Value;
        tokens.Clear();
        foreach (string token in rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
          tokens.Enqueue(token);
        if (command != null)
          result = command.Run(RhinoDoc.ActiveDoc, scripted ? RunMode.Scripted : RunMode.Interactive);
        else if (hostCommand != null)
          result = hostCommand(rest, scripted);
        else
        {
          WriteLine($"Unknown command: {name}");
          result = Result.Failure;
        }
        tokens.Clear();
        WriteLine($"{name}: {result}");
        ok &= result == Result.Success;
      }
      return ok;
    }
  }
}

namespace Rhino.Runtime
{
  public class NamedParametersEventArgs : EventArgs
  {
    readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public void Set(string name, object value) => values[name] = value;

    public bool TryGetString(string name, out string value)
    {
      value = values.TryGetValue(name, out var v) ? v as string : null;
      return value != null;
    }

    public bool TryGetBool(string name, out bool value)
    {
      value = values.TryGetValue(name, out var v) && v is bool b && b;
      return v is bool;
    }
  }

  public static class HostUtils
  {
    static readonly Dictionary<string, EventHandler<NamedParametersEventArgs>> callbacks = new Dictionary<string, EventHandler<NamedParametersEventArgs>>();

    public static bool RunningOnOSX => true;

    /// <summary>The id of a plug-in or panel type, made from its full name.</summary>
    internal static Guid TypeId(Type type) => new Guid(System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(type.FullName)));

    public static void RegisterNamedCallback(string name, EventHandler<NamedParametersEventArgs> callback) => callbacks[name] = callback;

    /// <summary>Calls the callback registered under the name; false when there is none.</summary>
    public static bool ExecuteNamedCallback(string name, NamedParametersEventArgs args)
    {
      if (!callbacks.TryGetValue(name, out var callback))
        return false;
      callback(null, args);
      return true;
    }

    public static void RegisterDynamicCommand(PlugIn plugIn, Command command) => Command.Registered.Add(command);
  }
}

namespace Rhino.Runtime.InteropWrappers
{
  /// <summary>A string buffer that native code reaches through a pointer.</summary>
  public class StringWrapper : IDisposable
  {
    GCHandle handle;

    public StringWrapper(string value = "")
    {
      Value = value;
      handle = GCHandle.Alloc(this);
    }

    public string Value { get; set; }
    public IntPtr NonConstPointer => GCHandle.ToIntPtr(handle);

    public static void SetStringOnPointer(IntPtr pointer, string value) => ((StringWrapper)GCHandle.FromIntPtr(pointer).Target).Value = value;
    public static string GetStringFromPointer(IntPtr pointer) => ((StringWrapper)GCHandle.FromIntPtr(pointer).Target).Value;

    public void Dispose() => handle.Free();
  }
}
