namespace Send2Phone.Helper
{
    /// <summary>
    /// Maps a file extension such as ".pdf" to its MIME type through the MimeTypes package;
    /// null for an unknown extension, so the callers can fall back to "file/others".
    /// </summary>
    public static class MimeMapper
    {
        public static string GetMimeMapping(string extension)
        {
            string mimeType;
            return MimeTypes.TryGetMimeType(extension, out mimeType) ? mimeType : null;
        }
    }
}
