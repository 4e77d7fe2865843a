[assembly: Eto.ExportHandler(typeof(Eto.Forms.FontPicker), typeof(RhinoMac.Controls.FontPickerHandler))]
