/*
 * Checks the Mac font picker through its handler's native control. Each set of Value raises
 * ValueChanged once. Null clears Value while the control keeps showing the last font. The
 * preferred width stays at 160 while the height follows the control's fitting size.
 */
using Eto.Drawing;
using Eto.Forms;
using RhinoMac.Controls;
using Xunit;

namespace Tests
{
  public class FontPickerTests
  {
    public FontPickerTests() => Host.Start();

    [Fact]
    public void ValueRoundTripsAndNullKeepsTheControlsFont()
    {
      var picker = new FontPicker();
      var control = ((FontPickerHandler)picker.Handler).Control;
      int changed = 0;
      picker.ValueChanged += (s, e) => changed++;
      picker.Value = new Font("Arial", 20);
      Assert.Equal(1, changed);
      Assert.Equal("Arial", picker.Value.Family.Name);
      Assert.Equal(20, picker.Value.Size);
      picker.Value = null;
      Assert.Equal(2, changed);
      Assert.Null(picker.Value);
      Assert.Equal("Arial", control.SelectedFont.FamilyName);
      picker.Value = new Font("Courier", 30);
      Assert.Equal(3, changed);
      Assert.Equal("Courier", picker.Value.Family.Name);
      var size = picker.GetPreferredSize();
      Assert.Equal(160, size.Width);
      Assert.Equal(control.FittingSize.Height, size.Height);
      Assert.NotEqual(160, control.FittingSize.Width);
    }
  }
}
