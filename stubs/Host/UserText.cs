// Stand-ins of the host's user text screens (Rhino.UI.ObjectProperties) and its text field dialog
// (Rhino.UI.Controls.TextFieldPanel with Rhino.UI.ViewModels.TextFieldViewModel).
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Rhino.UI.ViewModels;

namespace Rhino.UI.ObjectProperties
{
  /// <summary>Shows user text as "key=value" lines, separated by ';', and writes edits back.</summary>
  public class UserTextControl : Panel
  {
    readonly Func<IEnumerable<IDictionary<string, string>>> targets;
    readonly TextArea text = new TextArea();

    public UserTextControl(Func<IEnumerable<IDictionary<string, string>>> targets, bool live)
    {
      this.targets = targets;
      Content = text;
      Refresh();
      if (live)
        text.TextChanged += (sender, e) => Apply();
    }

    public void Refresh() => text.Text = string.Join("; ", targets().FirstOrDefault()?.Select(kv => $"{kv.Key}={kv.Value}") ?? new string[0]);

    public void Apply()
    {
      foreach (var userText in targets())
      {
        userText.Clear();
        foreach (string line in text.Text.Split('\n', ';'))
        {
          int equals = line.IndexOf('=');
          if (equals > 0)
            userText[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
        }
      }
    }
  }

  public class UserStringsPanelControl : UserTextControl
  {
    public static Guid PanelId => Runtime.HostUtils.TypeId(typeof(UserStringsPanelControl));
    public UserStringsPanelControl() : base(() => new[] { RhinoDoc.ActiveDoc.Strings }, true) { }
  }

  public class UserStringsDocumentOptionsPage : OptionsDialogPage
  {
    readonly UserTextControl control;
    public UserStringsDocumentOptionsPage(RhinoDoc doc) : base("Document User Text") => control = new UserTextControl(() => new[] { doc.Strings }, false);
    public override object PageControl => control;
    public override bool OnApply()
    {
      control.Apply();
      return true;
    }
  }

  /// <summary>User text of the selected objects.</summary>
  public class UserStringsObjectPropertiesPage : ObjectPropertiesPage
  {
    UserTextControl control;
    public override string EnglishPageTitle => "Attribute User Text";
    public override object PageControl => control ?? (control = new UserTextControl(() => RhinoDoc.ActiveDoc.SelectedObjects.Select(o => o.UserStrings), true));
    public override void UpdatePage(ObjectPropertiesPageEventArgs e) => control.Refresh();
  }

  /// <summary>User text of the document, on the view page shown when nothing is selected.</summary>
  public class UserStringLayoutControl : ObjectPropertiesPage
  {
    UserTextControl control;
    public override PropertyPageType PageType => PropertyPageType.View;
    public override string EnglishPageTitle => "Document User Text";
    public override object PageControl => control ?? (control = new UserTextControl(() => new[] { RhinoDoc.ActiveDoc.Strings }, true));
    public override bool ShouldDisplay(ObjectPropertiesPageEventArgs e) => e.ObjectCount == 0;
    public override void UpdatePage(ObjectPropertiesPageEventArgs e) => control.Refresh();
  }
}

namespace Rhino.UI.ViewModels
{
  /// <summary>Text field choices: the document's user text keys, each giving a DocumentText field.</summary>
  public class TextFieldViewModel : ViewModel
  {
    /// <summary>
    /// Ignores documentTextOnly and lists only the document's user text keys in this stub, whereas
    /// Rhino's text field dialog also offers its other field functions.
    /// </summary>
    public TextFieldViewModel(RhinoDoc doc, bool documentTextOnly) => Keys = doc.Strings.Keys.ToList();
    public List<string> Keys { get; }
    public int SelectedIndex { get; set; } = -1;
    public string CalculateFinalFormatString() => SelectedIndex < 0 ? string.Empty : $"%<DocumentText(\"{Keys[SelectedIndex]}\")>%";
  }
}

namespace Rhino.UI.Controls
{
  public static class TextFieldPanel
  {
    public static Dialog<Commands.Result> CreateDialog(TextFieldViewModel viewModel, Eto.Drawing.Point? location)
    {
      var keys = new DropDown { DataStore = viewModel.Keys };
      keys.SelectedIndexChanged += (sender, e) => viewModel.SelectedIndex = keys.SelectedIndex;
      var dialog = new Dialog<Commands.Result> { Title = "Text Field", Result = Commands.Result.Cancel };
      if (location != null)
        dialog.Location = location.Value;
      dialog.DefaultButton = new Button { Text = "OK", Command = new Command((s, e) => dialog.Close(Commands.Result.Success)) };
      dialog.AbortButton = new Button { Text = "Cancel", Command = new Command((s, e) => dialog.Close(Commands.Result.Cancel)) };
      dialog.Content = new StackLayout { Items = { new Label { Text = "Document user text" }, keys, dialog.DefaultButton, dialog.AbortButton } };
      return dialog;
    }
  }
}
