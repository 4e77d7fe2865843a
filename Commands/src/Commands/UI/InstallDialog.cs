/*
 * Confirmation dialogs that install or uninstall one package through a YakClient while showing
 * status and progress, then close with a true result and tell the package manager view model. The
 * constructor builds the layout from virtual text properties, so the subclass changes the wording
 * without rebuilding it. On click, the handler pins the window location and reveals the hidden
 * progress area. It then disables the default button and awaits the client. On success, a timer
 * closes the dialog and UpdatePackageManager is queued on the UI thread. On failure, the button is
 * enabled again so the user can retry.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Linq;
using Eto.Forms;
using Eto.Drawing;
using Rhino.UI;
using Rhino.PlugIns;
using Rhino.UI.Controls;
using Yak;
using Commands.ViewModels;
using Commands.Models;
using Rhino;
using Rhino.FileIO;

namespace Commands.UI
{
  /// <summary>
  /// Holds the package name and version taken from the PackageInformation, and the controls and
  /// cancellation source that the click handlers share.
  /// </summary>
  class InstallDialog : AutoSizingDialogCommands<bool>
  {
    protected PackageManagerViewModel _pmvm;
    PackageInformation _pi;
    protected string _name;
    protected string _version;
    protected Button _default;
    Button _cancel;
    protected Control _progress_stack;
    protected ProgressBar _progress;
    protected Point _loc;
    CancellationTokenSource _cts;

    public virtual string DefaultButtonText => Localization.LocalizeString("Install", 1485);
    public virtual string ActionMessage => Localization.LocalizeString("The following packages will be downloaded and installed:", 2179);
    public virtual string PackageText => $"{_name} ({_version})";

    public InstallDialog(PackageManagerViewModel pmvm, PackageInformation pi)
    {
      // Name and version are assigned before any virtual text property is read below, so overrides
      // that format _name already see the value.
      _pmvm = pmvm;
      _pi = pi;
      _name = pi.Name;
      // With no selected version this is null, and PackageText then shows empty parentheses.
      _version = pi.SelectedVersion?.Number;
      Title = Localization.LocalizeString("Package Manager", 1482);
      ClientSize = new Size(520, -1);
      _default = new Button { Text = DefaultButtonText };
      _default.Click += Default_Click;
      _cancel = new Button { Text = Localization.LocalizeString("Cancel", 2161) };
      _cancel.Click += Abort_Click;
      _status = new Label { TextAlignment = TextAlignment.Left };
      _progress = new ProgressBar { Enabled = false, MaxValue = 100 };
      // Starts hidden and is shown only once an action begins, so the first view is just the
      // confirmation text and buttons.
      _progress_stack = new StackLayout
      {
        HorizontalContentAlignment = HorizontalAlignment.Stretch,
        Spacing = 5,
        Visible = false,
        Items = { new Divider(), _status, _progress }
      };
      Content = new StackLayout
      {
        HorizontalContentAlignment = HorizontalAlignment.Stretch,
        Orientation = Orientation.Vertical,
        Spacing = 5,
        Padding = 10,
        Items =
        {
          new Label{ Text = ActionMessage, TextAlignment = TextAlignment.Left },
          new Label{ Text = PackageText, TextAlignment = TextAlignment.Left },
          _progress_stack,
          new StackLayoutItem(null, true),
          new StackLayout
          {
            Orientation = Orientation.Horizontal,
            HorizontalContentAlignment = HorizontalAlignment.Right,
            Spacing = 5,
            Items = { null, _cancel, _default }
          }
        }
      };
      DefaultButton = _default;
      AbortButton = _cancel;
    }

    void Abort_Click(object sender, EventArgs args)
    {
      // _cts exists only after Default_Click has run, so cancelling before that just closes the
      // dialog.
      _cts?.Cancel();
      Close();
    }

    public virtual async void Default_Click(object sender, EventArgs args)
    {
      var client = new YakClient();

      _loc = Location; // Set size changed and location changed events to bound this location.
      LocationChanged += ResetLocation;
      _progress_stack.Visible = true;
      _status.Text = Localization.LocalizeString("Downloading...:", 4) + $"  {_name}\n";
      _default.Enabled = false;
      _cts = new CancellationTokenSource();

      // Progress<T> reports on the context it was created on, here the UI click handler, so
      // UpdateStatus can touch the progress bar directly.
      var pb = new Progress<float>(UpdateStatus);

      var result = await client.Install(_name, _version, _cts.Token, pb);
      var successText = Localization.LocalizeString("Successfully installed package", 0) ?? "";
      UpdateTextStatus(result);
      // Make sure these files actually move.
      await Task.Delay(500);
      // An empty, whitespace or failure result skips closing and notification, so the dialog stays
      // open showing the status.
      if (!string.IsNullOrWhiteSpace(result) && result.StartsWith(successText))
      {
        UpdateTextStatus(Localization.LocalizeString("Install finished. Restart Rhino to load new plugin.", 0));
        // Eto's UITimer interval is in seconds, so the finished message stays visible for about
        // two seconds before Close(true) returns a true result.
        var timer = new UITimer { Interval = 2 };
        // The timer stops itself before closing, so Close runs only once.
        timer.Elapsed += (sn, ev) => { timer.Stop(); Close(true); };
        timer.Start();
        // Notify the modified handler that a new plugin was installed.
        RhinoApp.InvokeOnUiThread((Action)UpdatePackageManager);
      }
      else
        _default.Enabled = true;
    }

    /// <summary>
    /// Unsubscribes before setting Location, so this assignment does not fire the handler again;
    /// the pinned position is restored only for the first move.
    /// </summary>
    protected void ResetLocation(object sender, EventArgs e)
    {
      LocationChanged -= ResetLocation;
      Location = _loc;
    }

    /// <summary>
    /// Places the dialog's centre on the owner's centre; for example, an owner at X=100 with width
    /// 800 has its centre at 500, and a 520-wide dialog then gets X=240. With no owner, nothing
    /// moves.
    /// </summary>
    public void CenterFormOnParentWindow()
    {
      var parentWindow = Owner;
      if (parentWindow == null)
        return;
      var xCenterOfParent = Convert.ToInt32(parentWindow.Location.X + 0.5 * parentWindow.Width);
      var yCenterOfParent = Convert.ToInt32(parentWindow.Location.Y + 0.5 * parentWindow.Height);
      var xHalfWidth = Convert.ToInt32(0.5 * Width);
      var yHalfHeight = Convert.ToInt32(0.5 * Height);
      var xLocation = xCenterOfParent - xHalfWidth;
      var yLocation = yCenterOfParent - yHalfHeight;
      Location = new Point(xLocation, yLocation);
    }

    void UpdateStatus(float value)
    {
      // Reported values from 0 to 1 are scaled to the 0–100 range and truncated, so 0.377 becomes
      // 37.
      _progress.Value = (int)(value * _progress.MaxValue);
    }

    protected void UpdatePackageManager()
    {
      _pmvm.UpdateNewlyInstalledPackage(_name, _version);
    }
  }
  /// <summary>
  /// Reuses the install dialog's layout and helpers but overrides the texts to describe removal.
  /// Its click handler calls Remove without a cancellation source, so Cancel only closes the
  /// window. A result is treated as success unless it contains the localized not-installed message.
  /// </summary>
  class UninstallDialog : InstallDialog
  {
    public override string DefaultButtonText => Localization.LocalizeString("Uninstall", 2165);
    public override string ActionMessage => Localization.LocalizeString("The following packages will be uninstalled:", 2166);
    public override string PackageText => $"{_name}";

    public UninstallDialog(PackageManagerViewModel pmvm, PackageInformation pi)
      : base(pmvm, pi)
    {
    }

    public override async void Default_Click(object sender, EventArgs args)
    {
      var client = new YakClient();
      
      _loc = Location; // Set size changed and location changed events to bound this location.
      LocationChanged += ResetLocation;
      _progress_stack.Visible = true;
      _status.Text = Localization.LocalizeString("Uninstalling...", 5) + $"  {_name}";
      _default.Enabled = false;

      string result = await client.Remove(_name, true);
      var notInstalledText = Localization.LocalizeString("Package not removed because it isn't installed.", 32) ?? "";
      // Any result without the not-installed text counts as finished; otherwise the client's
      // ErrorString is shown and the button is enabled again.
      if (!result.Contains(notInstalledText))
      {
        UpdateTextStatus(Localization.LocalizeString("Uninstall finished. Restart Rhino to unload plugin.", 6));
        var timer = new UITimer { Interval = 2 };
        timer.Elapsed += (sn, ev) => { timer.Stop(); Close(true); };
        timer.Start();
        RhinoApp.InvokeOnUiThread((Action)UpdatePackageManager);
      }
      else
      {
        UpdateTextStatus(client.ErrorString);
        _default.Enabled = true;
      }
    }
  }
}
