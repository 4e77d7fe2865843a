using Eto.Forms;
using Rhino.UI;

namespace Commands.UI
{
  static class OkCancelDialog
  {
    /// <summary>Shows labelled fields with OK and Cancel; true when OK closes the dialog.</summary>
    public static bool Show(string title, params (string label, Control field)[] rows)
    {
      var dialog = new Dialog<bool> { Title = title };
      dialog.DefaultButton = new Button { Text = Localization.LocalizeString("OK", 0), Command = new Command((s, e) => dialog.Close(true)) };
      dialog.AbortButton = new Button { Text = Localization.LocalizeString("Cancel", 0), Command = new Command((s, e) => dialog.Close(false)) };
      var layout = Layout(rows);
      layout.Rows.Add(new TableRow(dialog.DefaultButton, dialog.AbortButton));
      dialog.Content = layout;
      return dialog.ShowModal(RhinoEtoApp.MainWindow);
    }

    /// <summary>A table with a row of each label and field.</summary>
    public static TableLayout Layout(params (string label, Control field)[] rows)
    {
      var layout = new TableLayout();
      foreach (var row in rows)
        layout.Rows.Add(new TableRow(Localization.LocalizeString(row.label, 0), row.field));
      return layout;
    }
  }
}
