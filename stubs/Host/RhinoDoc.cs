// Stand-in of the host's document model (Rhino, Rhino.DocObjects, Rhino.FileIO, Rhino.Geometry): what
// the plug-in reads and changes of a document, kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rhino.DocObjects;
using Rhino.FileIO;

namespace Rhino
{
  public class UnknownPlugInDataEventArgs : EventArgs
  {
    public RhinoDoc Document { get; internal set; }
    public Guid PlugInId { get; internal set; }
    public string PlugInName { get; internal set; }
  }

  public class RhinoDoc
  {
    static uint lastSerialNumber;
    static readonly List<RhinoDoc> documents = new List<RhinoDoc>();

    public static RhinoDoc ActiveDoc { get; set; }

    /// <summary>Raised when an opened document holds data of a plug-in that is not loaded.</summary>
    public static event EventHandler<UnknownPlugInDataEventArgs> UnknownPlugInData;

    internal static void RaiseUnknownPlugInData(RhinoDoc doc, Guid id, string name) =>
      UnknownPlugInData?.Invoke(doc, new UnknownPlugInDataEventArgs { Document = doc, PlugInId = id, PlugInName = name });

    /// <summary>Makes a new document the active one.</summary>
    public static RhinoDoc Create()
    {
      var doc = new RhinoDoc();
      documents.Add(doc);
      return ActiveDoc = doc;
    }

    public static RhinoDoc FromRuntimeSerialNumber(uint serialNumber) => documents.Find(d => d.RuntimeSerialNumber == serialNumber);

    RhinoDoc() => RuntimeData = new DocumentRuntimeData(this);

    public uint RuntimeSerialNumber { get; } = ++lastSerialNumber;
    public string Name => $"Untitled{RuntimeSerialNumber}";
    /// <summary>
    /// ModelUnitSystem is a plain string in this stub, unlike RhinoCommon, where it is the
    /// UnitSystem enum.
    /// </summary>
    public string ModelUnitSystem { get; set; } = "Millimeters";
    public DocumentRuntimeData RuntimeData { get; }
    public List<PageLayout> PageLayouts { get; } = new List<PageLayout>();
    /// <summary>
    /// InstanceDefinitions, DimStyles, Strings and Objects are plain collections in this stub,
    /// unlike RhinoCommon, where they are the document's InstanceDefinitionTable, DimStyleTable,
    /// StringTable and ObjectTable, each with its own find, add and delete methods.
    /// </summary>
    public List<InstanceDefinition> InstanceDefinitions { get; } = new List<InstanceDefinition>();
    public List<DimensionStyle> DimStyles { get; } = new List<DimensionStyle> { new DimensionStyle { Name = "Default" } };
    public int CurrentDimensionStyleIndex { get; set; }
    public EarthAnchorPoint EarthAnchorPoint { get; } = new EarthAnchorPoint();
    public string Notes { get; set; } = string.Empty;
    public Rhino.Display.RhinoViewport ActiveViewport { get; set; }
    /// <summary>The document's user text.</summary>
    public SortedDictionary<string, string> Strings { get; } = new SortedDictionary<string, string>();
    public List<RhinoObject> Objects { get; } = new List<RhinoObject>();
    public IEnumerable<RhinoObject> SelectedObjects => Objects.Where(o => o.IsSelected);

    public override string ToString() => Name;
  }

  /// <summary>Values that live with a document while it is open, by key.</summary>
  public class DocumentRuntimeData
  {
    readonly Dictionary<object, object> values = new Dictionary<object, object>();
    readonly RhinoDoc doc;
    internal DocumentRuntimeData(RhinoDoc doc) => this.doc = doc;

    public bool ContainsKey(object key) => values.ContainsKey(key);

    public T GetValue<T>(object key, Func<RhinoDoc, T> newT) where T : class
    {
      if (!values.TryGetValue(key, out var value))
        values[key] = value = newT(doc);
      return value as T;
    }
  }
}

namespace Rhino.DocObjects
{
  public class RhinoObject
  {
    public Guid Id { get; } = Guid.NewGuid();
    public string Name { get; set; }
    public bool IsSelected { get; set; }
    Rhino.Display.VisualAnalysisMode analysis;

    /// <summary>The false-colour analysis the object shows; the stand-in display only says it.</summary>
    public Rhino.Display.VisualAnalysisMode Analysis
    {
      get => analysis;
      set
      {
        analysis = value;
        RhinoApp.WriteLine(value == null ? $"{Id}: analysis off" : $"{Id}: {value.Name} analysis from {value.Minimum} to {value.Maximum}");
      }
    }
    /// <summary>The object's user text.</summary>
    public SortedDictionary<string, string> UserStrings { get; } = new SortedDictionary<string, string>();
  }

  /// <summary>A block instance.</summary>
  public class InstanceObject : RhinoObject
  {
    public InstanceDefinition InstanceDefinition { get; set; }
  }

  /// <summary>A block definition.</summary>
  public class InstanceDefinition
  {
    public string Name { get; set; }
    public string Description { get; set; } = string.Empty;
    public string SourceArchive { get; set; }
  }

  public class PageLayout
  {
    public string Name { get; set; }
    public double Width { get; set; }
    public double Height { get; set; }
  }

  public class DimensionStyle
  {
    public string Name { get; set; }
    public double TextHeight { get; set; } = 1;
  }

  public class EarthAnchorPoint
  {
    public double EarthBasepointLatitude { get; set; }
    public double EarthBasepointLongitude { get; set; }
    public double EarthBasepointElevation { get; set; }
  }
}

namespace Rhino.FileIO
{
  public class FileWriteOptions
  {
    public bool WriteGeometryOnly { get; set; }
    public bool WriteSelectedObjectsOnly { get; set; }
    public RhinoDoc RhinoDoc { get; set; }
  }

  public class FileReadOptions { }

  public class BinaryArchiveWriter
  {
    readonly BinaryWriter writer;
    internal BinaryArchiveWriter(BinaryWriter writer) => this.writer = writer;

    public void Write3dmChunkVersion(int major, int minor)
    {
      writer.Write(major);
      writer.Write(minor);
    }

    public void WriteByteArray(IEnumerable<byte> value)
    {
      var bytes = value.ToArray();
      writer.Write(bytes.Length);
      writer.Write(bytes);
      writer.Flush();
    }
  }

  public class BinaryArchiveReader
  {
    readonly BinaryReader reader;
    internal BinaryArchiveReader(BinaryReader reader) => this.reader = reader;

    public void Read3dmChunkVersion(out int major, out int minor)
    {
      major = reader.ReadInt32();
      minor = reader.ReadInt32();
    }

    public byte[] ReadByteArray() => reader.ReadBytes(reader.ReadInt32());
  }
}

namespace Rhino.Geometry
{
  public struct Vector3d
  {
    public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
    public double X, Y, Z;
    public static Vector3d Zero => new Vector3d();
    public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

    /// <summary>Scales to length 1; false, and unchanged, for the zero vector.</summary>
    public bool Unitize()
    {
      double length = Length;
      if (length == 0)
        return false;
      X /= length; Y /= length; Z /= length;
      return true;
    }

    public override string ToString() => $"{X},{Y},{Z}";
  }

  public struct Point3d
  {
    public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
    public double X, Y, Z;
    public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    public override string ToString() => $"{X},{Y},{Z}";
  }

  public struct Line
  {
    public Line(Point3d from, Point3d to) { From = from; To = to; }
    public Point3d From, To;
  }
}
