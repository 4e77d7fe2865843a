/*
 * A command that flips a shared Show flag on each run and prints the new state. The test object
 * properties page reads that flag through the static Instance, which the constructor sets.
 */
using Rhino;
using Rhino.Commands;

namespace Commands.Commands.Developer
{
  /// <summary>
  /// Shows or hides the test object properties pages.
  /// </summary>
  public class TestShowTestPropertiesPanels : Command
  {
    public TestShowTestPropertiesPanels()
    {
      Instance = this;
    }

    public static TestShowTestPropertiesPanels Instance { get; private set; }

    public bool Show { get; set; }

    public override string EnglishName => "TestShowTestPropertiesPanels";

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      Show = !Show;
      RhinoApp.WriteLine(Show ? "Test properties pages are shown." : "Test properties pages are hidden.");
      return Result.Success;
    }
  }
}
