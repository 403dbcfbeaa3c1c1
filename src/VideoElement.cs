namespace Telerik.Libraries.Data
{
    /// <summary>
    /// The details of a hosted video, kept as XML in the content of its item.
    /// </summary>
    public class VideoElement
    {
        public string Id { get; set; }
        public string ThumbUrl { get; set; }
        public string VideoUrl { get; set; }
        public string Oembed { get; set; }
        public int Width { get; set; }
        public int LengthInSeconds { get; set; }

        /// <summary>
        /// Set when the item's title, description or tags were edited and the hosted video must
        /// get them.
        /// </summary>
        public bool IsDirty { get; set; }
    }
}
