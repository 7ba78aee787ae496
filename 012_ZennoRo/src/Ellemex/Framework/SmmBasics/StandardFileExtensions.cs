namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// The file extensions (with the leading dot) that count as photos, music, videos and
    /// documents. The media lists are the explorer's own search-summary lists.
    /// </summary>
    public static class StandardFileExtensions
    {
        public static string[] GetImageExtensions()
        {
            return new[] { ".BMP", ".GIF", ".JPE", ".JPEG", ".JPG", ".LJP", ".PNG", ".TIF", ".TIFF", ".ICO" };
        }

        public static string[] GetAudioExtensions()
        {
            return new[] { ".AAC", ".AC3", ".AIF", ".AIFF", ".APE", ".FLAC", ".M2A", ".M4A", ".MKA", ".MP2", ".MP2A", ".MP3", ".MP4", ".MPA", ".MPA2", ".OGA", ".OGG", ".WAV", ".WAVE", ".WMA" };
        }

        public static string[] GetVideoExtensions()
        {
            return new[] { ".3G2", ".3GP", ".A52", ".ASF", ".AVI", ".BSF", ".DAT", ".DIVX", ".DV", ".DVR-MS", ".DVSD", ".EVO", ".FLV", ".M1V", ".M2P", ".M2T", ".M2TS", ".M2V", ".M4V", ".MJPG", ".MKV", ".MMV", ".MOD", ".MOV", ".MP2V", ".MP4", ".MPE", ".MPEG", ".MPG", ".MPV2", ".MTS", ".OGM", ".TOD", ".TRP", ".TS", ".VOB", ".WMV", ".WTV" };
        }

        public static string[] GetDocumentExtensions()
        {
            return new[] { ".DOC", ".DOCX", ".DOT", ".DOTX", ".XLS", ".XLSX", ".XLSM", ".PPT", ".PPTX", ".PPS", ".PDF", ".TXT", ".RTF", ".ODT", ".ODS", ".ODP", ".CSV", ".XML", ".HTM", ".HTML", ".WPS", ".WRI", ".PUB", ".VSD" };
        }
    }
}
