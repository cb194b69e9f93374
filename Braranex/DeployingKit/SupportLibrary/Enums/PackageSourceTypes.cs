namespace Braranex.DeployingKit.SupportLibrary.Enums
{
    /// <summary>
    /// The kinds of update source: one for each UpdateSource class.
    /// </summary>
    public enum PackageSourceTypes
    {
        Unknown = 0,
        Http = 1,
        Ftp = 2,
        Directory = 3
    }
}
