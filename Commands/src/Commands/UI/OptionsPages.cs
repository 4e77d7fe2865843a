/*
 * Pages and a panel for the host. A test object properties page renames the selected objects while
 * TestShowTestPropertiesPanels has Show set. A plug-in page lists the installed plug-ins. An
 * advanced settings panel rebuilds itself from EditOptionsViewModel whenever its data context or
 * its filter text changes.
 */
using System.Linq;
using Eto.Forms;
using Rhino;
using Rhino.PlugIns;
using Rhino.UI;

namespace Commands.UI
{
  /// <summary>Test page that names the selected objects; shown while the test pages are on.</summary>
  class TestTextEditPropertiesPage : ObjectPropertiesPage
  {
    readonly TextBox m_name = new TextBox();
    Control m_control;

    public TestTextEditPropertiesPage()
    {
      // Every text change renames all selected objects of the active document, not only the
      // objects the page was last updated with.
      m_name.TextChanged += (sender, e) =>
      {
        foreach (var obj in RhinoDoc.ActiveDoc.SelectedObjects)
          obj.Name = m_name.Text;
      };
    }

    public override string EnglishPageTitle => "TestTextEditPropertiesPage";

    /// <summary>
    /// The layout is built on first access and reused after that.
    /// </summary>
    public override object PageControl => m_control ?? (m_control = OkCancelDialog.Layout(("Name", m_name)));

    /// <summary>
    /// The page depends on the command having been constructed, because Instance is set only in the
    /// command's constructor.
    /// </summary>
    public override bool ShouldDisplay(ObjectPropertiesPageEventArgs e) => Commands.Developer.TestShowTestPropertiesPanels.Instance.Show;

    /// <summary>
    /// Shows the first object's name, or an empty text when there is no object or it has no name.
    /// </summary>
    public override void UpdatePage(ObjectPropertiesPageEventArgs e) => m_name.Text = e.Objects.FirstOrDefault()?.Name ?? string.Empty;
  }

  /// <summary>The host's plug-ins: name, version and whether each is loaded.</summary>
  class PluginManagerPage : OptionsDialogPage
  {
    public PluginManagerPage() : base(Localization.LocalizeString("Plug-ins", 0))
    {
    }

    public override object PageControl
    {
      // A new list is built on each read, so the loaded state reflects the moment the page is
      // read.
      get
      {
        var list = new StackLayout();
        foreach (var plugIn in PlugIn.Installed)
          list.Items.Add(new Label { Text = $"{plugIn.Name} {plugIn.Version} {(PlugIn.Loaded.Contains(plugIn) ? "loaded" : "not loaded")}" });
        return list;
      }
    }
  }

  /// <summary>The host's advanced settings, filtered by a text and edited through EditOptionsViewModel.</summary>
  class EditOptionsPanel : Panel
  {
    public EditOptionsPanel()
    {
      DataContextChanged += (sender, e) => Build();
    }

    void Build()
    {
      var viewModel = (ViewModels.EditOptionsViewModel)DataContext;
      var filter = new TextBox { Text = viewModel.Filter };
      filter.TextChanged += (sender, e) =>
      {
        viewModel.Filter = filter.Text;
        Build();
      };
      var layout = OkCancelDialog.Layout(("Filter", filter));
      foreach (var setting in viewModel.Settings)
      {
        var value = new TextBox { Text = setting.Value };
        value.TextChanged += (sender, e) => viewModel.Edit(setting.Key, value.Text);
        layout.Rows.Add(new TableRow(setting.Key, value));
      }
      Content = layout;
    }
  }
}
