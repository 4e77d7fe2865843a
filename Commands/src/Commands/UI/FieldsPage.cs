/*
 * An options dialog page whose control is a label/field table built once in the constructor. Its
 * OnApply runs the given action and reports success every time.
 */
using System;
using Eto.Forms;
using Rhino.UI;

namespace Commands.UI
{
  /// <summary>
  /// An options page of labelled fields; OK applies them.
  /// </summary>
  class FieldsPage : OptionsDialogPage
  {
    readonly Control m_control;
    readonly Action m_apply;

    public FieldsPage(string englishTitle, Action apply, params (string label, Control field)[] rows)
      : base(Localization.LocalizeString(englishTitle, 0))
    {
      m_apply = apply;
      m_control = OkCancelDialog.Layout(rows);
    }

    public override object PageControl => m_control;

    public override bool OnApply()
    {
      m_apply();
      return true;
    }
  }
}
