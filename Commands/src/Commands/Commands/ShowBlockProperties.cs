/*
 * Edits a block definition's name and description in an OK/Cancel dialog, finding the definition
 * by document serial number and index. It returns true only when OK was pressed and both values
 * were written back.
 */
using Eto.Forms;
using Rhino;
using Rhino.UI;

namespace Commands.Commands
{
  static class ShowBlockProperties
  {
    /// <summary>Shows the block definition's name and description; OK changes them.</summary>
    public static bool ShowBlockPropertiesWindow(uint documentSerialNumber, int definitionIndex)
    {
      var doc = RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber);
      // An index outside 0..Count-1 fails before any dialog opens.
      if (doc == null || definitionIndex < 0 || definitionIndex >= doc.InstanceDefinitions.Count)
        return false;
      var definition = doc.InstanceDefinitions[definitionIndex];
      var name = new TextBox { Text = definition.Name };
      var description = new TextArea { Text = definition.Description };
      if (!UI.OkCancelDialog.Show(Localization.LocalizeString("Block Properties", 0), ("Name", name), ("Description", description)))
        return false;
      definition.Name = name.Text;
      definition.Description = description.Text;
      return true;
    }
  }
}
