/*
 * Connects an Eto FontPicker to a native font picker control and reports its value changes back to
 * Eto. Attaching the value-changed event binds the control's "value" key to a nested observer
 * object, whose setter records whether the new value is null and raises the widget's callback.
 * That null flag is shared with the Value property, so a cleared picker reads as null while its
 * selected font is still set. Both the control and the observer hold the handler only through weak
 * references.
 */
using System;
using AppKit;
using Eto.Forms;
using Eto.Drawing;
using Eto.Mac.Forms.Controls;
using Eto.Mac.Forms;
using Eto.Mac;
using ObjCRuntime;
using Foundation;

using RhinoMacBindings;

namespace RhinoMac.Controls
{
	class MacFontPicker : RhinoMacBindings.MRFontPicker, IMacControl
	{
		public WeakReference WeakHandler { get; set; }
	}

	class FontPickerHandler : MacView<MacFontPicker, FontPicker, FontPicker.ICallback>, FontPicker.IHandler
	{
		public FontPickerHandler()
		{
			Control = new MacFontPicker{WeakHandler = new WeakReference(this)};
			Control.Editable = false;
            Control.SelectedFont = NSFont.SystemFontOfSize(NSFont.SystemFontSize);
			Control.AwakeFromNib();
		}
		
		protected override SizeF GetNaturalSize (SizeF availableSize)
		{
			var s = Control.FittingSize.ToEto ();
			// Only the height comes from the native fitting size; the width is always 160.
			s.Width = 160;
			return s;
		}
		
		public override void AttachEvent (string id)
		{
			switch (id) {
			case FontPicker.ValueChangedEvent:
				observable = new Observable { Handler = this };
				// Changes to the control's "value" key now go to the Observable.Value setter,
				// which raises the event.
				Control.Bind (s_valueKey, observable, "value", null);
				break;
			default:
				base.AttachEvent (id);
				break;
			}
		}
		
		public override NSView ContainerControl { get { return Control; } }

        bool isNull;
        Observable observable;

        class Observable : NSObject
        {
            NSObject _value;
            WeakReference handler;

            public FontPickerHandler Handler
            {
                // Returns null once the handler has been collected, so the setter below then
                // returns without raising anything.
                get { return handler?.Target as FontPickerHandler; }
                set { handler = new WeakReference(value); }
            }

            [Export("value")]
            public NSObject Value
            {
                get { return _value; }
                set
                {
                    _value = value;
                    var handler = Handler;
                    if (handler == null)
                        return;
                    handler.isNull = null == value;
                    handler.Callback.OnValueChanged(handler.Widget, EventArgs.Empty);
                }
            }
        }

        public Eto.Drawing.Font Value
        {
            get
            {
                // The getter returns null whenever the flag is set, even though SelectedFont still
                // holds a font.
                return isNull ? default(Font) : Control.SelectedFont.ToEto();
            }
            set
            {
                if (value == null)
                {
                    // The null case clears the displayed text and raises the value-changed event
                    // itself.
                    isNull = true;
                    Control.StringValue = string.Empty;
                    Callback.OnValueChanged(Widget, EventArgs.Empty);
                }
                else
                {
                    isNull = false;
                    Control.SelectedFont = value.ToNS();
                }
            }
        }

        static NSString s_valueKey = new NSString("value");
    }
}
