// Stand-in of the host's own commands that reach the plug-in: each takes the rest of its command line
// and whether it runs scripted.
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Eto.Mac;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.PlugIns;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI;

namespace Rhino
{
  public static partial class RhinoApp
  {
    static RhinoDoc Doc => RhinoDoc.ActiveDoc;

    static readonly Dictionary<string, Func<string, bool, Result>> HostCommands = new Dictionary<string, Func<string, bool, Result>>
    {
      ["Options"] = (rest, scripted) => ShowPages(PlugIn.OptionsPages()),
      ["DocumentProperties"] = (rest, scripted) => ShowPages(PlugIn.DocumentPages(Doc)),
      ["Properties"] = ShowObjectPages,
      ["OpenPanel"] = (caption, scripted) =>
      {
        var entry = Panels.Registered.Find(e => e.Caption.Equals(caption, StringComparison.OrdinalIgnoreCase));
        if (entry == null)
          return Result.Failure;
        entry.Visible = true;
        ConsoleScreen.Run(entry.Control, entry.Caption, () => !entry.Visible, () => entry.Visible = false);
        return Result.Success;
      },
      ["Layout"] = (rest, scripted) => Callback("ShowLayoutDialog", null, null).Item1,
      ["OpenUrl"] = (url, scripted) =>
      {
        var (result, args) = Callback("ProtocolHandler", "url", url);
        args.TryGetBool("handled", out bool handled);
        WriteLine(handled ? $"Handled: {url}" : $"Not handled: {url}");
        return handled ? result : Result.Nothing;
      },
      ["CopySvg"] = (svg, scripted) =>
      {
        var result = Callback("SvgClipboard", "svg", svg).Item1;
        WriteLine($"Clipboard: {Clipboard.Instance.Text}");
        return result;
      },
      ["TextField"] = (rest, scripted) =>
      {
        var xy = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).Concat(new[] { -1, -1 }).ToArray();
        using (var buffer = new StringWrapper())
        {
          bool chosen = (bool)CommandsUnsafeNativeMethods.GetTextField.DynamicInvoke(buffer.NonConstPointer, xy[0], xy[1]);
          WriteLine($"Text field: {buffer.Value}");
          return chosen ? Result.Success : Result.Cancel;
        }
      },
      ["DropFile"] = (path, scripted) => Hook(CommandsUnsafeNativeMethods.DropFile, Doc.RuntimeSerialNumber, path),
      ["BlockProperties"] = (name, scripted) => Hook(CommandsUnsafeNativeMethods.ShowBlockProperties, Doc.RuntimeSerialNumber, Doc.InstanceDefinitions.FindIndex(d => d.Name == name)),
      ["BlockAttributes"] = (values, scripted) =>
      {
        var instance = Doc.SelectedObjects.OfType<InstanceObject>().FirstOrDefault();
        using (var buffer = new StringWrapper(values.Replace(' ', '\n')))
        {
          if (instance == null || values.Length > 0 && Hook(CommandsUnsafeNativeMethods.SetBlockAttributeValues, Doc.RuntimeSerialNumber, instance.Id, buffer.NonConstPointer) != Result.Success)
            return Result.Failure;
          var result = Hook(CommandsUnsafeNativeMethods.GetBlockAttributeValues, Doc.RuntimeSerialNumber, instance.Id, buffer.NonConstPointer);
          WriteLine($"Attributes of {instance.InstanceDefinition.Name}: {buffer.Value.Replace('\n', ' ')}");
          return result;
        }
      },
      ["Save"] = (path, scripted) =>
      {
        PlugIn.SaveDocument(Doc, path, new FileWriteOptions());
        return Result.Success;
      },
      ["Open"] = (path, scripted) => PlugIn.OpenDocument(path) == null ? Result.Failure : Result.Success,
      ["Font"] = (rest, scripted) =>
      {
        var picker = new FontPicker();
        if (!ShowDialog("Font", picker))
          return Result.Cancel;
        WriteLine(picker.Value == null ? "Font: none" : $"Font: {picker.Value.Family.Name} {picker.Value.Size}");
        return Result.Success;
      },
    };

    static Result Hook(Delegate hook, params object[] args) => (bool)hook.DynamicInvoke(args) ? Result.Success : Result.Failure;

    static (Result, NamedParametersEventArgs) Callback(string name, string key, string value)
    {
      var args = new NamedParametersEventArgs();
      if (key != null)
        args.Set(key, value);
      return (HostUtils.ExecuteNamedCallback(name, args) ? Result.Success : Result.Failure, args);
    }

    /// <summary>Shows the control in a dialog with OK and Cancel; true for OK.</summary>
    static bool ShowDialog(string title, Control content)
    {
      var dialog = new Dialog<bool> { Title = title };
      dialog.DefaultButton = new Button { Text = "OK", Command = new Eto.Forms.Command((s, e) => dialog.Close(true)) };
      dialog.AbortButton = new Button { Text = "Cancel", Command = new Eto.Forms.Command((s, e) => dialog.Close(false)) };
      var layout = new StackLayout { Items = { content, dialog.DefaultButton, dialog.AbortButton } };
      dialog.Content = layout;
      bool ok = dialog.ShowModal();
      // Frees the page's control for its next showing.
      layout.Items.Clear();
      return ok;
    }

    /// <summary>Shows each page and its child pages; OK applies a page, Cancel or an empty line cancels it.</summary>
    static Result ShowPages(List<OptionsDialogPage> pages)
    {
      foreach (var page in pages)
      {
        var control = (Control)page.PageControl;
        page.OnActivate(true);
        if ((bool)CommandsUnsafeNativeMethods.IsAnnotationStylePage.DynamicInvoke(page))
          WriteLine("(annotation style page)");
        if (ShowDialog(page.EnglishPageTitle, control))
          page.OnApply();
        else
          page.OnCancel();
        page.OnActivate(false);
        ShowPages(page.Children);
      }
      return Result.Success;
    }

    /// <summary>Shows the object properties pages that ask to be shown; scripted, runs their RunScript.</summary>
    static Result ShowObjectPages(string rest, bool scripted)
    {
      var e = new ObjectPropertiesPageEventArgs(Doc);
      foreach (var page in PlugIn.ObjectPages().Where(p => p.ShouldDisplay(e)))
      {
        if (scripted)
        {
          page.RunScript(e);
          continue;
        }
        var control = (Control)page.PageControl;
        page.OnActivate(true);
        page.UpdatePage(e);
        bool closed = false;
        ConsoleScreen.Run(control, page.EnglishPageTitle, () => closed, () => closed = true);
        page.OnActivate(false);
      }
      return Result.Success;
    }
  }
}
