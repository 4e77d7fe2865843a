/*
 * Command that shows, hides or toggles the per-document user-text panel; the panel is registered
 * when the command is constructed.
 */
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using System;
using Rhino.UI;
using Rhino.UI.ObjectProperties;

namespace RhinoUserText.Commands
{
  public class DocumentText : Command
  {
    static DocumentText _instance;
    /// <summary>
    /// Registers the user-strings panel as per-document, so each open document gets its own panel
    /// instance.
    /// </summary>
    public DocumentText()
    {
      // Register a UserStrings panel
      Rhino.UI.Panels.RegisterPanel(
        base.PlugIn, 
        typeof(Rhino.UI.ObjectProperties.UserStringsPanelControl),
        Rhino.UI.Localization.LocalizeString("Document User Text", 1264), //caption
        Rhino.Resources.Assets.Rhino.SystemDrawing.Icons.TryGet(Rhino.Resources.ResourceIds.DocumentUsertextIco),
        PanelType.PerDoc);
      
      // The most recently constructed command is stored for Instance.
      _instance = this;
    }

    ///<summary>The only instance of the DocumentText command.</summary>
    public static DocumentText Instance
    {
      get { return _instance; }
    }

    public override string EnglishName
    {
      get { return "DocumentText"; }
    }

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      Guid panelId = UserStringsPanelControl.PanelId;
      // Visibility is read once, before the option prompt, and every branch decides from that
      // value.
      bool panelvisible = Panels.IsPanelVisible(panelId, true);
      // Only scripted runs offer Hide, Show and Toggle; interactive runs skip the prompt and
      // always open the panel.
      if (mode == RunMode.Scripted)
      {
        GetOption go = new GetOption();
        go.SetCommandPrompt(Localization.LocalizeString("Choose document text option", 1265));
        int idx_hide = go.AddOption("Hide");
        int idx_show = go.AddOption("Show");
        int idx_toggle = go.AddOption("Toggle");
        go.Get();
        if (go.CommandResult() != Result.Success)
          return go.CommandResult();
        CommandLineOption opt = go.Option();
        // A successful get without a chosen option counts as a failure.
        if (opt == null)
          return Result.Failure;
        int idx = opt.Index;
        // Hide on an already hidden panel falls through every branch and still returns Success.
        if (idx == idx_hide && panelvisible)
        {
          Panels.ClosePanel(panelId);
        }
        else if (idx == idx_show)
        {
          if (!panelvisible)
            Panels.OpenPanel(panelId);
        }
        else if (idx == idx_toggle)
        {
          if (panelvisible)
            Panels.ClosePanel(panelId);
          else
            Panels.OpenPanel(panelId);
        }

        return Result.Success;
      }

      Panels.OpenPanel(panelId);
      return Result.Success;
    }
  }
}
