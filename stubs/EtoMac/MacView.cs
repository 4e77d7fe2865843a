// Stand-in of the Eto macOS platform's view handler base, its conversions and IMacControl: plain state,
// no drawing.
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Eto.Drawing;
using Eto.Forms;

namespace Eto.Mac.Forms.Controls
{
  public interface IMacControl
  {
    WeakReference WeakHandler { get; set; }
  }
}

namespace Eto.Mac.Forms
{
  public abstract class MacView<TControl, TWidget, TCallback> : WidgetHandler<TControl, TWidget, TCallback>, Control.IHandler
    where TControl : NSView
    where TWidget : Control
    where TCallback : Control.ICallback
  {
    public abstract NSView ContainerControl { get; }

    protected virtual SizeF GetNaturalSize(SizeF availableSize) => ContainerControl.FittingSize.ToEto();

    public SizeF GetPreferredSize(SizeF availableSize) => GetNaturalSize(availableSize);

    public Color BackgroundColor { get; set; }
    public Size Size { get; set; } = new Size(-1, -1);
    public int Width { get => Size.Width; set => Size = new Size(value, Size.Height); }
    public int Height { get => Size.Height; set => Size = new Size(Size.Width, value); }
    public bool Enabled { get; set; } = true;
    public bool HasFocus { get; private set; }
    public bool Visible { get; set; } = true;
    public IEnumerable<string> SupportedPlatformCommands => new string[0];
    public Point Location { get; set; }
    public string ToolTip { get; set; }
    public Cursor Cursor { get; set; }
    public int TabIndex { get; set; }
    public bool TabStop { get; set; } = true;
    public IEnumerable<Control> VisualControls => new Control[0];
    public bool AllowDrop { get; set; }
    public bool IsMouseCaptured { get; private set; }
    public ContextMenu ContextMenu { get; set; }

    /// <summary>
    /// Does nothing in this stub, whereas Eto's macOS handler marks the view as needing display.
    /// </summary>
    public void Invalidate(bool invalidateChildren) { }
    public void Invalidate(Rectangle rect, bool invalidateChildren) { }
    public void SuspendLayout() { }
    public void ResumeLayout() { }
    /// <summary>
    /// Only sets HasFocus here, whereas the real handler makes the view the window's first
    /// responder.
    /// </summary>
    public void Focus() => HasFocus = true;
    public void OnPreLoad(EventArgs e) { }
    public void OnLoad(EventArgs e) { }
    public void OnLoadComplete(EventArgs e) { }
    public void OnUnLoad(EventArgs e) { }
    public void SetParent(Container oldParent, Container newParent) { }
    public void MapPlatformCommand(string systemCommand, Command command) { }
    /// <summary>
    /// Offsets by Location alone here, whereas the real handler converts through window and screen
    /// coordinates.
    /// </summary>
    public PointF PointFromScreen(PointF point) => point - Location;
    public PointF PointToScreen(PointF point) => point + Location;
    public void DoDragDrop(DataObject data, DragEffects allowedEffects, Image image, PointF cursorOffset) { }
    public Window GetNativeParentWindow() => Widget.ParentWindow;
    public void UpdateLayout() { }
    public bool CaptureMouse() => IsMouseCaptured = true;
    public void ReleaseMouseCapture() => IsMouseCaptured = false;
    public void AddGesture(Gesture gesture) { }
    public void ClearGestures() { }
    public void RemoveGesture(Gesture gesture) { }
  }
}

namespace Eto.Mac
{
  public static class Conversions
  {
    public static SizeF ToEto(this CGSize size) => new SizeF((float)size.Width, (float)size.Height);
    public static Font ToEto(this NSFont font) => font == null ? null : new Font(font.FamilyName, (float)font.PointSize);
    public static NSFont ToNS(this Font font) => font == null ? null : NSFont.FromFontName(font.Family.Name, font.Size);
  }
}
