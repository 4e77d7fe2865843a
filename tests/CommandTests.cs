/*
 * Drives the plug-in's commands end to end by feeding typed lines to the command line through
 * Host.Run, then checks the printed output and what the commands left in the active document: page
 * layouts, user text, block definitions and the clipboard. Dialog answers are typed as lines such
 * as "1=Sheet" and end with OK or Cancel, and several tests also check that Cancel leaves the
 * document unchanged.
 */
using System.IO;
using System.Linq;
using Commands;
using Commands.Commands;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.PlugIns;
using Xunit;

namespace Tests
{
  public class CommandTests
  {
    /// <summary>
    /// Host.Start is empty, so calling it only runs Host's static constructor, once. That
    /// constructor starts the application and loads CommandsPlugIn before any test runs.
    /// </summary>
    public CommandTests() => Host.Start();

    public class ScriptsPlugIn : CommandsPlugIn { }

    [Fact]
    public void EmbeddedScriptsBecomeCommands()
    {
      var plugIn = PlugIn.Load(typeof(ScriptsPlugIn));
      // Removing the extra plug-in from both lists still leaves its commands in
      // Command.Registered, which the asserts below rely on.
      PlugIn.Loaded.Remove(plugIn);
      PlugIn.Installed.Remove(plugIn);
      Assert.IsType<PythonCommand>(Command.Registered.Single(c => c.EnglishName == "Foo"));
      Assert.IsType<PythonTestCommand>(Command.Registered.Single(c => c.EnglishName == "TestFoo"));
      Assert.Contains("foo ran 42", Host.Run("Foo\n"));
      Assert.Contains("test ran", Host.Run("TestFoo\n"));
    }

    [Fact]
    public void LayoutDialogAddsALayoutOnOkOnly()
    {
      var doc = RhinoDoc.Create();
      Host.Run("Layout\n1=Sheet\n2=420\nOK\nLayout\n1=Other\nCancel\n");
      var layout = doc.PageLayouts.Single();
      // The height 210 is never typed, so it is the dialog's own value, and Single also shows that
      // the cancelled second run added no layout.
      Assert.Equal(("Sheet", 420.0, 210.0), (layout.Name, layout.Width, layout.Height));
    }

    [Fact]
    public void SvgGoesOnTheClipboard()
    {
      Assert.Contains("Clipboard: <svg width=\"2\"/>", Host.Run("CopySvg <svg width=\"2\"/>\n"));
      Assert.Equal("<svg width=\"2\"/>", Eto.Forms.Clipboard.Instance.Text);
    }

    [Fact]
    public void TextFieldGivesTheDocumentTextFormula()
    {
      var doc = RhinoDoc.Create();
      doc.Strings["Part"] = "A-1";
      string output = Host.Run("TextField 10 20\n1=Part\nOK\n");
      Assert.Contains("Text field: %<DocumentText(\"Part\")>%", output);
      Assert.Contains("TextField: Success", output);
      Assert.Contains("TextField: Cancel", Host.Run("TextField\nCancel\n"));
    }

    [Fact]
    public void DroppedFileBecomesABlockWithAttributesAndProperties()
    {
      var doc = RhinoDoc.Create();
      string path = Path.Combine(Path.GetTempPath(), "Bolt.3dm");
      File.WriteAllText(path, string.Empty);
      string output = Host.Run($"DropFile {path}\nBlockAttributes Size=M8 Grade=8.8\nBlockProperties Bolt\n1=Screw\n2=Hex screw\nOK\n");
      var instance = (InstanceObject)doc.SelectedObjects.Single();
      Assert.Equal("8.8", instance.UserStrings["Grade"]);
      // The attributes were typed as Size then Grade, but they print sorted by key.
      Assert.Contains("Attributes of Bolt: Grade=8.8 Size=M8", output);
      Assert.Same(doc.InstanceDefinitions.Single(), instance.InstanceDefinition);
      Assert.Equal(("Screw", "Hex screw"), (instance.InstanceDefinition.Name, instance.InstanceDefinition.Description));
      Host.Run("BlockProperties Screw\n1=Nut\nCancel\n");
      Assert.Equal("Screw", instance.InstanceDefinition.Name);
    }
  }
}
