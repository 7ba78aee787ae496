namespace TalriZa.WindowsAPI
{
    using System;

    /// <summary>
    /// Attributes of a shell item (SFGAO_*, shobjidl.h), as IShellItem takes them.
    /// </summary>
    [Flags]
    public enum SFGAO : uint
    {
        SFGAO_LINK = 0x00010000,
        SFGAO_HIDDEN = 0x00080000,
        SFGAO_CANMONIKER = 0x00400000,
        SFGAO_REMOVABLE = 0x02000000,
        SFGAO_BROWSABLE = 0x08000000,
        SFGAO_FOLDER = 0x20000000,
        SFGAO_FILESYSTEM = 0x40000000,
        SFGAO_HASSUBFOLDER = 0x80000000
    }

    /// <summary>
    /// The same attributes (SFGAOF), as IShellFolder takes them.
    /// </summary>
    [Flags]
    public enum SFGAOF : uint
    {
        SFGAO_LINK = 0x00010000,
        SFGAO_HIDDEN = 0x00080000,
        SFGAO_CANMONIKER = 0x00400000,
        SFGAO_REMOVABLE = 0x02000000,
        SFGAO_BROWSABLE = 0x08000000,
        SFGAO_FOLDER = 0x20000000,
        SFGAO_FILESYSTEM = 0x40000000,
        SFGAO_HASSUBFOLDER = 0x80000000
    }

    /// <summary>
    /// What IShellFolder.EnumObjects lists (SHCONTF_*, shobjidl.h).
    /// </summary>
    [Flags]
    public enum SHCONTF : uint
    {
        SHCONTF_FOLDERS = 0x0020,
        SHCONTF_NONFOLDERS = 0x0040,
        SHCONTF_INCLUDEHIDDEN = 0x0080
    }

    /// <summary>
    /// Form of the name IShellItem.GetDisplayName returns (shobjidl.h).
    /// </summary>
    public enum SIGDN : uint
    {
        SIGDN_NORMALDISPLAY = 0x00000000
    }
}
