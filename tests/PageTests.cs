/*
 * Tests drive the plug-in's document properties, object properties, options and panel pages
 * through `Host.Run`. Each script is a run of newline-separated answers that type a value into a
 * numbered field (`1=...`) or press a button. The assertions then read the document, settings or
 * objects the pages changed.
 */
using System.Linq;
using Commands.Commands.Developer;
using Rhino;
using Rhino.ApplicationSettings;
using Rhino.DocObjects;
using Rhino.Display;
using Rhino.PlugIns;
using Rhino.Runtime;
using Xunit;

namespace Tests
{
  public class PageTests
  {
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so the host is started before each
    /// one.
    /// </summary>
    public PageTests() => Host.Start();

    [Fact]
    public void DocumentPagesShowAndChangeTheDocument()
    {
      var doc = RhinoDoc.Create();
      doc.DimStyles.Add(new DimensionStyle { Name = "Big" });
      doc.Notes = "old";
      // The script picks the `Big` style, renames a style to `Large` with text height 2.5, and
      // cancels one page. It then sets latitude, longitude and elevation, enters user strings as
      // `a=1; b=2`, and replaces the notes.
      string output = Host.Run("DocumentProperties\n1=Big\nOK\n1=Large\n2=2.5\nOK\nCancel\n1=47.5\n2=8.5\n3=100\nOK\n1=a=1; b=2\nOK\n1=new\nOK\n");
      // The old notes text must appear in the output before it is replaced.
      Assert.Contains("old", output);
      Assert.Equal(1, doc.CurrentDimensionStyleIndex);
      Assert.Equal(("Large", 2.5), (doc.DimStyles[0].Name, doc.DimStyles[0].TextHeight));
      Assert.Equal((47.5, 8.5, 100.0), (doc.EarthAnchorPoint.EarthBasepointLatitude, doc.EarthAnchorPoint.EarthBasepointLongitude, doc.EarthAnchorPoint.EarthBasepointElevation));
      // The `; `-separated entry is split into key and value pairs, so key `b` holds `2`.
      Assert.Equal("2", doc.Strings["b"]);
      Assert.Equal("new", doc.Notes);
      var pages = PlugIn.DocumentPages(doc);
      // The first top-level page and its children form the annotation style group that the native
      // hook must recognise.
      var stylePages = pages.Take(1).Concat(pages[0].Children);
      Assert.All(stylePages, p => Assert.True((bool)CommandsUnsafeNativeMethods.IsAnnotationStylePage.DynamicInvoke(p)));
      // Every top-level page after the first must be rejected by the same delegate.
      Assert.All(pages.Skip(1), p => Assert.False((bool)CommandsUnsafeNativeMethods.IsAnnotationStylePage.DynamicInvoke(p)));
    }

    [Fact]
    public void TestPagesShowOnlyWhenSwitchedOn()
    {
      var doc = RhinoDoc.Create();
      var obj = new RhinoObject { IsSelected = true };
      doc.Objects.Add(obj);
      // While the switch is off, the test object page is left out of the Properties listing.
      Assert.DoesNotContain("TestObjectPropertiesPage", Host.Run("Properties\n\n"));
      Assert.Contains("shown", Host.Run("TestShowTestPropertiesPanels\n"));
      // The script renames the selected object and calls `ModifyPage` on the test page before
      // leaving with `-Properties`.
      string output = Host.Run("Properties\n1=Renamed\n\nCall ModifyPage\n\n\n\n-Properties\n");
      Assert.Equal("Renamed", obj.Name);
      Assert.Contains("ObjectCount = 1", output);
      Assert.Contains("OnModifyPage(1) eventArgs.ObjectCount(1)", output);
      Assert.Contains("Viewport(null) - UpdatePage(1)", output);
      Assert.Contains($"0:Object Id:{obj.Id}", output);
      doc.ActiveViewport = new RhinoViewport { Name = "Perspective" };
      Assert.DoesNotContain("Viewport(Perspective)", Host.Run("Properties\n\n\n\n\n"));
      // A second run of the switch command turns it back off, as the false `Show` confirms.
      Host.Run("TestShowTestPropertiesPanels\n");
      Assert.False(TestShowTestPropertiesPanels.Instance.Show);
    }

    [Fact]
    public void OptionsPagesEditSettingsListPlugInsAndRefuseKeys()
    {
      // The script searches advanced settings for `zoom` and sets the value to 3. It then tries to
      // add the key `KEY-123` on the license page.
      string output = Host.Run("Options\n1=zoom\n2=3\nOK\n\n1=KEY-123\nAdd License\n\n");
      Assert.Equal("3", AdvancedSettings.Values["View.ZoomScale"]);
      // Only the matched setting changes; the undo levels keep `100`.
      Assert.Equal("100", AdvancedSettings.Values["General.UndoLevels"]);
      Assert.Contains("Commands 1.0.0.0 loaded", output);
      Assert.Contains("Unlicensed", output);
      Assert.Contains("The license key was refused.", output);
      // A refused key leaves the licensing state unchanged.
      Assert.Equal("Unlicensed", Licensing.State);
    }

    [Fact]
    public void MacroEditorRunsAndAnalysisPanelsSwitchOnAndOff()
    {
      var doc = RhinoDoc.Create();
      var obj = new RhinoObject { IsSelected = true };
      doc.Objects.Add(obj);
      // The macro text runs two commands split by `;`, showing and then hiding the document text
      // panel.
      string output = Host.Run("OpenPanel Macro Editor\n1=-DocumentText Show;-DocumentText Hide\nRun\n\n");
      Assert.Contains("Panel closed: Document User Text", output);
      // Minimum 5 and maximum 45 are applied to the selected object when `On` is pressed.
      Host.Run("OpenPanel Draft Angle Analysis\n1=5\n2=45\nOn\n\n");
      Assert.Equal(("Draft Angle", 5.0, 45.0), (obj.Analysis.Name, obj.Analysis.Minimum, obj.Analysis.Maximum));
      // Both analysis panels are switched off before the check.
      Host.Run("OpenPanel Edge Continuity\nOff\n\nOpenPanel Draft Angle Analysis\nOff\n\n");
      Assert.Null(obj.Analysis);
    }
  }
}
