/*
 * Adds a video-hosting step to library content commands, but only for libraries whose TypeName is
 * "Viddler". On CreateContent, OnExecuting uploads the item's bytes through Media, writes the
 * returned URL into the item's PermaLink version field, and replaces the item content with
 * serialized VideoElement XML, also kept in the thread-static contentXml. Once the base pipeline
 * has run, OnExecuted reloads the staged copy and, if it still holds bytes, writes that XML over
 * it. On UpdateContent, changed title, description and tags are sent to the host when the stored
 * VideoElement is marked dirty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;
using Telerik.Cms.Engine;
using Telerik.Libraries.MediaProvider;
using Telerik.Versioning;

namespace Telerik.Libraries.Data
{
    public class ViddlerProvider : DefaultProvider
    {
        /// <summary>
        /// Set by CreateViddlerVideo during OnExecuting and read back in OnExecuted, so the two
        /// calls must happen on the same thread for one create. It is kept per thread, so that
        /// creates running at once on the shared provider don't take each other's details.
        /// </summary>
        [ThreadStatic]
        static string contentXml;
        /// <summary>
        /// Markup template whose #ID#, #URL#, #WIDTH# and #HEIGHT# placeholders are filled by
        /// GetDefaultPlayer.
        /// </summary>
        private const string defaultPlayerTag = @"<object  id=""viddler-#ID#"" classid=""clsid:D27CDB6E-AE6D-11cf-96B8-444553540000"" width=""#WIDTH#"" height=""#HEIGHT#"" >
                <param value=""#URL#"" name=""movie"" />
                <param value=""always"" name=""allowScriptAccess""/>
                <param value=""transparent"" name=""wmode""/>
                <param value=""true"" name=""allowFullScreen""/>
                <embed 
                    src=""#URL#"" 
                    width=""#WIDTH#"" 
                    height=""#HEIGHT#"" type=""application/x-shockwave-flash"" allowScriptAccess=""always"" 
                    allowFullScreen=""true"" name=""viddler-#ID#"" wmode=""transparent"" />
             </object>";

        public override string ContentProviderKey
        {
            get
            {
                return "Viddler";
            }
        }

        public override string ContentItemKey
        {
            get
            {
                return "VideoItem";
            }
        }
        protected override void OnExecuting(ExecutingEventArgs args, bool fireEvents)
        {
            // A cancelled command skips all Viddler work but is still handed to the base below.
            if (!args.Cancel)
            {
                IContent content = args.CommandArguments as IContent;
                if (content != null)
                {
                    // The library is looked up for every non-cancelled IContent command, before
                    // its TypeName is checked inside the helpers.
                    ILibrary library = GetLibrary(content.ParentID);
                    switch (args.CommandName)
                    {
                        // No remote call is made on delete; the command still goes on to the base.
                        case "DeleteContent":
                            break;
                        case "CreateContent":
                            CreateViddlerVideo(content, library);
                            break;
                        case "UpdateContent":
                            UpdateViddlerVideo(content, library);
                            break;
                    }
                }
            }
            // The base runs after the switch, so on create it receives the item whose bytes have
            // already been swapped for the VideoElement XML.
            base.OnExecuting(args, fireEvents);
        }

        protected override void OnExecuted(ExecutedEventArgs args, bool fireEvents)
        {
            // Here the item comes from args.Data, not from CommandArguments as in OnExecuting.
            IContent content = args.Data as IContent;
            if (content != null)
            {
                ILibrary library = GetLibrary(content.ParentID);
                switch (args.CommandName)
                {
                    case "CreateContent":
                        {
                            if (library.TypeName == "Viddler")
                            {
                                LibraryManager lm = new LibraryManager(content.ProviderName);
                                IContent saveContent = lm.GetStagedContent(content.ID);
                                // Bytes still on the staged copy mean the XML swap was not
                                // persisted, so the XML saved by CreateViddlerVideo on this thread
                                // is written over them; otherwise CancelChanges is called for the
                                // item.
                                if (saveContent.Content is byte[])
                                {
                                    saveContent.Content = contentXml;
                                    lm.SaveContent(saveContent, ContentStatus.Staged);
                                }
                                else
                                {
                                    lm.CancelChanges(content.ID);
                                }
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        private void UpdateViddlerVideo(IContent item, ILibrary library)
        {
            if (library.TypeName == "Viddler")
            {
                string description = (string)item.GetMetaData("Description");
                string title = (string)item.GetMetaData("Title");
                // Title is preferred over Name here, the reverse of the order used on create.
                if (string.IsNullOrEmpty(title))
                {
                    title = (string)item.GetMetaData("Name");
                }
                // Only content already converted to XML is handled; raw bytes on update cause no
                // remote call.
                if (item.Content is string)
                {
                    VideoElement element = XmlToObject<VideoElement>.Deserialize((string)item.Content);
                    // A null or unchanged element leads to no remote save.
                    if (element != null && element.IsDirty)
                    {
                        Media media = new Media(library.ID, item.ProviderName);
                        MediaElement mediaElement = media.Get(element.Id);
                        // A media id the host no longer returns is skipped silently.
                        if (mediaElement != null)
                        {
                            media.Save(mediaElement.Id, title, description, GetTags(item, library, title));
                        }
                    }
                }
            }
        }

        private void SaveMeta(IContent item, string key, object metaItem)
        {
            // Wraps one key/value pair so it can go through SaveVersionItem.
            IDictionary<string, object> fields = new Dictionary<string, object>();
            fields.Add(key, metaItem);
            SaveVersionItem(item.ID, fields);
        }

        private void SaveVersionItem(Guid contentId, IDictionary<string, object> items)
        {
            // Works on the version item for the current culture; when none exists, nothing is
            // saved.
            IVersionItem vItem = Version.GetItem(contentId, GetCurrentCulture());
            if (vItem != null)
            {
                // The counter i tracks the position, because foreach gives no index for the
                // in-place replacement.
                IVersionData[] datas = vItem.Data; int i = 0;
                foreach (var data in datas)
                {
                    // Only keys already in the version data are replaced; unknown keys are
                    // ignored. For example, data [Name, PermaLink] with items {PermaLink: url}
                    // replaces only entry 1.
                    if (items.ContainsKey(data.Key))
                    {
                        datas[i] = new VersionData(data.Key, items[data.Key]);
                    }
                    ++i;
                }
                vItem.Data = datas;
                Version.SaveItem(vItem);
            }
        }

        private void CreateViddlerVideo(IContent item, ILibrary library)
        {
            if (item.Content is byte[] && library.TypeName == "Viddler")
            {
                Media media = new Media(library.ID, item.ProviderName);
                byte[] byteContent = (byte[])item.Content;
                string description = (string)item.GetMetaData("Description");
                // Title falls back from Name to Title, then to a new GUID string, so the upload
                // always has a title.
                string title = (string)item.GetMetaData("Name");
                if (string.IsNullOrEmpty(title))
                {
                    title = (string)item.GetMetaData("Title");
                }
                if (string.IsNullOrEmpty(title))
                {
                    title = Guid.NewGuid().ToString();
                }
                string tags = GetTags(item, library, title);
                if (string.IsNullOrEmpty(description))
                {
                    // An empty description becomes, for example, "Uploaded under Trailers" for a
                    // library named Trailers.
                    description = "Uploaded under " + library.Name;
                }
                MediaElement element = media.Upload(Guid.NewGuid().ToString(), title, description, tags, byteContent);
                SaveMeta(item, "PermaLink", element.Url);
                item.Content = null;
                VideoElement videoElement = new VideoElement();
                videoElement.Id = element.Id;
                videoElement.ThumbUrl = element.ThumbUrl;
                videoElement.VideoUrl = element.Url;
                videoElement.Oembed = media.GetOembed(element.Url);
                videoElement.Width = 437;
                // A missing "length" meta gives 0; Convert.ToInt32 throws on a non-numeric value.
                videoElement.LengthInSeconds = element.Metas.ContainsKey("length") ? Convert.ToInt32(element.Metas["length"]) : 0;
                // The content and the thread-static field get the same XML, which OnExecuted reads
                // back.
                item.Content = contentXml = XmlToObject<VideoElement>.Serialize(videoElement);
            }
        }

        private string GetTags(IContent item, ILibrary library, string title)
        {
            // Tag names are joined by commas, the title stands in when there are none, and the
            // library name always comes last. For example, tags a and b in library Lib give
            // "a,b,Lib", and no tags with title Clip give "Clip,Lib".
            var tags = GetTags(item.ID);
            string allTags = string.Empty;
            foreach (ITag tag in tags)
            {
                allTags += tag.TagName + ",";
            }
            if (string.IsNullOrEmpty(allTags))
            {
                allTags += title + ",";
            }
            allTags += library.Name;
            return allTags;
        }

        private string GetDefaultPlayer(VideoElement element)
        {
            // StringBuilder.Replace swaps every occurrence, so #ID# and #URL#, which each appear
            // twice, are filled in both places. Width and height are fixed at 438 by 266, whatever
            // is stored on the element.
            StringBuilder sb = new StringBuilder(defaultPlayerTag);
            sb.Replace("#ID#", element.Id);
            sb.Replace("#URL#", element.VideoUrl);
            sb.Replace("#WIDTH#", "438");
            sb.Replace("#HEIGHT#", "266");
            sb.Replace("#GUID#", Guid.NewGuid().ToString().ToUpper());
            return sb.ToString();
        }
    }
}
