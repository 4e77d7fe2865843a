using Eto.Forms;
using Rhino.Runtime;

namespace Commands.Commands
{
  static class CopyToClipboardSvgCommand
  {
    /// <summary>Puts the "svg" text on the clipboard.</summary>
    public static void SvgToClipboard(object sender, NamedParametersEventArgs args)
    {
      if (args.TryGetString("svg", out string svg))
        Clipboard.Instance.Text = svg;
    }
  }
}
