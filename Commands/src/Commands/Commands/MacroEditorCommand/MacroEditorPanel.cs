using Eto.Forms;
using Rhino;
using Rhino.UI;

namespace Commands.Commands.MacroEditorCommand
{
  /// <summary>
  /// A macro and a Run button that runs it as a command script.
  /// </summary>
  public class MacroEditorPanel : Panel
  {
    public MacroEditorPanel()
    {
      var macro = new TextArea();
      var run = new Button { Text = Localization.LocalizeString("Run", 0) };
      run.Click += (sender, e) => RhinoApp.RunScript(macro.Text.Replace(';', '\n'), true);
      Content = new StackLayout { Items = { macro, run } };
    }
  }
}
