// Stand-in of the macOS screen: a window, panel or page is printed on the console (texts, numbered
// fields, [buttons]) and answered line by line: "N=value" sets field N, a button's text clicks it, and
// an empty line or the end of input presses the abort button or closes. Work that a line starts
// (async handlers, Progress<T> reports, UITimers) runs on the screen's own loop and finishes first.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Eto.Drawing;
using Eto.Forms;

namespace Eto.Mac
{
  public static class ConsoleScreen
  {
    /// <summary>How many screens run; while one does, a label's new text is printed as it comes.</summary>
    internal static int Running;
    internal static readonly Dictionary<UITimer, DateTime> Timers = new Dictionary<UITimer, DateTime>();

    internal static void StartTimer(UITimer timer) => Timers[timer] = DateTime.Now.AddSeconds(timer.Interval);

    static IEnumerable<Control> Walk(Control control) =>
      control == null || !control.Visible ? Enumerable.Empty<Control>()
      : new[] { control }.Concat((control as Container)?.Controls.SelectMany(Walk) ?? Enumerable.Empty<Control>());

    /// <summary>Prints the control and returns its input fields in the order they are numbered.</summary>
    public static List<Control> Print(Control root, string title)
    {
      Console.WriteLine($"=== {title} ===");
      var fields = new List<Control>();
      foreach (var control in Walk(root))
      {
        switch (control)
        {
          case Label label:
            if (!string.IsNullOrEmpty(label.Text))
              Console.WriteLine(label.Text);
            break;
          case Button button:
            Console.WriteLine($"[{button.Text}]");
            break;
          case ProgressBar bar:
            Console.WriteLine($"progress {bar.Value}/{bar.MaxValue}");
            break;
          case TextControl _: case ListControl _: case NumericStepper _: case FontPicker _:
            fields.Add(control);
            Console.WriteLine($"{fields.Count}) {Describe(control)}");
            break;
        }
      }
      return fields;
    }

    static string Describe(Control control)
    {
      switch (control)
      {
        case ListControl list:
          return string.Join(" | ", list.DataStore?.Cast<object>().Select((item, i) => (i == list.SelectedIndex ? "*" : "") + list.ItemTextBinding.GetValue(item)) ?? new string[0]);
        case NumericStepper stepper: return stepper.Value.ToString(CultureInfo.InvariantCulture);
        case FontPicker picker: return picker.Value == null ? "(no font)" : $"{picker.Value.Family.Name} {picker.Value.Size}";
        default: return ((TextControl)control).Text;
      }
    }

    static void Set(Control control, string text)
    {
      string property = "Text";
      object value = text;
      switch (control)
      {
        case ListControl list:
          property = "SelectedIndex";
          value = int.TryParse(text, out int index) ? index : list.DataStore.Cast<object>().Select(list.ItemTextBinding.GetValue).ToList().IndexOf(text);
          break;
        case NumericStepper _:
          property = "Value";
          value = double.Parse(text, CultureInfo.InvariantCulture);
          break;
        case FontPicker _:
          property = "Value";
          int space = text.LastIndexOf(' ');
          value = text.Length == 0 ? null : new Font(text.Substring(0, space), float.Parse(text.Substring(space + 1), CultureInfo.InvariantCulture));
          break;
      }
      control.GetType().GetProperties().First(p => p.Name == property).SetValue(control, value);
      // The platform's own controls report their changes; for the others the screen does.
      if (control.Handler is StateHandler)
        control.GetType().GetMethod($"On{property}Changed", BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(control, new object[] { EventArgs.Empty });
    }

    /// <summary>Runs the control on the console until closed() is true or the input ends.</summary>
    public static void Run(Control root, string title, Func<bool> closed, Action abort)
    {
      var previous = SynchronizationContext.Current;
      var loop = new Loop();
      SynchronizationContext.SetSynchronizationContext(loop);
      Running++;
      try
      {
        while (!closed())
        {
          var fields = Print(root, title);
          string line = Console.ReadLine()?.Trim();
          int equals = line?.IndexOf('=') ?? -1;
          if (string.IsNullOrEmpty(line))
            abort();
          else if (equals > 0 && int.TryParse(line.Substring(0, equals), out int field) && field > 0 && field <= fields.Count)
            Set(fields[field - 1], line.Substring(equals + 1));
          else
          {
            var button = Walk(root).OfType<Button>().FirstOrDefault(b => b.Enabled && string.Equals(b.Text, line, StringComparison.OrdinalIgnoreCase));
            if (button == null)
              Console.WriteLine($"Unknown input: {line}");
            button?.PerformClick();
          }
          loop.Pump();
          if (line == null)
            break;
        }
      }
      finally
      {
        Running--;
        SynchronizationContext.SetSynchronizationContext(previous);
      }
    }

    class Loop : SynchronizationContext
    {
      readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
      int operations;

      public override void Post(SendOrPostCallback d, object state) => work.Add(() => d(state));
      public override void Send(SendOrPostCallback d, object state) => d(state);
      public override void OperationStarted() => Interlocked.Increment(ref operations);
      public override void OperationCompleted() => Interlocked.Decrement(ref operations);
      public override SynchronizationContext CreateCopy() => this;

      /// <summary>Runs posted work and due timers until no async handler or timer is left.</summary>
      public void Pump()
      {
        while (true)
        {
          foreach (var timer in Timers.Where(t => t.Value <= DateTime.Now).Select(t => t.Key).ToList())
          {
            Timers[timer] = DateTime.Now.AddSeconds(timer.Interval);
            typeof(UITimer).GetMethod("OnElapsed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(timer, new object[] { EventArgs.Empty });
          }
          bool busy = operations > 0 || Timers.Count > 0;
          if (work.TryTake(out var action, busy ? 10 : 0))
            action();
          else if (!busy)
            return;
        }
      }
    }
  }
}
