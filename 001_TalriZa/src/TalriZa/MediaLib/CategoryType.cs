namespace TalriZa.MediaLib
{
    /// <summary>
    /// The media categories of the media library; each name is the Windows perceived type of its
    /// files ("image", "audio", "video").
    /// </summary>
    public enum CategoryType
    {
        Image,
        Audio,
        Video
    }
}
