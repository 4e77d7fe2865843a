using Eto.Forms;
using Rhino;
using Rhino.DocObjects;
using Rhino.Runtime;

namespace Commands.UI
{
  static class NewLayoutDialog
  {
    /// <summary>Asks for a new page layout's title, width and height; OK adds it to the active document.</summary>
    public static void ShowLayoutDialog(object sender, NamedParametersEventArgs args)
    {
      var doc = RhinoDoc.ActiveDoc;
      var title = new TextBox { Text = $"Page {doc.PageLayouts.Count + 1}" };
      var width = new NumericStepper { Value = 297, DecimalPlaces = 2 };
      var height = new NumericStepper { Value = 210, DecimalPlaces = 2 };
      if (OkCancelDialog.Show("New Layout", ("Title", title), ("Width", width), ("Height", height)))
        doc.PageLayouts.Add(new PageLayout { Name = title.Text, Width = width.Value, Height = height.Value });
    }
  }
}
