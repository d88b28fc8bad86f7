namespace Lormerio.Common
{
    /// <summary>
    /// The application that reads the product catalogue; it picks the logo and icon in PibInfo.
    /// </summary>
    public enum LtxApplication
    {
        CPR,
        DeviceInstaller
    }

    /// <summary>
    /// How a comment conflict between the local and the new catalogue is merged. The "All"
    /// choices apply to every later conflict of the same merge without asking again.
    /// </summary>
    public enum CommentAction
    {
        Overwrite,
        OverwriteAll,
        Append,
        AppendAll,
        Leave,
        LeaveAll
    }

    /// <summary>
    /// The serial recovery enumerations of a device type, read by name from the catalogue.
    /// </summary>
    public enum DownLoadType { Binary }

    public enum RecoverType { DSTni, MatchPort, EDS }

    public enum EraseType { FileLength }

    public enum LoadType { EX, LX }

    public enum StorageType { ParallelFlash }

    /// <summary>
    /// Raised when a saved catalogue replaces the one in use.
    /// </summary>
    public delegate void FirmwareTypeListChange(FirmwareTypeList list, PibInfo pibInfo);
}
