/*
 * Entry points that find a document by its runtime serial number. A dropped file becomes a new
 * block definition with one selected instance. A block instance's user strings are read into or
 * written from a native string buffer as newline-separated key=value lines. Each method returns
 * false when the document, the file or the instance is not found.
 */
using System;
using System.IO;
using System.Linq;
using Rhino;
using Rhino.DocObjects;
using Rhino.Runtime.InteropWrappers;

namespace Commands.Commands
{
  static class InsertCommand
  {
    /// <summary>A dropped file becomes a block definition named after it, with one selected instance.</summary>
    public static bool DropFileOnRhino(uint documentSerialNumber, string path)
    {
      var doc = RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber);
      if (doc == null || !File.Exists(path))
        return false;
      // The definition takes the file name without its extension, so parts/bolt.3dm gives bolt,
      // and keeps the full path as its source archive.
      var definition = new InstanceDefinition { Name = Path.GetFileNameWithoutExtension(path), SourceArchive = path };
      doc.InstanceDefinitions.Add(definition);
      // Every object is deselected first, so the new instance is left as the only selection.
      doc.Objects.ForEach(o => o.IsSelected = false);
      doc.Objects.Add(new InstanceObject { InstanceDefinition = definition, IsSelected = true });
      return true;
    }

    static InstanceObject Find(uint documentSerialNumber, Guid instanceId) =>
      RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber)?.Objects.OfType<InstanceObject>().FirstOrDefault(o => o.Id == instanceId);

    /// <summary>Writes the instance's attribute values into the buffer as "key=value" lines.</summary>
    public static bool GetBlockAttributeValues(uint documentSerialNumber, Guid instanceId, IntPtr values)
    {
      var instance = Find(documentSerialNumber, instanceId);
      if (instance == null)
        return false;
      // The user strings Color=red and Size=2 are written as "Color=red" and "Size=2" on separate
      // lines. No user strings writes an empty string.
      StringWrapper.SetStringOnPointer(values, string.Join("\n", instance.UserStrings.Select(kv => $"{kv.Key}={kv.Value}")));
      return true;
    }

    /// <summary>Sets the instance's attribute values from the "key=value" lines in the buffer.</summary>
    public static bool SetBlockAttributeValues(uint documentSerialNumber, Guid instanceId, IntPtr values)
    {
      var instance = Find(documentSerialNumber, instanceId);
      if (instance == null)
        return false;
      foreach (string line in StringWrapper.GetStringFromPointer(values).Split('\n'))
      {
        int equals = line.IndexOf('=');
        // The line is split at the first '=', so a value may itself contain '='. A line with no
        // '=', or one that starts with '=', is skipped. Keys and values are trimmed, and a
        // repeated key keeps its last value.
        if (equals > 0)
          instance.UserStrings[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
      }
      return true;
    }
  }
}
