// Stand-in for the video hosting service and its client (Telerik.Libraries.MediaProvider), which
// can't be had here: videos are held in memory, and a video's length is read from its bytes with
// TagLibSharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Telerik.Libraries.MediaProvider
{
    public class MediaElement
    {
        public string Id { get; internal set; }
        public string Url { get; internal set; }
        public string ThumbUrl { get; internal set; }

        /// <summary>What the service knows of the video: title, description, tags and length in seconds.</summary>
        public Dictionary<string, string> Metas { get; } = new Dictionary<string, string>();
    }

    public class Media
    {
        private const string ServiceUrl = "https://media.example/";
        private static readonly Dictionary<string, MediaElement> videos = new Dictionary<string, MediaElement>();

        public Media(Guid libraryId, string providerName) { }

        public MediaElement Upload(string key, string title, string description, string tags, byte[] bytes)
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 12);
            MediaElement element = new MediaElement { Id = id, Url = ServiceUrl + "v/" + id, ThumbUrl = ServiceUrl + "thumbnail/" + id + ".jpg" };
            TimeSpan? length = ReadLength(bytes);
            if (length.HasValue)
            {
                element.Metas["length"] = ((int)length.Value.TotalSeconds).ToString();
            }
            videos[id] = element;
            Save(id, title, description, tags);
            return element;
        }

        public MediaElement Get(string id)
        {
            MediaElement element;
            return videos.TryGetValue(id, out element) ? element : null;
        }

        public void Save(string id, string title, string description, string tags)
        {
            MediaElement element = videos[id];
            element.Metas["title"] = title;
            element.Metas["description"] = description;
            element.Metas["tags"] = tags;
        }

        /// <summary>The snippet that embeds the video at that URL.</summary>
        public string GetOembed(string url)
        {
            foreach (MediaElement element in videos.Values)
            {
                if (element.Url == url)
                {
                    return "<iframe src=\"" + url + "/embed\" title=\"" + WebUtility.HtmlEncode(element.Metas["title"]) + "\"></iframe>";
                }
            }
            return null;
        }

        /// <summary>Tries each video format the reader knows; null when none reads a duration.</summary>
        private static TimeSpan? ReadLength(byte[] bytes)
        {
            foreach (string mimeType in TagLib.FileTypes.AvailableTypes.Keys)
            {
                if (!mimeType.StartsWith("video/"))
                {
                    continue;
                }
                try
                {
                    using (TagLib.File file = TagLib.File.Create(new UploadedBytes(bytes), mimeType, TagLib.ReadStyle.Average))
                    {
                        if (file.Properties != null && file.Properties.Duration > TimeSpan.Zero)
                        {
                            return file.Properties.Duration;
                        }
                    }
                }
                catch (Exception)
                {
                    // Not a video of this format.
                }
            }
            return null;
        }

        private class UploadedBytes : TagLib.File.IFileAbstraction
        {
            private readonly byte[] bytes;

            public UploadedBytes(byte[] bytes) { this.bytes = bytes; }

            public string Name { get { return "upload"; } }
            public Stream ReadStream { get { return new MemoryStream(bytes, false); } }
            public Stream WriteStream { get { return ReadStream; } }

            public void CloseStream(Stream stream) { stream.Dispose(); }
        }
    }
}
