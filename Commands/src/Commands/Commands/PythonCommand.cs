using System.IO;
using Rhino;
using Rhino.Commands;
using Rhino.Runtime;

namespace Commands.Commands
{
  /// <summary>
  /// A command that runs a Python script embedded in its plug-in's assembly.
  /// </summary>
  public class PythonCommand : Command
  {
    readonly string m_english_name;
    readonly string m_resource_name;

    public PythonCommand(string englishName, string resourceName)
    {
      m_english_name = englishName;
      m_resource_name = resourceName;
    }

    public override string EnglishName => m_english_name;

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      string script;
      using (var reader = new StreamReader(PlugIn.Assembly.GetManifestResourceStream(m_resource_name)))
        script = reader.ReadToEnd();
      return PythonScript.Create().ExecuteScript(script) ? Result.Success : Result.Failure;
    }
  }

  /// <summary>
  /// A Python command that the host lists among its test commands.
  /// </summary>
  public class PythonTestCommand : PythonCommand
  {
    public PythonTestCommand(string englishName, string resourceName) : base(englishName, resourceName)
    {
    }
  }
}
