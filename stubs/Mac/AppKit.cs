// Stand-ins of the macOS bindings that FontPickerHandler uses (AppKit, Foundation, CoreGraphics,
// ObjCRuntime) and of the native font picker control RhinoMacBindings.MRFontPicker.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace Foundation
{
  public class NSString : AppKit.NSObject
  {
    public NSString(string value) => Value = value;
    public string Value { get; }
    public override string ToString() => Value;
  }

  public class NSDictionary : AppKit.NSObject { }

  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
  public class ExportAttribute : Attribute
  {
    public ExportAttribute(string selector) => Selector = selector;
    public string Selector { get; }
  }
}

namespace ObjCRuntime
{
  /// <summary>A native selector, named by its text.</summary>
  public class Selector
  {
    public Selector(string name) => Name = name;
    public string Name { get; }
  }
}

namespace CoreGraphics
{
  public struct CGSize
  {
    public CGSize(double width, double height) { Width = width; Height = height; }
    public double Width { get; set; }
    public double Height { get; set; }
  }
}

namespace AppKit
{
  public class NSObject
  {
    readonly Dictionary<string, (NSObject observable, string keyPath)> bindings = new Dictionary<string, (NSObject, string)>();

    public void Bind(NSString binding, NSObject observable, string keyPath, NSDictionary options) =>
      bindings[binding.Value] = (observable, keyPath);

    /// <summary>Pushes a new value of a bound binding into the bound object's exported property.</summary>
    protected void DidChange(string binding, NSObject value)
    {
      if (!bindings.TryGetValue(binding, out var bound))
        return;
      bound.observable.GetType().GetProperties()
        .First(p => p.GetCustomAttributes(typeof(ExportAttribute), true).Cast<ExportAttribute>().Any(e => e.Selector == bound.keyPath))
        .SetValue(bound.observable, value);
    }
  }

  public class NSView : NSObject
  {
    public virtual CGSize FittingSize => new CGSize(0, 0);
  }

  public class NSControl : NSView
  {
    public string StringValue { get; set; } = string.Empty;
    public bool Editable { get; set; } = true;
  }

  public class NSFont : NSObject
  {
    public static double SystemFontSize => 13;
    public static NSFont SystemFontOfSize(double size) => FromFontName(".AppleSystemUIFont", size);
    public static NSFont FromFontName(string name, double size) => new NSFont { FamilyName = name, PointSize = size };
    public string FamilyName { get; private set; }
    public double PointSize { get; private set; }
  }
}

namespace RhinoMacBindings
{
  /// <summary>The native font picker: shows its font's name, and reports a new font through "value".</summary>
  public class MRFontPicker : AppKit.NSControl
  {
    AppKit.NSFont selectedFont;

    public AppKit.NSFont SelectedFont
    {
      get => selectedFont;
      set
      {
        selectedFont = value;
        StringValue = value == null ? string.Empty : $"{value.FamilyName} {value.PointSize}";
        DidChange("value", value);
      }
    }

    public bool Awake { get; private set; }

    public void AwakeFromNib() => Awake = true;

    /// <summary>The text at the font's size, with a margin.</summary>
    public override CGSize FittingSize => new CGSize(StringValue.Length * (selectedFont?.PointSize ?? 13) / 2 + 16, (selectedFont?.PointSize ?? 13) + 8);
  }
}
