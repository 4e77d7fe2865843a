namespace Commands.Models
{
  public class PackageVersion
  {
    public string Number { get; set; }
  }

  public class PackageInformation
  {
    public string Name { get; set; }
    /// <summary>The version to install; null for the newest.</summary>
    public PackageVersion SelectedVersion { get; set; }
    /// <summary>The installed version; null when not installed.</summary>
    public string InstalledVersion { get; set; }
  }
}
