/*
 * Connects this plug-in to the Rhino host and keeps named-selection data in saved files. The
 * constructor and OnLoad register panels, named callbacks and native hooks. CreateCommands turns
 * each embedded ".py" resource into a dynamic command. The pages overrides add entries to the
 * document properties, object properties and options dialogs. WriteDocument,
 * ShouldCallWriteDocument and ReadDocument save and load a byte array held by the
 * NamedSelectionsViewModel that each document keeps in its RuntimeData.
 */
using Commands.Commands;

using Rhino;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.PlugIns;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI;
using Rhino.UI.Controls;
using Rhino.UI.ObjectProperties;

using System;
using System.Collections.Generic;
using System.Linq;
using Commands.ViewModels;
using Rhino.Commands;
using Rhino.Render;
using Rhino.UI.ViewModels;
using Eto.Forms;

namespace Commands
{
  public class CommandsPlugIn : PlugIn
  {
    public CommandsPlugIn()
    {
      // Instance must be set before RegisterSystemPanels, because panel registration passes
      // Instance as the owning plug-in.
      Instance = this;

      // OnLoad calls this again; the static g_system_panels_registered flag turns the second call
      // into a no-op.
      RegisterSystemPanels();

      HostUtils.RegisterNamedCallback("ShowLayoutDialog", UI.NewLayoutDialog.ShowLayoutDialog);

      HostUtils.RegisterNamedCallback("ProtocolHandler", ProtocolHandler.HandleProtocolUrl);
      HostUtils.RegisterNamedCallback("SvgClipboard", CopyToClipboardSvgCommand.SvgToClipboard);
    }
    public static CommandsPlugIn Instance { get; private set; }

    public static bool PackageManagerApplicationRestartRequired { get; set; }
    public static GridView LtGrid { get; set; }

    /// <summary>
    /// A static field holds the delegate, so the garbage collector does not collect the instance
    /// handed to native code in OnLoad.
    /// </summary>
    internal static GetTextFieldCallback GetTextFieldHook = OnGetTextFieldHook;

    /// <summary>
    /// The native caller passes a string buffer and screen coordinates. The chosen field text is
    /// written into that buffer, and true is returned only if that text is not blank, so a
    /// cancelled dialog returns false.
    /// </summary>
    protected static bool OnGetTextFieldHook(IntPtr fieldString, int x, int y)
    {
      var pt = new System.Drawing.Point(x, y);
      string formattedFields = GetTextField(pt);
      StringWrapper.SetStringOnPointer(fieldString, formattedFields);
      return !string.IsNullOrWhiteSpace(formattedFields);
    }

    protected static string GetTextField(System.Drawing.Point location)
    {
      var viewModel = new TextFieldViewModel(RhinoDoc.ActiveDoc, true);
      Eto.Drawing.Point? pt = null;
      // -1 in either coordinate means no location, so the dialog gets no position. For example,
      // (-1, 200) leaves pt null.
      if (location.X != -1 && location.Y != -1)
      {
        pt = new Eto.Drawing.Point(location.X, location.Y);
      }
      var dlg = TextFieldPanel.CreateDialog(viewModel, pt);
      var formattedFieldString = string.Empty;
      // Only Result.Success produces a format string; any other dialog result returns the empty
      // string.
      switch (dlg.ShowModal(RhinoEtoApp.MainWindow))
      {
        case Rhino.Commands.Result.Success:
        {
          formattedFieldString = viewModel.CalculateFinalFormatString();
          }
          break;
      }

      return formattedFieldString;
    }

    /// <summary>
    /// Returns the PlugIns Icon
    /// </summary>
    /// <param name="resourceName">The icon's name without '.ico' extension</param>
    /// <returns>An instance of System.Drawing.Icon</returns>
    public static System.Drawing.Icon GetIcon(string resourceName)
    {
      // For example "foo" becomes "Commands.Resources.foo.ico".
      string name = $"{nameof(Commands)}.Resources.{resourceName}.ico";
      return DrawingUtilities.IconFromResource(name, typeof(CommandsPlugIn).Assembly);
    }

    /// <summary>
    /// Returns the PlugIns Image
    /// </summary>
    /// <param name="resourceName">The image's name with .png extension</param>
    /// <returns>An instance of System.Drawing.Image</returns>
    public static System.Drawing.Image GetImage(string resourceName)
    {
      // Unlike GetIcon, the caller supplies the extension. For example, "advanced_settings.png"
      // becomes "Commands.Resources.advanced_settings.png".
      string name = $"{nameof(Commands)}.Resources.{resourceName}";
      return DrawingUtilities.ImageFromResource(name, typeof(CommandsPlugIn).Assembly);
    }

    /// <summary>
    /// Load the plug-in
    /// </summary>
    protected override LoadReturnCode OnLoad(ref string errorMessage)
    {
      // A failed base load is returned unchanged, before any hooks or registrations happen.
      LoadReturnCode rc = base.OnLoad(ref errorMessage);
      if (rc != LoadReturnCode.Success)
        return rc;

      // Hands the managed callbacks to the native command layer. GetTextFieldHook goes through its
      // static field so it stays reachable.
      CommandsUnsafeNativeMethods.CRhCmnCommandsCallbacks_SetHooks(
          ShowBlockProperties.ShowBlockPropertiesWindow,
          InsertCommand.DropFileOnRhino,
          InsertCommand.GetBlockAttributeValues,
          InsertCommand.SetBlockAttributeValues,
          GetTextFieldHook,
          UI.AnnotationStyles.StyleOptionsDialogPage.g_is_annotation_style_page
          );

      Rhino.UI.Controls.FactoryBase.Register(this);
      // Register custom renderings
      RenderContent.RegisterContent(this);
      // Register CustomRenderMeshProvider
      CustomRenderMeshProvider.RegisterProviders(GetType().Assembly, Id);

      RegisterSystemPanels();

      PackageManager.CleanUpUninstalledPackages();
      PackageManager.RegisterUnknownPlugInDataEventHandler();

      return LoadReturnCode.Success;
    }

    /// <summary>
    /// Registers the system panels, unless they have already been registered.
    /// </summary>
    internal static void RegisterSystemPanels()
    {
      if (g_system_panels_registered)
      {
        return;
      }

      Panels.RegisterPanel(
        Instance, 
        typeof(Commands.MacroEditorCommand.MacroEditorPanel), 
        Localization.LocalizeString("Macro Editor", 634), //Macro Editor general panel title.
        Rhino.Resources.Assets.Rhino.SystemDrawing.Icons.TryGet(Rhino.Resources.ResourceIds.MacroEditorIco));

      UI.AnalysisDisplayPanel.RegisterPanel(
        typeof(UI.DraftAngleAnalysis.DraftAngleAnalysisPanel), 
        Localization.LocalizeString("Draft Angle Analysis", 1995), 
        Rhino.Resources.ResourceIds.DraftAngleAnalysisIco,
        false);

      UI.AnalysisDisplayPanel.RegisterPanel(
        typeof(UI.EdgeContinuity.EdgeContinuityPanel), 
        Localization.LocalizeString("Edge Continuity", 1996), 
        Rhino.Resources.ResourceIds.EdgeContinuityIco,
        false);

      // The flag is set only after all three registrations have run.
      g_system_panels_registered = true;
    }

    /// <summary>For Commands Plug-ins, this should always be PlugInLoadTime.AtStartup, so the plug-in is
    /// initialized at startup.</summary>
    public override PlugInLoadTime LoadTime
    {
      get { return PlugInLoadTime.AtStartup; }
    }

    protected override void CreateCommands()
    {
      base.CreateCommands();

      // Each embedded resource whose name ends in ".py" becomes one dynamic command.
      foreach (string name in Assembly.GetManifestResourceNames())
      {
        if (name.EndsWith(".py", StringComparison.InvariantCulture))
        {
          // The search for the last dot starts just before ".py". For "A.B.TestFoo.py" (length 14)
          // the search starts at index 10 and finds the dot at 3, so start is 4 and the command
          // name is "TestFoo". If there is no other dot, start is 0 and the whole base name is
          // used.
          int start = name.LastIndexOf(".", name.Length - ".py".Length - 1, StringComparison.CurrentCultureIgnoreCase) + 1;
          string commandName = name.Substring(start, name.Length - ".py".Length - start);
          // Names that start with "Test" (case-sensitive) get a PythonTestCommand; all others get
          // a PythonCommand.
          Rhino.Commands.Command cmd = commandName.StartsWith("Test", StringComparison.InvariantCulture) ? new PythonTestCommand(commandName, name) : new PythonCommand(commandName, name);
          HostUtils.RegisterDynamicCommand(this, cmd);
        }
      }
    }


    private static bool g_system_panels_registered;

    /// <summary>
    /// Signature of the native text-field hook, used by GetTextFieldHook.
    /// </summary>
    internal delegate bool GetTextFieldCallback(IntPtr fieldString, int x, int y);

    #region DocumentPropertiesDialogPages
    protected override void DocumentPropertiesDialogPages(RhinoDoc doc, List<OptionsDialogPage> pages)
    {
      pages.Add(new UI.AnnotationStyles.StylesOptionsDialogPage(doc));
      // This helper adds its own pages to the list instead of returning a page.
      UI.EarthLocationOptionsDialogPage.DocumentPropertiesDialogPages(doc, pages);
      pages.Add(new UserStringsDocumentOptionsPage(doc));
      UI.DocumentProperties.DocumentPropertiesHost.AddPages(doc, pages);
    }
    #endregion

    #region ObjectPropertiesPages
    protected override void ObjectPropertiesPages(ObjectPropertiesPageCollection collection)
    {
      collection.Add(new UI.TestTextEditPropertiesPage());
      collection.Add(new TestObjectPropertiesPage());
      collection.Add(new TestViewPropertiesPage());
      collection.Add(new UserStringLayoutControl());
      collection.Add(new UserStringsObjectPropertiesPage());
    }

    /// <summary>
    /// Reuses the object test page's panel but appears as a view page. It shows only when the
    /// developer toggle is on and the viewport is parallel; a null viewport also counts as visible.
    /// </summary>
    class TestViewPropertiesPage : TestObjectPropertiesPage
    {
      /// <summary>
      /// Per-instance counter, incremented on every UpdatePage and shown in the label.
      /// </summary>
      private int m_update_count = 0;

      public override PropertyPageType PageType
      {
        get { return PropertyPageType.View; }
      }

      public override string EnglishPageTitle
      {
        get { return "TestViewPropertiesPage"; }
      }

      public override bool ShouldDisplay(ObjectPropertiesPageEventArgs e)
      {
        bool visible = Commands.Developer.TestShowTestPropertiesPanels.Instance.Show;
        if (visible)
        {
          visible = e.Viewport?.IsParallelProjection ?? true;
        }
        return visible;
      }

      public override void UpdatePage(ObjectPropertiesPageEventArgs e)
      {
        DumpEventArgs(e, "UpdatePage");
        ContentControl.Label.Text = $"Viewport({e.Viewport?.Name ?? "null"}) - UpdatePage({++m_update_count})";
      }
    }

    class TestObjectPropertiesPage : ObjectPropertiesPage
    {
      /// <summary>
      /// Static, so one sequence number prefixes the output of every test page instance of both
      /// classes.
      /// </summary>
      protected static int g_debug_print_count = 0;

      protected ContentPanel ContentControl;

      /// <summary>
      /// The panel is created on first access and then reused. UpdatePage dereferences
      /// ContentControl, so PageControl must have been read first.
      /// </summary>
      public override object PageControl => ContentControl ?? (ContentControl = new ContentPanel(this));

      public override string EnglishPageTitle => "TestObjectPropertiesPage";

      public override System.Drawing.Icon PageIcon(System.Drawing.Size sizeInPixels)
      {
        return DrawingUtilities.IconFromResource($"{nameof(Commands)}.Resources.test-resolution.ico", sizeInPixels, GetType().Assembly);
      }

      public override bool ShouldDisplay(ObjectPropertiesPageEventArgs e)
      {
        return Commands.Developer.TestShowTestPropertiesPanels.Instance.Show;
      }

      public override bool OnActivate(bool active)
      {
        RhinoApp.WriteLine($"{g_debug_print_count++}::{nameof(TestObjectPropertiesPage)}::OnActivate({active})");
        return base.OnActivate(active);
      }

      public override Result RunScript(ObjectPropertiesPageEventArgs e)
      {
        DumpEventArgs(e, "RunScript");
        int index = 0;
        foreach(RhinoObject rhinoObject in e.Objects)
        {
          // A null entry prints Guid.Empty instead of throwing.
          RhinoApp.WriteLine($"{index++}:Object Id:{rhinoObject?.Id ?? Guid.Empty}");
        }
        return Result.Success;
      }

      protected void DumpEventArgs(ObjectPropertiesPageEventArgs e, string reason)
      {
        RhinoApp.WriteLine($"{g_debug_print_count++}::{reason}::Document({e.DocRuntimeSerialNumber}:{e.Document}) Selected object count({e.ObjectCount})");
      }

      public override void UpdatePage(ObjectPropertiesPageEventArgs e)
      {
        DumpEventArgs(e, "UpdatePage");
        // Refreshes the numeric control's units from the current document and restarts the
        // ModifyPage counter for the new selection.
        ContentControl.ViewModel.UnitsDistanceDisplayAndPrecisionFromDoc(e.Document);
        ContentControl.ModifyCount = 0;
        ContentControl.Label.Text = $"ObjectCount = {e.ObjectCount}";
      }

      protected class ContentPanel : Panel
      {
        public class TestViewModel : ViewModel
        {
        }

        public ContentPanel(ObjectPropertiesPage page)
        {
          DataContext = new TestViewModel();

          var button = new Button
          {
            Text = "Call ModifyPage"
          };
          button.Click += (sender, args) =>
          {
            // ModifyPage runs the callback with fresh event args; each run increments ModifyCount
            // and shows the object count.
            page.ModifyPage(
              eventArgs =>
              {
                Label.Text = $"OnModifyPage({++ModifyCount}) eventArgs.ObjectCount({eventArgs.ObjectCount})";
              }               
            );
          };

          Label = new Label();

          // Shares the panel's view model units, which UpdatePage refreshes from the document.
          var numeric = new NumericUpDownWithUnitParsing(true);
          numeric.UseViewModelUnits(ViewModel);

          var view = new RhinoPropertiesPageTableLayout
          {
            Rows =
            {
              button,
              Label,
              numeric,
              null
            }
          };
          Content = view;

          if (HostUtils.RunningOnOSX)
          {
            Size = new Eto.Drawing.Size(600, 800);
          }
        }

        public int ModifyCount { get; set; }

        public Label Label { get; }

        /// <summary>
        /// Null if DataContext is replaced by another type.
        /// </summary>
        public TestViewModel ViewModel => DataContext as TestViewModel;
      }
    }

    #endregion

    #region OptionsDialogPages

    protected override void OptionsDialogPages(List<OptionsDialogPage> pages)
    {
      pages.Add(new EditSettingsOptionsDialogPage());
      pages.Add(new UI.PluginManagerPage());
      ViewModels.LicenseOptionsViewModel.OptionsDialogPages(pages);
    }

    class EditSettingsOptionsDialogPage : OptionsDialogPage
    {
      /// <summary>
      /// Created lazily by PageControl. OnActivate reads m_host.DataContext, so PageControl must
      /// have been read before activation.
      /// </summary>
      Eto.Forms.Control m_host;
      public EditSettingsOptionsDialogPage()
        : base(Localization.LocalizeString("Advanced", 26))
      {
      }

      private System.Drawing.Image m_page_image = null;
      public override System.Drawing.Image PageImage
      {
        get
        {
          // The image is loaded from resources once and cached.
          return m_page_image ?? (m_page_image = GetImage("advanced_settings.png"));
        }
      }

      public override bool OnActivate(bool active)
      {
        var viewmodel = m_host.DataContext as ViewModels.EditOptionsViewModel;
        // Without an EditOptionsViewModel the page activates anyway (true).
        return viewmodel?.OnActivate(active) ?? true;
      }

      public override object PageControl 
      { 
        get
        {
          return m_host ?? (m_host = new UI.EditOptionsPanel
          {
            DataContext = new ViewModels.EditOptionsViewModel()
          });
        }
      }

      public override void OnHelp()
      {
        RhinoHelp.Show("Options/Advanced.htm");
      }
    }
    #endregion

    protected override void WriteDocument(RhinoDoc doc, BinaryArchiveWriter archive, FileWriteOptions options)
    {
      // Gets the document's view model, creating one with the factory if none is stored. The
      // factory uses options.RhinoDoc's serial number.
      var viewModel = doc.RuntimeData.GetValue<NamedSelectionsViewModel>(typeof(NamedSelectionsViewModel), rhinoDoc => new NamedSelectionsViewModel(options.RhinoDoc.RuntimeSerialNumber)) ?? new NamedSelectionsViewModel(options.RhinoDoc.RuntimeSerialNumber);
      // A null or empty byte array writes nothing, not even the chunk version.
      if (viewModel?.ArchiveBytes == null || !viewModel.ArchiveBytes.Any())
      {
        return;
      }
      
      // The 1.0 chunk version comes before the bytes; ReadDocument accepts only 1.0.
      archive.Write3dmChunkVersion(1, 0);
      archive.WriteByteArray(viewModel.ArchiveBytes);
    }

    protected override bool ShouldCallWriteDocument(FileWriteOptions options)
    {
      // Saves of geometry only or selected objects only never include named-selection data.
      if (options.WriteGeometryOnly || options.WriteSelectedObjectsOnly)
      {
        return false;
      }
      var doc = options.RhinoDoc;
      // Returns true only if the document already has a view model in RuntimeData; no view model
      // is created otherwise.
      if (doc != null && doc.RuntimeData.ContainsKey(typeof(NamedSelectionsViewModel)))
      {
        var viewModel = doc.RuntimeData.GetValue<NamedSelectionsViewModel>(typeof(NamedSelectionsViewModel), rhinoDoc => new NamedSelectionsViewModel(doc.RuntimeSerialNumber)) ?? new NamedSelectionsViewModel(doc.RuntimeSerialNumber);
        // An empty but non-null array still returns true; WriteDocument then writes nothing.
        return viewModel?.ArchiveBytes != null;
      }
      return false;
    }

    protected override void ReadDocument(RhinoDoc doc, BinaryArchiveReader archive, FileReadOptions options)
    {
      int major, minor;
      archive.Read3dmChunkVersion(out major, out minor);

      // Any other version is ignored and its bytes are not read.
      if (major != 1 || minor != 0)
      {
        return;
      }
      
      // Finds the document by serial number and gets or creates its view model; the read bytes are
      // stored on it for later use.
      var viewModel = RhinoDoc.FromRuntimeSerialNumber(doc.RuntimeSerialNumber)?.RuntimeData.GetValue<NamedSelectionsViewModel>(typeof(NamedSelectionsViewModel), rhinoDoc => new NamedSelectionsViewModel(doc.RuntimeSerialNumber)) ?? new NamedSelectionsViewModel(doc.RuntimeSerialNumber);
      viewModel.ArchiveBytes = archive.ReadByteArray();
    }
  }
}
