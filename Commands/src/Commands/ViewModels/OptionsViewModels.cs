/*
 * View models for options pages. Named selections of a document are kept as raw bytes. Advanced
 * settings buffer their edits until the page deactivates. The licence model hands a typed key to
 * Licensing and shows the message it returns. OptionsDialogPages builds the licence page on a
 * FieldsPage whose apply does nothing, because the key is added only by the page's button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Runtime;
using Rhino.UI;

namespace Commands.ViewModels
{
  /// <summary>The document's named selections, kept as the bytes stored in the document.</summary>
  public class NamedSelectionsViewModel : ViewModel
  {
    public NamedSelectionsViewModel(uint documentSerialNumber)
    {
      DocumentSerialNumber = documentSerialNumber;
    }

    public uint DocumentSerialNumber { get; }

    public byte[] ArchiveBytes { get; set; }
  }

  /// <summary>The host's advanced settings: filtered by name, edited, and saved when the page deactivates.</summary>
  public class EditOptionsViewModel : ViewModel
  {
    readonly Dictionary<string, string> m_edits = new Dictionary<string, string>();
    string m_filter = string.Empty;

    public string Filter
    {
      get { return m_filter; }
      set
      {
        // Null becomes an empty filter, which matches every key because IndexOf of an empty string
        // is 0.
        m_filter = value ?? string.Empty;
        RaisePropertyChanged(() => Settings);
      }
    }

    /// <summary>
    /// Matches the filter as a case-insensitive substring of the key. A pending edit replaces the
    /// stored value, so the filter "grid" with the edit GridSize=5 lists GridSize as 5 before it is
    /// saved.
    /// </summary>
    public List<KeyValuePair<string, string>> Settings => AdvancedSettings.Values
      .Where(s => s.Key.IndexOf(m_filter, StringComparison.OrdinalIgnoreCase) >= 0)
      .Select(s => new KeyValuePair<string, string>(s.Key, m_edits.TryGetValue(s.Key, out string edit) ? edit : s.Value)).ToList();

    public void Edit(string name, string value) => m_edits[name] = value;

    public bool OnActivate(bool active)
    {
      // Edits are written only on deactivation and are then cleared, so a later deactivation does
      // not write them again. Activation changes nothing.
      if (!active)
      {
        foreach (var edit in m_edits)
          AdvancedSettings.Values[edit.Key] = edit.Value;
        m_edits.Clear();
      }
      return true;
    }
  }

  /// <summary>The host's licence state, and a key for the host to check.</summary>
  public class LicenseOptionsViewModel : ViewModel
  {
    public string State => Licensing.State;
    public string Key { get; set; }
    public string Message { get; private set; } = string.Empty;

    public bool AddKey()
    {
      bool added = Licensing.TryAddLicenseKey(Key, out string message);
      Message = message;
      RaisePropertyChanged(() => Message);
      return added;
    }

    public static void OptionsDialogPages(List<OptionsDialogPage> pages)
    {
      var viewModel = new LicenseOptionsViewModel();
      var key = new TextBox();
      key.TextChanged += (sender, e) => viewModel.Key = key.Text;
      var message = new Label();
      var add = new Button { Text = Localization.LocalizeString("Add License", 0) };
      add.Click += (sender, e) =>
      {
        viewModel.AddKey();
        message.Text = viewModel.Message;
      };
      pages.Add(new UI.FieldsPage("Licenses", () => { }, ("License", new Label { Text = viewModel.State }), ("Key", key), (string.Empty, add), (string.Empty, message)));
    }
  }
}
