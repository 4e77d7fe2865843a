/*
 * View model holding one text string that notifies bindings only when the value really changes.
 */
using System;
using Rhino.UI;

namespace Commands.ViewModels
{
  public class TextWrapViewModel : ViewModel
  {
    public string TextString
    {
      get { return m_textstring; }
      set
      {
        // An ordinal comparison, so a change in case alone still counts as a change and raises a
        // notification.
        if (!string.Equals(value, m_textstring, StringComparison.Ordinal))
        {
          m_textstring = value;
          RaisePropertyChanged(() => TextString);
        }
      }
    }

    private string m_textstring = string.Empty;
  }
}
