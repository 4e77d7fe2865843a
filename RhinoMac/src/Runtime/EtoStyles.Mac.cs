/*
 * Registers macOS-specific Eto handler factories and style callbacks for the application's UI.
 * Apply adds handler factories to the platform and style actions to the global Style registry.
 * Unnamed (null) styles run for every widget or handler of the given type, and named ones run for
 * widgets whose Style includes that name. Panels carrying the panel style name get a separate,
 * lazily built style provider, so their child controls use the small control size and small font.
 * Several styles only attach event handlers, so their effect happens later when focus, key, owner
 * or cell-editing events fire.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using AppKit;
using CoreGraphics;
using Eto;
using Eto.CodeEditor;
using Eto.Drawing;
using Eto.Forms;
using Eto.Forms.ThemedControls;
using Eto.Mac;
using Eto.Mac.Forms;
using Eto.Mac.Forms.Controls;
using Eto.Mac.Forms.Menu;
using Eto.Mac.Drawing;
using Foundation;
using Rhino;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using RhinoMac.Controls;
using Rhino.UI.Theme;

namespace RhinoMac.Runtime
{
    static class EtoStyles
    {
        /// <summary>
        /// Read from a throwaway GridView when the class is initialized, so the first use of this
        /// class must come after an Eto platform exists. The panel grid style compares against it
        /// to tell row heights left at the default from ones set explicitly.
        /// </summary>
        static int DefaultRowHeight = new GridView().RowHeight;
        /// <summary>
        /// Non-public members of System.Drawing.Color are looked up by name. Either can be null,
        /// and then ToSD and ToEto fall back to plain ARGB conversion.
        /// </summary>
        readonly static MethodInfo s_ColorFromNative = typeof(System.Drawing.Color).GetMethod("FromNative", BindingFlags.Static | BindingFlags.NonPublic);
        readonly static MethodInfo s_ColorToNSColor = typeof(System.Drawing.Color).GetMethod("ToNSColor", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// Property grid cell type for values of type System.Drawing.Color. It reuses the Eto color
        /// cell through a converting binding that SetPropertyGridStyle assigns.
        /// </summary>
        class SystemDrawingColorPropertyCellType : PropertyCellTypeColor
        {
            public override string Identifier => "SystemDrawingColorPropertyCellType";

            /// <summary>
            /// Matches only the exact System.Drawing.Color type.
            /// </summary>
            public override bool CanDisplay(object itemType) =>
                object.Equals(itemType, typeof(System.Drawing.Color));
        }

        /// <summary>
        /// Cache filled by the first GetPanelStyles call and shared by every panel that uses the
        /// panel style name.
        /// </summary>
        static Eto.DefaultStyleProvider _panelStyles;

        /// <summary>
        /// Handler factories registered here only affect controls created afterwards. Styles with
        /// the same type and name all run, for example the two unnamed FloatingFormHandler styles.
        /// </summary>
        public static void Apply(Platform platform)
        {
            platform.Add<Dialog.IHandler>(() => new RhinoDialogHandler());
            platform.Add<EtoCollapsibleSectionHolder.SectionContainer.IHandler>(() => new CollapsibleSectionContainerHandler());
            platform.Add<Expander.IHandler>(() => new EtoExpanderHandler());
            platform.Add<ViewportControl.IViewportControlHandler>(() => new ViewportControlHandler());
            platform.Add<ViewControl.IViewControlHandler>(() => new ViewControlHandler());
            platform.Add<ColorListDialog.IHandler>(() => new ColorListDialogHandler());
            platform.Add<ModalColorDialog.IHandler>(() => new ModalColorDialogHandler());
            platform.Add<Eto.CodeEditor.CodeEditor.IHandler>(() => new CodeEditorHandler());
            platform.Add<Ed.Eto.Ed.IHandler>(() => new Ed.Eto.XamMac2.EdHandler());

            // A handler that is not an IMacViewHandler becomes null through the "as" cast, and
            // StyleView ignores it.
            Style.Add<Control>(null, h => StyleView(h.Handler as IMacViewHandler));
            Style.Add<TreeGridViewHandler>("mac-tree-no-empty-selection", h => h.Control.AllowsEmptySelection = false);
            Style.Add<NumericStepperHandler>(null, SetNumericStepperStyle);
            Style.Add<ButtonMenuItemHandler>(null, SetButtonMenuItemStyle);
            Style.Add<SubMenuItemHandler>(null, SetSubMenuItemStyle);
            // Wires the native focus and owner events. The second unnamed FloatingFormHandler
            // style below sets the window level.
            Style.Add<FloatingFormHandler>(null, h => SetFloatingFormStyle(h));
            Style.Add<FormHandler>(null, SetFormStyle);
            Style.Add<LabelHandler>(null, SetLabelStyle);
            Style.Add<ButtonHandler>("mac-help", SetHelpButtonStyle);
            Style.Add<ButtonHandler>("mac-popup-gear", SetPopUpGearStyle);
            Style.Add<ButtonHandler>("mac-image-add", h => SetButtonIcon(h, NSImageName.AddTemplate));
            Style.Add<ButtonHandler>("mac-image-remove", h => SetButtonIcon(h, NSImageName.RemoveTemplate));
            // ControlObject may not be an NSControl; SetControlSize then receives null and leaves
            // the size unchanged.
            Style.Add<Control>("mac-small", c => SetControlSize(c.ControlObject as NSControl, NSControlSize.Small));
            Style.Add<Control>("mac-mini", c => SetControlSize(c.ControlObject as NSControl, NSControlSize.Mini));
            Style.Add<ButtonSegmentedItemHandler>("mac-image-add", h => SetSegmentIcon(h, NSImageName.AddTemplate));
            Style.Add<ButtonSegmentedItemHandler>("mac-image-remove", h => SetSegmentIcon(h, NSImageName.RemoveTemplate));
            Style.Add<FormHandler>("mac-popup-form", SetPopUpFormStyle);
            Style.Add<FormHandler>("mac-popup-form-transparent", SetPopUpFormTransparentStyle);
            Style.Add<ButtonHandler>("mac-round-corner", SetRoundCornerButtonStyle);
            Style.Add<DialogHandler>("mac-set-child", h => h.SetAsChildWindow = true);
            Style.Add<DialogHandler>("mac-no-shadow", h => h.Control.HasShadow = false);
            Style.Add<ThemedPropertyGrid>(null, SetPropertyGridStyle);
            Style.Add<DialogHandler>("mac-dialog-movable", h => h.MovableByWindowBackground = true);
            // One level below NSWindowLevel.Floating.
            Style.Add<FloatingFormHandler>(null, h => h.Control.Level = NSWindowLevel.Floating - 1);
            // Replaces the panel's style provider, so controls inside such panels are styled by
            // GetPanelStyles.
            Style.Add<Panel>(Rhino.UI.Panels.EtoPanelStyleName, p => p.StyleProvider = GetPanelStyles());

            Style.Add<Eto.Forms.ThemedControls.ThemedTextStepperHandler>("mac-autorepeat-disable", h => StepperSetAutoRepeat(h, false));
            Style.Add<Eto.Forms.ThemedControls.ThemedTextStepperHandler>("mac-autorepeat-enable", h => StepperSetAutoRepeat(h, true));
            // Tree grids and plain grid views share the same spacing and cell-editing behaviour.
            Style.Add<TreeGridViewHandler>(null, c => StyleGrid(c.Widget, c.Control));
            Style.Add<GridViewHandler>(null, c => StyleGrid(c.Widget, c.Control));
            Style.Add<Rhino.UI.Internal.TabPanels.Controls.TabPanelDockBarFloatingForm>(null, h => StyleTabPanelDockBarFloatingForm(h));
            Style.Add<Window>("MacMenuWindow", c => StyleMenuWindow(c));

            Style.Add<TextArea>("mac-addtabstops", c => AddMoreTabsToTextArea(c));
            Style.Add<Grid>("forward-keypress-events", grid =>
            {
                // TrySet returns false when the property already holds true, so applying the style
                // again does not attach a second KeyDown handler.
                if (!grid.Properties.TrySet("forward-keypress-events", true)) return;

                grid.KeyDown += (sender, e) =>
                {
                    // While a cell is being edited, keystrokes stay with the cell editor.
                    if (grid.IsEditing) return;

                    // Only character input is forwarded, so navigation keys still reach the grid.
                    if (e.IsChar)
                    {
                        // using RhinoCommon sends keystrokes to the viewport w/o showing numbers in the grid
                        RhinoApp.SetFocusToMainWindow();
                        // The main window gets focus first so the keystrokes land there. Marking
                        // the event handled stops the grid from also processing the key.
                        RhinoApp.SendKeystrokes(e.KeyChar.ToString(), false);
                        e.Handled = true;
                    }
                };
            });
        }

        /// <summary>
        /// Gives an NSTextView-backed TextArea 20 left-aligned tab stops 40 points apart, at 0, 40,
        /// 80 and so on up to 760. Other backing controls are left unchanged.
        /// </summary>
        static void AddMoreTabsToTextArea(Eto.Forms.TextArea c)
        {
            var nstextview = c.ControlObject as NSTextView;

            if (nstextview is not null)
            {
                // get a mutable copy of the default paragraph style if available
                var newParaStyle = nstextview.DefaultParagraphStyle?.MutableCopy() as NSMutableParagraphStyle
                    ?? new NSMutableParagraphStyle();

                // set tab stops
                var tabs = new NSTextTab[20];
                // For example, i = 3 puts a stop at 120 points.
                for(var i = 0; i < tabs.Length; i++)
                    tabs[i] = new NSTextTab(NSTextTabType.Left, i * 40);
                // The style is a copy or created fresh, so assigning tab stops to it cannot affect
                // other views.
                newParaStyle.TabStops = tabs;

                // set default paragraph style
                nstextview.DefaultParagraphStyle = newParaStyle;
            }
        }

        /// <summary>
        /// Builds the provider once and returns the same instance afterwards, so each style below
        /// is registered only one time.
        /// </summary>
        static Eto.IStyleProvider GetPanelStyles()
        {
            if (_panelStyles != null)
                return _panelStyles;
        
            _panelStyles = new Eto.DefaultStyleProvider();

            // Each standard input control in a panel gets the small NSControlSize and the small
            // panel font. The same pattern repeats for the handler types below.
            _panelStyles.Add<ButtonHandler>(null, c => {
                SetPropertiesPanelNSControlProps(c.Control);
                c.Font = PanelStyleFont;
            });

            _panelStyles.Add<CheckBoxHandler>(null, c => {
                SetPropertiesPanelNSControlProps(c.Control);
                c.Font = PanelStyleFont;
            });

            _panelStyles.Add<RadioButtonHandler>(null, c => {
                SetPropertiesPanelNSControlProps(c.Control);
                c.Font = PanelStyleFont;
            });

            _panelStyles.Add<DropDownHandler>(null, c => {
                SetPropertiesPanelNSControlProps(c.Control);
                c.Font = PanelStyleFont;
            });

            _panelStyles.Add<ComboBoxHandler>(null, c => {
                SetPropertiesPanelNSControlProps(c.Control);
                c.Font = PanelStyleFont;
            });

            _panelStyles.Add<TextBoxHandler>(null, c => {
                SetPropertiesPanelNSControlProps(c.Control);
                c.Font = PanelStyleFont;
            });

            _panelStyles.Add<NumericStepperHandler>(null, c => {
                // A numeric stepper has two native parts, the text field and the stepper, and both
                // are resized so they match.
                SetPropertiesPanelNSControlProps(c.TextField);
                SetPropertiesPanelNSControlProps(c.Stepper);
                c.Font = PanelStyleFont;
            });

            _panelStyles.Add<Eto.Mac.Forms.Controls.StepperHandler>(null, c =>
            {
                SetPropertiesPanelNSControlProps(c.Control);
                c.Font = PanelStyleFont;
            });

            _panelStyles.Add<Eto.Forms.ThemedControls.ThemedTextStepperHandler>(null, c => {
                // The themed stepper is composed of Eto controls. The explicit casts require both
                // parts to be backed by an NSControl, and they throw otherwise.
                SetPropertiesPanelNSControlProps((NSControl)c.TextBox.ControlObject);
                SetPropertiesPanelNSControlProps((NSControl)c.Stepper.ControlObject);
                c.Font = PanelStyleFont;
            });

            _panelStyles.Add<SegmentedButtonHandler>(null, c => {
                // Segmented buttons are resized but keep their font.
                SetPropertiesPanelNSControlProps(c.Control);
            });

            _panelStyles.Add<Grid>(null, c => {
                // The table view size is set only when the control object is an NSTableView.
                var tableView = c.ControlObject as NSTableView;
                if (tableView != null) {
                    tableView.ControlSize = PanelStyleControlSize;
                }

                c.CellFormatting += (sender, e) => {
                    var macArgs = e as MacGridCellFormatEventArgs;

                    // The panel font is applied only for Mac format arguments where no font has
                    // been set yet, so fonts chosen by other formatting handlers win.
                    if (macArgs != null && !macArgs.FontSet) {
                        e.Font = PanelStyleFont;
                    }
                };

                // if value is Eto.Forms.Grid.DefaultRowHeight, adopt the rowheight for this component
                if (c.RowHeight == DefaultRowHeight) {
                    // A grid left at the default height gets 19; a grid whose height was set
                    // explicitly keeps its own value.
                    c.RowHeight = 19;
                }

                c.ApplyTheme(() => {
                    // The background comes from the theme's enabled list background color.
                    c.BackgroundColor = ThemeSettings.Content.List.Enabled.Background;
                });
            });

            _panelStyles.Add<Grid>("compact", c => {
                // Compact grids in panels get 17-point rows, two less than the default panel row
                // height.
                c.RowHeight = 17;
            });

            _panelStyles.Add<LabelHandler>(null, c => {
                // Panel labels get the same alignment rules as elsewhere, plus the small font.
                SetLabelStyle(c);
                c.Font = PanelStyleFont;
            });

            return _panelStyles;
        }

        static void StyleView(Eto.Mac.Forms.IMacViewHandler handler)
        {
            if (handler == null)
                return;

            // Applied to every control through the unnamed Control style.
            handler.UseNSBoxBackgroundColor = false;
        }

        /// <summary>
        /// Turns a window into a clear, shadowed panel with 10-point rounded corners. Windows whose
        /// ControlObject is not an NSWindow are left unchanged.
        /// </summary>
        static void StyleMenuWindow(Window window)
        {
            // Set up window for menu styling
            var nsWindow = window.ControlObject as NSWindow;
            if (nsWindow != null)
            {
                nsWindow.IsOpaque = false;
                nsWindow.HasShadow = true;
                nsWindow.BackgroundColor = NSColor.Clear;

                if (nsWindow.ContentView != null)
                {
                    // Requesting a layer lets the Layer check below succeed, so the corner radius
                    // can be applied.
                    nsWindow.ContentView.WantsLayer = true;
                    var shadow = new NSShadow() { ShadowColor = NSColor.Shadow, ShadowBlurRadius = 10 };
                    nsWindow.ContentView.Shadow = shadow;

                    if (nsWindow?.ContentView?.Layer != null)
                    {
                        nsWindow.ContentView.Layer.CornerRadius = 10;
                        // Clips the content to the rounded corners.
                        nsWindow.ContentView.Layer.MasksToBounds = true;
                    }
                }
            }
        }

        /// <summary>
        /// Only windows whose handler is a FloatingFormHandler are changed.
        /// </summary>
        static void StyleTabPanelDockBarFloatingForm(Window window)
        {
            var handler = window.Handler as FloatingFormHandler;
            if (handler != null)
            {
                //ensure control has unified title bar
                handler.FullSizeContentView = true;

                // The user cannot drag the window itself.
                handler.Control.IsMovable = false;
            }
        }

        #region grid styles

        /// <summary>
        /// Sets 1 point of horizontal and 0 of vertical cell spacing. For grids in floating forms,
        /// it also moves focus to the form when a text or image-text cell starts editing.
        /// </summary>
        static void StyleGrid(Grid grid, NSTableView control)
        {
            control.IntercellSpacing = new CGSize(1, 0);
            grid.CellEditing += (sender, e) => {
                // Grids in any other kind of window are not affected.
                if (grid.ParentWindow is FloatingForm parent) {

                    if (e.GridColumn.DataCell is TextBoxCell || e.GridColumn.DataCell is ImageTextCell) {
                        //rcforms internally hides the form on resignkey
                        //transfer focus in response to the textfield getting focus
                        parent.Focus();
                    }
                }
            };
        }

        #endregion grid styles

        #region property panel styles

        static Eto.Drawing.Font PanelStyleFont {
            // Read on each access, so every use gets the current small font.
            get { return Rhino.Resources.EtoFonts.SmallFont; }
        }

        static NSControlSize PanelStyleControlSize {
            get { return NSControlSize.Small; }
        }

        static void SetPropertiesPanelNSControlProps(NSControl control) {
            // Shared by every panel style that sizes a native control.
            control.ControlSize = PanelStyleControlSize;
        }

        #endregion property panel styles

        /// <summary>
        /// The style receives the control as an NSControl cast with "as". Applying mac-small or
        /// mac-mini to a control that is not an NSControl gives null here, and the size is left as is.
        /// </summary>
        static void SetControlSize(NSControl control, NSControlSize controlSize)
        {
            // A null control can come from the cast in the mac-small and mac-mini styles.
            if (control is not null)
                control.ControlSize = controlSize;
        }

        #region stepper styles

        static void StepperSetAutoRepeat(Eto.Forms.ThemedControls.ThemedTextStepperHandler handler, bool enabled)
        {
            // Only an NSStepper backing object is changed; any other backing object keeps its
            // repeat setting.
            var stepper = handler.Stepper.ControlObject as NSStepper;

            if (stepper is not null)
            {
                stepper.Autorepeat = enabled;
            }
        }

        #endregion stepper styles

        static void SetPropertyGridStyle(Eto.Forms.ThemedControls.ThemedPropertyGrid propertyGrid)
        {
            // ToEto converts the stored System.Drawing.Color for the cell, and ToSD converts edits
            // back.
            var valueBinding = propertyGrid.CreateCellValueBinding<System.Drawing.Color>()
                .Convert(ToEto, ToSD);
            // A new cell type instance is added to each property grid this style runs on.
            propertyGrid.PropertyCellTypes.Add(new SystemDrawingColorPropertyCellType { ItemBinding = valueBinding });
        }

        static System.Drawing.Color ToSD(Color arg)
        {
            // When the reflected method and a backing NSColor both exist, the NSColor is handed to
            // FromNative. Otherwise the color is rebuilt from ARGB, which rounds each channel to 8
            // bits.
            if (s_ColorFromNative != null)
            {
                var colorObject = arg.ControlObject as NSColor;

                if (colorObject != null)
                    return (System.Drawing.Color)s_ColorFromNative.Invoke(null, new object[] { colorObject });
            }
            return System.Drawing.Color.FromArgb(arg.ToArgb());
        }

        static Color ToEto(System.Drawing.Color arg)
        {
            if (s_ColorToNSColor != null)
            {
                // The native color object is paired with float components; for example, R = 128
                // becomes 128 / 255, about 0.502.
                return new Color(s_ColorToNSColor.Invoke(arg, null), arg.R / 255f, arg.G / 255f, arg.B / 255f, arg.A / 255f);
            }
            // Used when the reflected ToNSColor was not found.
            return Color.FromArgb(arg.ToArgb());
        }

        static void SetSegmentIcon(ButtonSegmentedItemHandler h, NSImageName imageName)
        {
            // Clearing the text leaves only the system template image.
            h.Text = null;
            h.Image = new Icon(new IconHandler(NSImage.ImageNamed(imageName)));
        }

        static void SetButtonIcon(ButtonHandler h, NSImageName imageName)
        {
            h.Text = null;
            // With no minimum size, the button shrinks to the icon.
            h.MinimumSize = Size.Empty;
            h.Image = new Icon(new IconHandler(NSImage.ImageNamed(imageName)));
        }

        static void SetFormStyle(FormHandler formHandler)
        {
            // Native form handlers are skipped entirely.
            if (formHandler is NativeFormHandler)
                return;

            var nativeWindow = formHandler?.Control;
            // The native call runs again each time the form gets focus, using the window captured
            // here.
            if (nativeWindow != null)
                formHandler.Widget.GotFocus += (s, e) =>
                    UnsafeNativeMethods.RUI_MacFormStyle(nativeWindow.Handle, true);
        }

        static void SetFloatingFormStyle(FloatingFormHandler formHandler)
        {
            // Both handlers attached below capture this native window.
            var nativeWindow = formHandler?.Control;
            if (nativeWindow != null)
            {
                // On mouse left up, the native window can get lost, which eventually crashes the RhinoMac application. This
                // should fix the behavior on a floating form window that become key/active when it should not. When the native
                // window is deallocated out of sequence, this code will not run.
                // RH-82150
                formHandler.Widget.OwnerChanged += (s, e) =>
                {
                    // The panel is changed only when the native call reports true and the window
                    // is an NSPanel.
                    if (UnsafeNativeMethods.RUI_MacFormStyle(nativeWindow.Handle, false))
                    {
                        if (nativeWindow is NSPanel panel)
                        {
                            // The panel can then become key on any click, not only when a view
                            // needs it.
                            panel.BecomesKeyOnlyIfNeeded = false;
                        }
                    }
                };

                // RH-46067 update Parent-Child relationships when window is focused.
                nativeWindow.DidBecomeKey += (s, e) =>
                    UnsafeNativeMethods.RUI_MacFormStyle(nativeWindow.Handle, true);
            }
        }

        static void SetLabelStyle(LabelHandler handler)
        {
            // StaticAlignedLabel instances keep their own alignment.
            var label = handler?.Widget as StaticAlignedLabel;
            if (label != null)
                return;
            
            // Changing alignment of the label can change contentsize of the label,
            // so set alignment first to get correct size
            handler.VerticalAlignment = VerticalAlignment.Center;
            // For example, a left-aligned label becomes right-aligned, while centered and
            // right-aligned labels stay as they are.
            if (handler.TextAlignment != TextAlignment.Center)
            {
                // keep centered labels, right align everything else
                handler.TextAlignment = TextAlignment.Right;
            }
        }

        static void SetNumericStepperStyle(NumericStepperHandler handler)
        {
            // With the invariant culture, the number text uses "." as its decimal separator.
            handler.CultureInfo = System.Globalization.CultureInfo.InvariantCulture;
            handler.Widget.KeyDown += (sender, e) =>
            {
                // The keypad decimal key inserts the culture's separator only when decimals are
                // allowed. With zero decimal places, the key passes through unhandled.
                if (e.KeyData == Keys.Decimal && handler.MaximumDecimalPlaces > 0)
                {
                    // CurrentEditor is the field editor only while the text field is being edited;
                    // otherwise it is null and the key is left alone.
                    var textView = handler.Control.TextField.CurrentEditor as NSTextView;
                    if (textView is not null)
                    {
                        textView.InsertText(new NSString(handler.CultureInfo.NumberFormat.NumberDecimalSeparator));
                        e.Handled = true;
                    }
                }
            };
        }

        /// <summary>
        /// Menu item images are shown for every button menu item.
        /// </summary>
        static void SetButtonMenuItemStyle(ButtonMenuItemHandler widget) => widget.ShowImage = true;

        static void SetSubMenuItemStyle(SubMenuItemHandler widget) => widget.ShowImage = true;

        static void SetHelpButtonStyle(ButtonHandler widget)
        {
            // The system help bezel supplies the question-mark look, so the text is emptied.
            widget.BezelStyle = NSBezelStyle.HelpButton;
            widget.MinimumSize = Size.Empty;
            widget.Text = string.Empty;
        }

        /// <summary>
        /// Makes a round-rect icon-only button with a template gear image loaded from an embedded
        /// resource. A load failure is reported, and the button keeps its bezel and empty text but
        /// gets no image.
        /// </summary>
        static void SetPopUpGearStyle(ButtonHandler widget)
        {
            widget.BezelStyle = NSBezelStyle.RoundRect;

            // necessary for layout code, or button gets extra padding on either side
            widget.MinimumSize = Size.Empty; 
            widget.Text = string.Empty; 

            try
            {
                using var icon = Icon.FromResource("RhinoMac.Resources.gearpulldownsmall.png", typeof(Initialization).Assembly);
                var nsimage = icon.ToNS();
                // A template image is tinted by AppKit to match the button's appearance.
                nsimage.Template = true;

                widget.ImagePosition = ButtonImagePosition.Overlay;
                widget.Control.Image = nsimage;
                // Sizes the native button to the image after it is set.
                widget.Control.SizeToFit(); // annoying extra padding on either side without this
            }
            catch (Exception ex)
            {
                HostUtils.ExceptionReport(ex);
            }
        }

        /// <summary>
        /// Same chrome as SetPopUpFormStyle, but the window also drops its shadow and has a clear
        /// background.
        /// </summary>
        static void SetPopUpFormTransparentStyle(FormHandler widget)
        {
            NSWindow window = widget.Control;
            window.IsOpaque = false;
            window.HasShadow = false;
            // Assigning the mask replaces every earlier flag, so only these three remain.
            window.StyleMask = NSWindowStyle.Titled | NSWindowStyle.Resizable | NSWindowStyle.FullSizeContentView;
            window.BackgroundColor = NSColor.Clear;
            window.MovableByWindowBackground = true;
            window.TitlebarAppearsTransparent = true;
            window.TitleVisibility = NSWindowTitleVisibility.Hidden;
            window.ShowsToolbarButton = false;
            // StandardWindowButton can return null, so each button is checked before it is hidden.
            var button = window.StandardWindowButton(NSWindowButton.FullScreenButton);
            if (button is not null) button.Hidden = true;
            button = window.StandardWindowButton(NSWindowButton.MiniaturizeButton);
            if (button is not null) button.Hidden = true;
            button = window.StandardWindowButton(NSWindowButton.CloseButton);
            if (button is not null) button.Hidden = true;
            button = window.StandardWindowButton(NSWindowButton.ZoomButton);
            if (button is not null) button.Hidden = true;
        }

        /// <summary>
        /// Borderless-looking pop-up window that keeps its shadow and background. It can be dragged
        /// by its background and has every standard title bar button hidden.
        /// </summary>
        static void SetPopUpFormStyle(FormHandler widget)
        {
            NSWindow window = widget.Control;
            window.IsOpaque = false;
            window.StyleMask = NSWindowStyle.Titled | NSWindowStyle.Resizable | NSWindowStyle.FullSizeContentView;
            window.MovableByWindowBackground = true;
            window.TitlebarAppearsTransparent = true;
            window.TitleVisibility = NSWindowTitleVisibility.Hidden;
            window.ShowsToolbarButton = false;
            var button = window.StandardWindowButton(NSWindowButton.FullScreenButton);
            if (button is not null) button.Hidden = true;
            button = window.StandardWindowButton(NSWindowButton.MiniaturizeButton);
            if (button is not null) button.Hidden = true;
            button = window.StandardWindowButton(NSWindowButton.CloseButton);
            if (button is not null) button.Hidden = true;
            button = window.StandardWindowButton(NSWindowButton.ZoomButton);
            if (button is not null) button.Hidden = true;
        }

        /// <summary>
        /// Same as the gear style without the image; the caller supplies the content.
        /// </summary>
        static void SetRoundCornerButtonStyle(ButtonHandler widget)
        {
            widget.BezelStyle = NSBezelStyle.RoundRect;

            // necessary for layout code, or button gets extra padding on either side
            widget.MinimumSize = Size.Empty; 
            widget.Text = string.Empty; 
        }
    }
}
