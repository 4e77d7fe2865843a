// Stand-in of the host's plug-in and command SDK (Rhino.PlugIns, Rhino.Commands, Rhino.Input): loads a
// plug-in as the host does and runs its commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Rhino.Commands;
using Rhino.FileIO;
using Rhino.Runtime;
using Rhino.UI;

namespace Rhino.PlugIns
{
  public enum LoadReturnCode { Success, ErrorShowDialog, ErrorNoDialog }

  public enum PlugInLoadTime { Disabled, AtStartup, WhenNeeded }

  public abstract class PlugIn
  {
    /// <summary>The plug-in whose commands are being created.</summary>
    internal static PlugIn Creating;
    public static readonly List<PlugIn> Installed = new List<PlugIn>(), Loaded = new List<PlugIn>();

    /// <summary>
    /// The id here is an MD5 hash of the type's full name, unlike RhinoCommon, which takes a
    /// plug-in's id from the Guid attribute of its assembly.
    /// </summary>
    public Guid Id => HostUtils.TypeId(GetType());
    public string Name => Assembly.GetName().Name;
    public string Version => Assembly.GetName().Version.ToString();
    public Assembly Assembly => GetType().Assembly;
    public virtual PlugInLoadTime LoadTime => PlugInLoadTime.WhenNeeded;

    protected virtual LoadReturnCode OnLoad(ref string errorMessage) => LoadReturnCode.Success;

    /// <summary>Creates each public command class of the plug-in's assembly.</summary>
    protected virtual void CreateCommands()
    {
      foreach (var type in Assembly.GetExportedTypes().Where(t => typeof(Command).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null))
        HostUtils.RegisterDynamicCommand(this, (Command)Activator.CreateInstance(type));
    }

    protected virtual void DocumentPropertiesDialogPages(RhinoDoc doc, List<OptionsDialogPage> pages) { }
    protected virtual void ObjectPropertiesPages(ObjectPropertiesPageCollection collection) { }
    protected virtual void OptionsDialogPages(List<OptionsDialogPage> pages) { }
    protected virtual bool ShouldCallWriteDocument(FileWriteOptions options) => false;
    protected virtual void WriteDocument(RhinoDoc doc, BinaryArchiveWriter archive, FileWriteOptions options) { }
    protected virtual void ReadDocument(RhinoDoc doc, BinaryArchiveReader archive, FileReadOptions options) { }

    /// <summary>Loads a plug-in as the host does: constructor, OnLoad, then its commands.</summary>
    public static PlugIn Load(Type type)
    {
      var plugIn = (PlugIn)Activator.CreateInstance(type);
      Installed.Add(plugIn);
      string error = string.Empty;
      if (plugIn.OnLoad(ref error) != LoadReturnCode.Success)
      {
        RhinoApp.WriteLine($"Unable to load {plugIn.Name}: {error}");
        return null;
      }
      Loaded.Add(plugIn);
      Creating = plugIn;
      try { plugIn.CreateCommands(); }
      finally { Creating = null; }
      return plugIn;
    }

    public static List<OptionsDialogPage> DocumentPages(RhinoDoc doc) => Collect<OptionsDialogPage>(p => l => p.DocumentPropertiesDialogPages(doc, l));
    public static List<OptionsDialogPage> OptionsPages() => Collect<OptionsDialogPage>(p => p.OptionsDialogPages);
    public static List<ObjectPropertiesPage> ObjectPages() => Collect<ObjectPropertiesPage>(p => l => p.ObjectPropertiesPages(new ObjectPropertiesPageCollection(l)));

    static List<T> Collect<T>(Func<PlugIn, Action<List<T>>> add)
    {
      var pages = new List<T>();
      foreach (var plugIn in Loaded)
        add(plugIn)(pages);
      return pages;
    }

    /// <summary>Writes the document's plug-in data: a chunk of each plug-in that asks to write and writes.</summary>
    public static void SaveDocument(RhinoDoc doc, string path, FileWriteOptions options)
    {
      options.RhinoDoc = doc;
      using (var writer = new BinaryWriter(File.Create(path)))
        foreach (var plugIn in Loaded.Where(p => p.ShouldCallWriteDocument(options)))
        {
          var chunk = new MemoryStream();
          plugIn.WriteDocument(doc, new BinaryArchiveWriter(new BinaryWriter(chunk)), options);
          if (chunk.Length == 0)
            continue;
          writer.Write(plugIn.Id.ToString());
          writer.Write(plugIn.Name);
          writer.Write((int)chunk.Length);
          writer.Write(chunk.ToArray());
        }
    }

    /// <summary>Opens a document: each chunk goes to its plug-in, or raises RhinoDoc.UnknownPlugInData.</summary>
    public static RhinoDoc OpenDocument(string path)
    {
      var doc = RhinoDoc.Create();
      using (var reader = new BinaryReader(File.OpenRead(path)))
        while (reader.BaseStream.Position < reader.BaseStream.Length)
        {
          var id = Guid.Parse(reader.ReadString());
          string name = reader.ReadString();
          var chunk = reader.ReadBytes(reader.ReadInt32());
          var plugIn = Loaded.Find(p => p.Id == id);
          if (plugIn == null)
            RhinoDoc.RaiseUnknownPlugInData(doc, id, name);
          else
            plugIn.ReadDocument(doc, new BinaryArchiveReader(new BinaryReader(new MemoryStream(chunk))), new FileReadOptions());
        }
      return doc;
    }
  }
}

namespace Rhino.Commands
{
  /// <summary>
  /// This stub has only four results, unlike RhinoCommon, whose Result also has others, such as
  /// UnknownCommand and ExitRhino.
  /// </summary>
  public enum Result { Success, Cancel, Nothing, Failure }

  public enum RunMode { Interactive, Scripted }

  public abstract class Command
  {
    public static readonly List<Command> Registered = new List<Command>();

    protected Command() => PlugIn = Rhino.PlugIns.PlugIn.Creating;

    public Rhino.PlugIns.PlugIn PlugIn { get; }
    public abstract string EnglishName { get; }
    protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);
    internal Result Run(RhinoDoc doc, RunMode mode) => RunCommand(doc, mode);
  }
}

namespace Rhino.Input
{
  /// <summary>
  /// This stub has only three get results, unlike RhinoCommon, whose GetResult has many more, such
  /// as Point, Number and String, for the other kinds of input.
  /// </summary>
  public enum GetResult { Option, Cancel, Nothing }
}

namespace Rhino.Input.Custom
{
  using Rhino.Input;

  public class CommandLineOption
  {
    internal CommandLineOption(string englishName, int index) { EnglishName = englishName; Index = index; }
    public string EnglishName { get; }
    public int Index { get; }
  }

  /// <summary>Asks for one of its options: the next script token answers, else a line typed at the prompt.</summary>
  public class GetOption
  {
    string prompt;
    readonly List<CommandLineOption> options = new List<CommandLineOption>();
    CommandLineOption option;
    Result result = Result.Nothing;

    public void SetCommandPrompt(string prompt) => this.prompt = prompt;

    public int AddOption(string englishName)
    {
      options.Add(new CommandLineOption(englishName, options.Count + 1));
      return options.Count;
    }

    public GetResult Get()
    {
      while (true)
      {
        string token = RhinoApp.NextToken();
        if (token == null)
        {
          Console.Write($"{prompt} ( {string.Join(" ", options.Select(o => o.EnglishName))} ): ");
          token = Console.ReadLine()?.Trim();
        }
        if (string.IsNullOrEmpty(token))
        {
          result = Result.Cancel;
          return GetResult.Cancel;
        }
        option = options.Find(o => o.EnglishName.Equals(token, StringComparison.OrdinalIgnoreCase));
        if (option != null)
        {
          result = Result.Success;
          return GetResult.Option;
        }
        RhinoApp.WriteLine($"Unknown command option \"{token}\".");
      }
    }

    public Result CommandResult() => result;
    public CommandLineOption Option() => option;
  }
}
