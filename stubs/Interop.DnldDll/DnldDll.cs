// Stand-in for Interop.DnldDll, the COM interop of the toolbox download library, which is not
// served. It declares the two interfaces SecurityFile (part 041) implements and receives: a file
// the downloader asks for its buffer sizes and download attributes, and the unit being loaded.
namespace Pritatro.Brivenex.Interop.DnldDll
{
    /// <summary>The unit a file is downloaded to.</summary>
    public interface IMotUnitInfo
    {
    }

    /// <summary>Download attributes of a file, as read and set by the downloader.</summary>
    public interface IMotToolboxFile2
    {
        int Compression { get; set; }
        string Description { get; set; }
        int DownloadOnce { get; set; }
    }

    /// <summary>A file the downloader writes to a unit's flash.</summary>
    public interface IMotToolboxFile3 : IMotToolboxFile2
    {
        void GetDownloadBufferSize(IMotUnitInfo pUnitInfo, ref int pBufferSize);
        void GetUncompDownloadBufferSize(IMotUnitInfo pUnitInfo, ref int pBufferSize);
        int Encryption { get; set; }
        byte EncryptionPackage { get; set; }
        byte EncryptionType { get; set; }
        int FileDateTime { get; }
        string FileName { get; set; }
        int FlashID { get; set; }
        int GenerateControl { get; set; }
        int HasFlashHeader { get; set; }
        short get_Priority();
        void set_Priority(int value);
        int SupportedUnitVersion { get; set; }
    }
}
