/*
 * Tests cover what the plug-in sets up when it loads: panels, the protocol callback, native hook
 * delegates and the load time. They also cover the `DocumentText` panel commands and the
 * named-selection data that a document saves and reopens. The rest check image and icon resources,
 * the text wrap view model's change notifications, and the half-edge graph queries on hand-built
 * nodes.
 */
using System;
using System.IO;
using System.Linq;
using Commands;
using Commands.ViewModels;
using Fatten;
using Rhino;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.PlugIns;
using Rhino.Runtime;
using Rhino.UI;
using Rhino.UI.ObjectProperties;
using Xunit;

namespace Tests
{
  public class PlugInTests
  {
    public PlugInTests() => Host.Start();

    [Fact]
    public void LoadRegistersPanelsOnceCallbacksAndHooks()
    {
      var plugIn = Host.PlugIn;
      foreach (var panel in new[] { typeof(Commands.Commands.MacroEditorCommand.MacroEditorPanel), typeof(Commands.UI.DraftAngleAnalysis.DraftAngleAnalysisPanel), typeof(Commands.UI.EdgeContinuity.EdgeContinuityPanel) })
        Assert.Single(Panels.Registered, e => e.Type == panel);
      var args = new NamedParametersEventArgs();
      args.Set("url", "other://thing");
      // The named callback must exist and answer. For this url it sets `handled` to false, so it
      // does not claim the link.
      Assert.True(HostUtils.ExecuteNamedCallback("ProtocolHandler", args));
      Assert.True(args.TryGetBool("handled", out bool handled));
      Assert.False(handled);
      Assert.NotNull(CommandsUnsafeNativeMethods.ShowBlockProperties);
      Assert.NotNull(CommandsUnsafeNativeMethods.DropFile);
      Assert.NotNull(CommandsUnsafeNativeMethods.GetBlockAttributeValues);
      Assert.NotNull(CommandsUnsafeNativeMethods.SetBlockAttributeValues);
      Assert.NotNull(CommandsUnsafeNativeMethods.GetTextField);
      Assert.NotNull(CommandsUnsafeNativeMethods.IsAnnotationStylePage);
      Assert.Equal(PlugInLoadTime.AtStartup, plugIn.LoadTime);
    }

    [Fact]
    public void DocumentTextShowsHidesAndTogglesThePanel()
    {
      // The user-strings panel must be registered exactly once, per document and owned by this
      // plug-in.
      Assert.Single(Panels.Registered, e => e.Type == typeof(UserStringsPanelControl) && e.PanelType == PanelType.PerDoc && e.PlugIn == Host.PlugIn);
      Func<bool> visible = () => Panels.IsPanelVisible(UserStringsPanelControl.PanelId, true);
      Host.Run("DocumentText\n");
      Assert.True(visible());
      // After `DocumentText` showed the panel, `Toggle` flips it to hidden.
      Host.Run("-DocumentText Toggle\n");
      Assert.False(visible());
      // `Hide` on a hidden panel still reports success and leaves it hidden.
      Assert.Contains("DocumentText: Success", Host.Run("-DocumentText Hide\n"));
      Assert.False(visible());
      // `Show` twice keeps the panel visible rather than toggling it.
      Host.Run("-DocumentText Show\n-DocumentText Show\n");
      Assert.True(visible());
      // An empty answer cancels and leaves visibility as it was.
      Assert.Contains("DocumentText: Cancel", Host.Run("-DocumentText\n\n"));
      Assert.True(visible());
    }

    [Fact]
    public void NamedSelectionsSurviveSaveAndOpen()
    {
      var doc = RhinoDoc.Create();
      string path = Path.GetTempFileName();
      // The view model is kept per document in runtime data and created on first request.
      var viewModel = doc.RuntimeData.GetValue(typeof(NamedSelectionsViewModel), d => new NamedSelectionsViewModel(d.RuntimeSerialNumber));
      viewModel.ArchiveBytes = new byte[0];
      PlugIn.SaveDocument(doc, path, new FileWriteOptions());
      // With empty archive bytes nothing is written, so the file stays at length 0.
      Assert.Equal(0, new FileInfo(path).Length);
      viewModel.ArchiveBytes = new byte[] { 1, 2, 3 };
      // A selected-objects-only write also writes nothing, even with bytes present.
      PlugIn.SaveDocument(doc, path, new FileWriteOptions { WriteSelectedObjectsOnly = true });
      Assert.Equal(0, new FileInfo(path).Length);
      PlugIn.SaveDocument(doc, path, new FileWriteOptions());
      var opened = PlugIn.OpenDocument(path);
      Assert.Equal(new byte[] { 1, 2, 3 }, opened.RuntimeData.GetValue<NamedSelectionsViewModel>(typeof(NamedSelectionsViewModel), d => null).ArchiveBytes);

      // The same chunk as version 2.0 is skipped.
      var bytes = File.ReadAllBytes(path);
      // For a file of length L this is index L - 15: back past the three payload bytes and a
      // further 4 + 8 bytes.
      int version = bytes.Length - 3 - 4 - 8;
      bytes[version] = 2;
      File.WriteAllBytes(path, bytes);
      opened = PlugIn.OpenDocument(path);
      // A freshly created model is returned because reading skipped the chunk, so its bytes stay
      // null.
      Assert.Null(opened.RuntimeData.GetValue(typeof(NamedSelectionsViewModel), d => new NamedSelectionsViewModel(0)).ArchiveBytes);
    }

    [Fact]
    public void ImagesAndIconsLoadFromTheAssembly()
    {
      Assert.NotNull(CommandsPlugIn.GetImage("advanced_settings.png"));
      // Icons are looked up by a name without extension, images by file name.
      Assert.NotNull(CommandsPlugIn.GetIcon("test-resolution"));
      var testPage = PlugIn.ObjectPages().First(p => p.EnglishPageTitle == "TestObjectPropertiesPage");
      Assert.NotNull(testPage.PageIcon(new System.Drawing.Size(16, 16)));
    }

    [Fact]
    public void TextWrapViewModelRaisesOnlyOnRealChanges()
    {
      var viewModel = new TextWrapViewModel();
      int raised = 0;
      viewModel.PropertyChanged += (s, e) => { Assert.Equal(nameof(TextWrapViewModel.TextString), e.PropertyName); raised++; };
      // Assigning the same value again raises nothing. Of `""`, `a`, `a` and `A`, only `a` and `A`
      // raise, so the comparison is case-sensitive.
      viewModel.TextString = "";
      viewModel.TextString = "a";
      viewModel.TextString = "a";
      viewModel.TextString = "A";
      Assert.Equal(2, raised);
    }

    [Fact]
    public void MeshGraphGivesNeighboursAndEdges()
    {
      var a = new Node(new Point3d(0, 0, 0), 0);
      var b = new Node(new Point3d(3, 4, 0), 1);
      var c = new Node(new Point3d(0, 0, 2), 2);
      // Each join makes a pair of twinned half-edges and adds each one to its start node's
      // outgoing list.
      HalfEdge Join(Node from, Node to)
      {
        var there = new HalfEdge { StartNode = from };
        var back = new HalfEdge { StartNode = to, Twin = there };
        there.Twin = back;
        from.OutgoingHalfEdges.Add(there);
        to.OutgoingHalfEdges.Add(back);
        return there;
      }
      var ab = Join(a, b);
      var ac = Join(a, c);
      Assert.Equal(new[] { b, c }, a.GetNeighbours());
      Assert.Equal(new[] { b.Position, c.Position }, a.GetNeighbourPositions());
      Assert.Equal(new[] { new Vector3d(3, 4, 0), new Vector3d(0, 0, 2) }, a.GetNeighbourVectors(false));
      // Unitising divides by length: (3,4,0) has length 5 and gives (0.6,0.8,0), while (0,0,2)
      // gives (0,0,1).
      Assert.Equal(new[] { new Vector3d(0.6, 0.8, 0), new Vector3d(0, 0, 1) }, a.GetNeighbourVectors(true));
      Assert.Equal(2, a.GetValence());
      Assert.Same(c, ac.GetEnd());
      Assert.Equal((a.Position, b.Position), (ab.GetLine().From, ab.GetLine().To));
      Assert.Equal(new Vector3d(0.6, 0.8, 0), ab.GetDirection(true));
      Assert.Equal(new Vector3d(3, 4, 0), ab.GetDirection(false));
      // `ac` was added second to `a`'s list, so its index is 1. `ab.Twin` is `b`'s only outgoing
      // edge, so its index is 0.
      Assert.Equal(1, ac.GetIndexInStartOutgoing());
      Assert.Equal(0, ab.Twin.GetIndexInStartOutgoing());
      // A half-edge missing from its start node's list gives -1, even though it shares a twin with
      // `ab`.
      Assert.Equal(-1, new HalfEdge { StartNode = a, Twin = ab.Twin }.GetIndexInStartOutgoing());
    }
  }
}
