// Stand-in of the host's UI SDK (Rhino.UI, Rhino.UI.Controls, Rhino.Render, Rhino.Resources, Rhino.Display):
// panels, pages, localization, resources and the few host controls the plug-in builds on.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using Eto.Forms;
using Eto.Mac;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.PlugIns;

namespace Rhino.UI
{
  public static class Localization
  {
    /// <summary>
    /// Always returns the English text unchanged in this stub, unlike Rhino, which returns the
    /// translation for the current language when it has one.
    /// </summary>
    public static string LocalizeString(string english, int contextId) => english;
  }

  public static class RhinoHelp
  {
    /// <summary>
    /// Only prints the topic at the command line here, whereas Rhino opens its help at that topic.
    /// </summary>
    public static void Show(string topic) => RhinoApp.WriteLine($"Help: {topic}");
  }

  public static class RhinoEtoApp
  {
    /// <summary>
    /// Always null in this stub, unlike Rhino, which gives its main window.
    /// </summary>
    public static Window MainWindow => null;
  }

  public static class DrawingUtilities
  {
    static Stream Resource(string name, Assembly assembly)
    {
      var stream = assembly.GetManifestResourceStream(name);
      if (stream == null)
        return null;
      var copy = new MemoryStream();
      stream.CopyTo(copy);
      copy.Position = 0;
      return copy;
    }

    public static System.Drawing.Icon IconFromResource(string name, Assembly assembly) =>
      Resource(name, assembly) is Stream s ? new System.Drawing.Icon(s) : null;

    public static System.Drawing.Icon IconFromResource(string name, System.Drawing.Size size, Assembly assembly) =>
      Resource(name, assembly) is Stream s ? new System.Drawing.Icon(s, size) : null;

    public static System.Drawing.Image ImageFromResource(string name, Assembly assembly) =>
      Resource(name, assembly) is Stream s ? System.Drawing.Image.FromStream(s) : null;
  }

  public class ViewModel : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    protected void RaisePropertyChanged<T>(Expression<Func<T>> property) => RaisePropertyChanged(((MemberExpression)property.Body).Member.Name);

    protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) =>
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    /// <summary>The unit system that distances show in.</summary>
    public string UnitSystem { get; private set; }

    public void UnitsDistanceDisplayAndPrecisionFromDoc(RhinoDoc doc) => UnitSystem = doc?.ModelUnitSystem;
  }

  public enum PanelType { System, PerDoc }

  public static class Panels
  {
    public class Entry
    {
      public PlugIn PlugIn;
      public Type Type;
      public string Caption;
      public PanelType PanelType;
      public bool Visible;
      Control control;
      public Control Control => control ?? (control = (Control)Activator.CreateInstance(Type));
    }

    public static readonly List<Entry> Registered = new List<Entry>();

    /// <summary>
    /// The icon argument is dropped in this stub, whereas Rhino shows it on the panel's tab.
    /// </summary>
    public static void RegisterPanel(PlugIn plugIn, Type panelType, string caption, System.Drawing.Icon icon, PanelType panelStyle = PanelType.System) =>
      Registered.Add(new Entry { PlugIn = plugIn, Type = panelType, Caption = caption, PanelType = panelStyle });

    static Entry Find(Guid panelId) => Registered.Find(e => Runtime.HostUtils.TypeId(e.Type) == panelId);

    public static bool IsPanelVisible(Guid panelId, bool isSelectedTab) => Find(panelId)?.Visible ?? false;

    /// <summary>Shows the panel: printed once, as the host leaves it open beside the command line.</summary>
    public static void OpenPanel(Guid panelId)
    {
      var entry = Find(panelId);
      entry.Visible = true;
      ConsoleScreen.Print(entry.Control, entry.Caption);
    }

    public static void ClosePanel(Guid panelId)
    {
      var entry = Find(panelId);
      entry.Visible = false;
      RhinoApp.WriteLine($"Panel closed: {entry.Caption}");
    }
  }

  public abstract class OptionsDialogPage
  {
    protected OptionsDialogPage(string englishPageTitle) => EnglishPageTitle = englishPageTitle;
    public virtual string EnglishPageTitle { get; }
    public virtual System.Drawing.Image PageImage => null;
    public List<OptionsDialogPage> Children { get; } = new List<OptionsDialogPage>();
    public abstract object PageControl { get; }
    public virtual bool OnActivate(bool active) => true;
    public virtual bool OnApply() => true;
    public virtual void OnCancel() { }
    public virtual void OnHelp() { }
  }

  public enum PropertyPageType { Custom, View }

  public class ObjectPropertiesPageEventArgs : EventArgs
  {
    public ObjectPropertiesPageEventArgs(RhinoDoc doc) => Document = doc;
    public RhinoDoc Document { get; }
    public uint DocRuntimeSerialNumber => Document.RuntimeSerialNumber;
    public RhinoObject[] Objects => Document.SelectedObjects.ToArray();
    public int ObjectCount => Objects.Length;
    public Rhino.Display.RhinoViewport Viewport => Document.ActiveViewport;
  }

  public abstract class ObjectPropertiesPage
  {
    public virtual PropertyPageType PageType => PropertyPageType.Custom;
    public abstract string EnglishPageTitle { get; }
    public abstract object PageControl { get; }
    public virtual System.Drawing.Icon PageIcon(System.Drawing.Size sizeInPixels) => null;
    public virtual bool ShouldDisplay(ObjectPropertiesPageEventArgs e) => e.ObjectCount > 0;
    public virtual bool OnActivate(bool active) => true;
    public virtual Result RunScript(ObjectPropertiesPageEventArgs e) => Result.Nothing;
    public virtual void UpdatePage(ObjectPropertiesPageEventArgs e) { }

    /// <summary>Calls back with the page's current event args, so the page can change the selection.</summary>
    public void ModifyPage(Action<ObjectPropertiesPageEventArgs> callbackAction) => callbackAction(new ObjectPropertiesPageEventArgs(RhinoDoc.ActiveDoc));
  }

  public class ObjectPropertiesPageCollection
  {
    readonly List<ObjectPropertiesPage> pages;
    internal ObjectPropertiesPageCollection(List<ObjectPropertiesPage> pages) => this.pages = pages;
    public void Add(ObjectPropertiesPage page) => pages.Add(page);
  }
}

namespace Rhino.Display
{
  /// <summary>A false-colour analysis that an object shows, and its range.</summary>
  public class VisualAnalysisMode
  {
    public string Name { get; set; }
    public double Minimum { get; set; }
    public double Maximum { get; set; }
  }

  public class RhinoViewport
  {
    public string Name { get; set; }
    public bool IsParallelProjection { get; set; }
  }
}

namespace Rhino.UI.Controls
{
  public class Divider : Drawable { }

  public class RhinoPropertiesPageTableLayout : TableLayout { }

  /// <summary>A number box whose distances show in the view model's units.</summary>
  public class NumericUpDownWithUnitParsing : NumericStepper
  {
    public NumericUpDownWithUnitParsing(bool allowNegative) => MinValue = allowNegative ? double.MinValue : 0;
    /// <summary>
    /// Only puts the unit system's name in the tooltip here, whereas Rhino's control formats and
    /// parses the typed values in the document's units.
    /// </summary>
    public void UseViewModelUnits(ViewModel viewModel) => ToolTip = viewModel?.UnitSystem;
  }

  public abstract class FactoryBase
  {
    public static readonly List<Type> Registered = new List<Type>();
    /// <summary>Registers the plug-in's factories (its classes that derive from this one).</summary>
    public static void Register(PlugIn plugIn) => Registered.AddRange(Derived<FactoryBase>(plugIn.Assembly));

    internal static IEnumerable<Type> Derived<T>(Assembly assembly) => assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(T)) && !t.IsAbstract);
  }
}

namespace Rhino.Render
{
  using Rhino.UI.Controls;

  public abstract class RenderContent
  {
    public static readonly List<Type> Registered = new List<Type>();
    public static void RegisterContent(PlugIn plugIn) => Registered.AddRange(FactoryBase.Derived<RenderContent>(plugIn.Assembly));
  }

  public abstract class CustomRenderMeshProvider
  {
    public static readonly List<Type> Registered = new List<Type>();
    public static void RegisterProviders(Assembly assembly, Guid plugInId) => Registered.AddRange(FactoryBase.Derived<CustomRenderMeshProvider>(assembly));
  }
}

namespace Rhino.Resources
{
  public static class ResourceIds
  {
    public const string MacroEditorIco = "Rhino.Resources.MacroEditor.ico";
    public const string DraftAngleAnalysisIco = "Rhino.Resources.DraftAngleAnalysis.ico";
    public const string EdgeContinuityIco = "Rhino.Resources.EdgeContinuity.ico";
    public const string DocumentUsertextIco = "Rhino.Resources.DocumentUsertext.ico";
  }
}

namespace Rhino.Resources.Assets.Rhino.SystemDrawing
{
  public static class Icons
  {
    /// <summary>The host's icon of that id, or null when it has none.</summary>
    public static System.Drawing.Icon TryGet(string resourceId) => global::Rhino.UI.DrawingUtilities.IconFromResource(resourceId, typeof(Icons).Assembly);
  }
}
