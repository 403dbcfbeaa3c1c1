/*
 * Tests how the provider handles items in a library of type "Viddler". Saving uploads the bytes to
 * the media host and replaces the item's Content with serialized VideoElement XML. It also sets
 * the "PermaLink" meta data to the hosted URL. Later edits reach the host only when the video is
 * marked dirty, and deleting an item does not delete the hosted video. Items in other library
 * types keep their content unchanged.
 */
using System;
using System.IO;
using Telerik.Cms.Engine;
using Telerik.Libraries.MediaProvider;
using Xunit;

namespace Telerik.Libraries.Data.Tests
{
    public class ViddlerProviderTests
    {
        private readonly ViddlerProvider provider = Host.Start();
        private readonly Library library;
        private readonly Media media;
        private readonly byte[] clip = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "data", "clip.mp4"));

        public ViddlerProviderTests()
        {
            library = Host.CreateLibrary(provider, "Trailers", "Viddler");
            media = new Media(library.ID, provider.Name);
        }

        /// <summary>
        /// Saves the bytes as an item, deserializes the XML that now sits in its Content, and
        /// fetches the hosted record by the video's Id.
        /// </summary>
        private (IContent Item, VideoElement Video, MediaElement Hosted) Upload(byte[] bytes, string[] tags, params (string, object)[] meta)
        {
            IContent item = Host.SaveItem(provider, library.ID, bytes, tags, meta);
            VideoElement video = XmlToObject<VideoElement>.Deserialize((string)item.Content);
            return (item, video, media.Get(video.Id));
        }

        [Fact]
        public void NewVideoIsUploadedAndItsDetailsKeptInTheItem()
        {
            var (item, video, hosted) = Upload(clip, new[] { "a", "b" }, ("Name", "clip.mp4"), ("Title", "Clip"));
            // "Name" takes precedence over "Title" for the hosted title. The description names the
            // library, and the tags are the item's tags followed by the library name, joined with
            // commas.
            Assert.Equal(("clip.mp4", "Uploaded under Trailers", "a,b,Trailers", "2"),
                (hosted.Metas["title"], hosted.Metas["description"], hosted.Metas["tags"], hosted.Metas["length"]));
            Assert.Equal((hosted.Id, hosted.ThumbUrl, hosted.Url, media.GetOembed(hosted.Url), 437, 2, false),
                (video.Id, video.ThumbUrl, video.VideoUrl, video.Oembed, video.Width, video.LengthInSeconds, video.IsDirty));
            Assert.Equal(hosted.Url, item.GetMetaData("PermaLink"));

            (_, video, hosted) = Upload(new byte[] { 1, 2, 3 }, null, ("Title", "Teaser"), ("Description", "Short"));
            Assert.Equal(("Teaser", "Short", "Teaser,Trailers", 0), (hosted.Metas["title"], hosted.Metas["description"], hosted.Metas["tags"], video.LengthInSeconds));
            // Three bytes yield no length, so LengthInSeconds stays 0 and the host records no
            // "length" entry.
            Assert.False(hosted.Metas.ContainsKey("length"));

            (_, _, hosted) = Upload(new byte[] { 1 }, null);
            // With neither Name nor Title, the hosted title is a GUID.
            Assert.True(Guid.TryParse(hosted.Metas["title"], out _));
        }

        [Fact]
        public void EditedDetailsArePushedOnlyWhenMarkedDirty()
        {
            var (item, video, hosted) = Upload(clip, new[] { "a" }, ("Name", "clip.mp4"));
            item.SetMetaData("Title", "New title");
            item.SetMetaData("Description", "New text");
            provider.AddTag(item.ID, "b");
            provider.SaveContent(item);
            // Saving with new meta data and a new tag, without marking the video dirty, leaves the
            // host unchanged.
            Assert.Equal("clip.mp4", hosted.Metas["title"]);

            video.IsDirty = true;
            // Writing the dirty VideoElement back into Content makes the next save push the title,
            // description and tags.
            item.Content = XmlToObject<VideoElement>.Serialize(video);
            provider.SaveContent(item);
            Assert.Equal(("New title", "New text", "a,b,Trailers"), (hosted.Metas["title"], hosted.Metas["description"], hosted.Metas["tags"]));
        }

        [Fact]
        public void DeletedItemLeavesItsLibraryAndTheHostedVideoStays()
        {
            var (item, video, _) = Upload(clip, null, ("Name", "clip.mp4"));
            provider.DeleteContent(item);
            // The library count drops to zero while the host still serves the video.
            Assert.Equal(0, library.ItemsCount);
            Assert.NotNull(media.Get(video.Id));
        }

        [Fact]
        public void ItemOfAnotherLibraryTypeIsStoredAsGiven()
        {
            Library images = Host.CreateLibrary(provider, "Images");
            IContent item = Host.SaveItem(provider, images.ID, clip, null, ("Name", "clip.mp4"));
            // For a non-Viddler library the very same byte array is kept, and no PermaLink is set.
            Assert.Same(clip, item.Content);
            Assert.Null(item.GetMetaData("PermaLink"));
        }
    }
}
