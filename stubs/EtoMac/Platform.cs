// Stand-in of the Eto macOS platform: every Eto widget gets a handler that keeps its state and draws
// nothing; windows, panels and pages are shown on the console by ConsoleScreen.
using System;
using System.Collections.Generic;
using System.Reflection;
using Eto.Forms;

namespace Eto.Mac
{
  public class Platform : Eto.Platform
  {
    public override string ID => "Mac64";
    public override bool IsDesktop => true;
    public override bool IsMac => true;

    public Platform()
    {
      foreach (var type in typeof(Control).Assembly.GetTypes())
      {
        var handlerType = type.GetNestedType("IHandler");
        if (handlerType != null && handlerType.IsInterface && typeof(Widget.IHandler).IsAssignableFrom(handlerType))
          Add(handlerType, () => StateHandler.Create(handlerType));
      }
    }
  }

  /// <summary>
  /// A widget handler made for any handler interface: properties keep what is set, a void method keeps
  /// its arguments by parameter name, windows show on the console and timers run on its loop.
  /// </summary>
  public class StateHandler : DispatchProxy
  {
    readonly Dictionary<string, object> values = new Dictionary<string, object>();

    internal static object Create(Type handlerType) =>
      typeof(DispatchProxy).GetMethod("Create").MakeGenericMethod(handlerType, typeof(StateHandler)).Invoke(null, null);

    protected override object Invoke(MethodInfo method, object[] args)
    {
      var widget = values.TryGetValue("Widget", out var w) ? w : null;
      switch (method.Name)
      {
        case "ShowModal":
        case "ShowModalAsync":
        case "Show":
          values["Closed"] = false;
          ConsoleScreen.Run((Control)widget, ((Window)widget).Title, () => (bool)values["Closed"],
            () => { if (widget is Dialog dialog && dialog.AbortButton != null) dialog.AbortButton.PerformClick(); else ((Window)widget).Close(); });
          return method.ReturnType == typeof(void) ? null : System.Threading.Tasks.Task.CompletedTask;
        case "Close":
          values["Closed"] = true;
          return null;
        case "Start":
          ConsoleScreen.StartTimer((UITimer)widget);
          return null;
        case "Stop":
          ConsoleScreen.Timers.Remove((UITimer)widget);
          return null;
      }
      if (method.Name.StartsWith("set_"))
      {
        values[method.Name.Substring(4)] = args[0];
        if (method.Name == "set_Text" && widget is Label && ConsoleScreen.Running > 0)
          Console.WriteLine(args[0]);
      }
      else if (method.Name.StartsWith("get_"))
      {
        string name = method.Name.Substring(4);
        // A font family keeps its name as FamilyName.
        if (values.TryGetValue(name, out var value) || (name == "Name" && values.TryGetValue("FamilyName", out value)))
          return value;
        if (name == "Visible" || name == "Enabled")
          return true;
      }
      else if (method.ReturnType == typeof(void))
      {
        var parameters = method.GetParameters();
        for (int i = 0; i < args.Length; i++)
          values[char.ToUpperInvariant(parameters[i].Name[0]) + parameters[i].Name.Substring(1)] = args[i];
      }
      return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
    }
  }
}
