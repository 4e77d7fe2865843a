/*
 * Options pages built on FieldsPage. Each page makes its fields, hands them to the base
 * constructor and writes them back in its apply action when OK is pressed. The pages are the
 * annotation styles page with one child page per style, the earth location page and the Notes
 * page. The private constructors let the controls created in the public constructor's argument
 * list be captured by the apply lambda.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Rhino;
using Rhino.DocObjects;
using Rhino.UI;

namespace Commands.UI.AnnotationStyles
{
  /// <summary>The document's annotation styles; OK makes the chosen one current.</summary>
  class StylesOptionsDialogPage : FieldsPage
  {
    /// <summary>
    /// The drop-down lists style names in the order of doc.DimStyles, so its selected index can be
    /// used directly as the current dimension style index.
    /// </summary>
    public StylesOptionsDialogPage(RhinoDoc doc)
      : this(doc, new DropDown { DataStore = doc.DimStyles.Select(s => s.Name).ToList(), SelectedIndex = doc.CurrentDimensionStyleIndex })
    {
      foreach (var style in doc.DimStyles)
        Children.Add(new StyleOptionsDialogPage(style));
    }

    StylesOptionsDialogPage(RhinoDoc doc, DropDown styles)
      : base("Annotation Styles", () => doc.CurrentDimensionStyleIndex = styles.SelectedIndex, ("Current style", styles))
    {
    }
  }

  /// <summary>One annotation style: its name and text height.</summary>
  class StyleOptionsDialogPage : FieldsPage
  {
    /// <summary>Native hook: tells the host whether a page it shows is an annotation style page.</summary>
    internal static readonly Func<OptionsDialogPage, bool> g_is_annotation_style_page = page => page is StyleOptionsDialogPage || page is StylesOptionsDialogPage;

    public StyleOptionsDialogPage(DimensionStyle style)
      : this(style, new TextBox { Text = style.Name }, new NumericStepper { Value = style.TextHeight, DecimalPlaces = 3 })
    {
    }

    /// <summary>
    /// The name and text height are written together when the page applies. The page title stays
    /// the name the style had when the page was built.
    /// </summary>
    StyleOptionsDialogPage(DimensionStyle style, TextBox name, NumericStepper textHeight)
      : base(style.Name, () => { style.Name = name.Text; style.TextHeight = textHeight.Value; }, ("Name", name), ("Text height", textHeight))
    {
    }
  }
}

namespace Commands.UI
{
  /// <summary>The document's earth location.</summary>
  class EarthLocationOptionsDialogPage : FieldsPage
  {
    /// <summary>
    /// Adds one location page per call. Latitude and longitude show six decimals and elevation
    /// shows three.
    /// </summary>
    public static void DocumentPropertiesDialogPages(RhinoDoc doc, List<OptionsDialogPage> pages)
    {
      var point = doc.EarthAnchorPoint;
      pages.Add(new EarthLocationOptionsDialogPage(point, new NumericStepper { Value = point.EarthBasepointLatitude, DecimalPlaces = 6 },
        new NumericStepper { Value = point.EarthBasepointLongitude, DecimalPlaces = 6 }, new NumericStepper { Value = point.EarthBasepointElevation, DecimalPlaces = 3 }));
    }

    EarthLocationOptionsDialogPage(EarthAnchorPoint point, NumericStepper latitude, NumericStepper longitude, NumericStepper elevation)
      : base("Location", () =>
        {
          point.EarthBasepointLatitude = latitude.Value;
          point.EarthBasepointLongitude = longitude.Value;
          point.EarthBasepointElevation = elevation.Value;
        }, ("Latitude", latitude), ("Longitude", longitude), ("Elevation", elevation))
    {
    }
  }
}

namespace Commands.UI.DocumentProperties
{
  static class DocumentPropertiesHost
  {
    /// <summary>Adds the document Notes page.</summary>
    public static void AddPages(RhinoDoc doc, List<OptionsDialogPage> pages)
    {
      var notes = new TextArea { Text = doc.Notes };
      // The notes are written to the document only when the page applies.
      pages.Add(new FieldsPage("Notes", () => doc.Notes = notes.Text, ("Notes", notes)));
    }
  }
}
