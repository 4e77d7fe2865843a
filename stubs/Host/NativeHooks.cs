// Stand-in of the native core's hook table: keeps the six callbacks that the plug-in hands over, so the
// host's commands can call them.
using System;

public static class CommandsUnsafeNativeMethods
{
  public static Delegate ShowBlockProperties, DropFile, GetBlockAttributeValues, SetBlockAttributeValues, GetTextField, IsAnnotationStylePage;

  public static void CRhCmnCommandsCallbacks_SetHooks(Delegate showBlockProperties, Delegate dropFile, Delegate getBlockAttributeValues,
    Delegate setBlockAttributeValues, Delegate getTextField, Delegate isAnnotationStylePage)
  {
    ShowBlockProperties = showBlockProperties;
    DropFile = dropFile;
    GetBlockAttributeValues = getBlockAttributeValues;
    SetBlockAttributeValues = setBlockAttributeValues;
    GetTextField = getTextField;
    IsAnnotationStylePage = isAnnotationStylePage;
  }
}
