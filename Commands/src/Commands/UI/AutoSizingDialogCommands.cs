using Eto.Forms;

namespace Commands.UI
{
  /// <summary>
  /// A dialog that fits its content as parts of it show or hide, with a status label.
  /// </summary>
  class AutoSizingDialogCommands<T> : Dialog<T>
  {
    protected Label _status;

    public AutoSizingDialogCommands()
    {
      AutoSize = true;
      Resizable = false;
    }

    public void UpdateTextStatus(string text)
    {
      _status.Text = text;
    }
  }
}
