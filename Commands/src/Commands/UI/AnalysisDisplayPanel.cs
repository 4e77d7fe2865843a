/*
 * A panel base that edits a minimum and a maximum and, through On and Off, sets or clears a named
 * VisualAnalysisMode on the active document's selected objects. Each subclass fixes the analysis
 * name and the starting range. RegisterPanel registers a panel type with the Commands plug-in.
 */
using System;
using System.Linq;
using Eto.Forms;
using Rhino;
using Rhino.Display;
using Rhino.UI;

namespace Commands.UI
{
  /// <summary>
  /// The range of an analysis and On/Off for the selected objects; the host draws the false colours.
  /// </summary>
  public class AnalysisDisplayPanel : Panel
  {
    public static void RegisterPanel(Type panelType, string caption, string iconResourceId, bool perDocument)
    {
      // perDocument chooses PanelType.PerDoc; otherwise the panel is registered as a system panel.
      Panels.RegisterPanel(CommandsPlugIn.Instance, panelType, caption,
        Rhino.Resources.Assets.Rhino.SystemDrawing.Icons.TryGet(iconResourceId), perDocument ? PanelType.PerDoc : PanelType.System);
    }

    protected AnalysisDisplayPanel(string analysis, double minimum, double maximum)
    {
      var min = new NumericStepper { Value = minimum, DecimalPlaces = 3 };
      var max = new NumericStepper { Value = maximum, DecimalPlaces = 3 };
      var on = new Button { Text = Localization.LocalizeString("On", 0) };
      on.Click += (sender, e) =>
      {
        foreach (var obj in RhinoDoc.ActiveDoc.SelectedObjects)
          obj.Analysis = new VisualAnalysisMode { Name = analysis, Minimum = min.Value, Maximum = max.Value };
      };
      var off = new Button { Text = Localization.LocalizeString("Off", 0) };
      off.Click += (sender, e) =>
      {
        // Off clears only an analysis with this panel's name, leaving any other analysis on the
        // same object in place.
        foreach (var obj in RhinoDoc.ActiveDoc.SelectedObjects.Where(o => o.Analysis?.Name == analysis))
          obj.Analysis = null;
      };
      var layout = OkCancelDialog.Layout(("Minimum", min), ("Maximum", max));
      layout.Rows.Add(new TableRow(on, off));
      Content = layout;
    }
  }
}

namespace Commands.UI.DraftAngleAnalysis
{
  public class DraftAngleAnalysisPanel : AnalysisDisplayPanel
  {
    public DraftAngleAnalysisPanel() : base("Draft Angle", 0, 90)
    {
    }
  }
}

namespace Commands.UI.EdgeContinuity
{
  public class EdgeContinuityPanel : AnalysisDisplayPanel
  {
    public EdgeContinuityPanel() : base("Edge Continuity", 0, 1)
    {
    }
  }
}
