// Stand-in for the CMS content engine (Telerik.Cms.Engine), the host that loads content providers:
// registered providers, their items with meta data and tags, staged copies and the content
// commands, all held in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Nolics.ORMapper.Base;
using Telerik.Versioning;

namespace Telerik.Cms.Engine.Configuration
{
    /// <summary>What an expiration period is counted from.</summary>
    public enum ExpirationOptions { AfterCreation, AfterModification }
}

namespace Telerik.Cms.Engine
{
    using Telerik.Cms.Engine.Configuration;

    public enum ContentStatus { Staged }

    public interface IMetaSearchInfo { }

    public interface ITag
    {
        string TagName { get; }
    }

    public interface IContent
    {
        Guid ID { get; }
        Guid ParentID { get; }
        string ProviderName { get; }
        object Content { get; set; }
        object GetMetaData(string key);
        void SetMetaData(string key, object value);
    }

    public class ExecutingEventArgs : EventArgs
    {
        public ExecutingEventArgs(string commandName, object commandArguments)
        {
            CommandName = commandName;
            CommandArguments = commandArguments;
        }

        public string CommandName { get; }
        public object CommandArguments { get; }
        public bool Cancel { get; set; }
    }

    public class ExecutedEventArgs : EventArgs
    {
        public ExecutedEventArgs(string commandName, object data)
        {
            CommandName = commandName;
            Data = data;
        }

        public string CommandName { get; }
        public object Data { get; }
    }

    /// <summary>When content expires: a period, in its TimeSpan text form, counted from the given point.</summary>
    public class Expiration
    {
        public Expiration() { }

        public Expiration(bool enabled, ExpirationOptions option, string value)
        {
            Enabled = enabled;
            Option = option;
            Value = TimeSpan.Parse(value, CultureInfo.InvariantCulture);
        }

        public bool Enabled { get; }
        public ExpirationOptions Option { get; }
        public TimeSpan Value { get; }
        public bool IsDefault { get { return !Enabled && Option == default && Value == TimeSpan.Zero; } }
    }

    /// <summary>The registered providers, and the staged copies of their items.</summary>
    public class ContentManager
    {
        public static readonly Dictionary<string, ContentProviderBase> Providers = new Dictionary<string, ContentProviderBase>();
        private static readonly Dictionary<Guid, IContent> staged = new Dictionary<Guid, IContent>();
        private readonly ContentProviderBase provider;

        public ContentManager(string providerName)
        {
            provider = Providers[providerName];
        }

        /// <summary>The staged copy of an item if one was saved, else the stored item.</summary>
        public IContent GetStagedContent(Guid id)
        {
            IContent content;
            return staged.TryGetValue(id, out content) ? content : provider.GetContent(id);
        }

        public void SaveContent(IContent content, ContentStatus status)
        {
            staged[content.ID] = content;
        }

        public void CancelChanges(Guid id)
        {
            staged.Remove(id);
        }
    }

    public abstract class ContentProviderBase
    {
        private readonly List<ContentItem> items = new List<ContentItem>();
        private readonly Dictionary<Guid, List<ITag>> tags = new Dictionary<Guid, List<ITag>>();
        private string[] metaFields;

        public string Name { get; private set; }
        public VersionManager Version { get; } = new VersionManager();
        public abstract string ContentProviderKey { get; }
        public abstract string ContentItemKey { get; }

        /// <summary>Names the provider and its meta fields, as the CMS configuration does.</summary>
        public void Initialize(string name, params string[] metaFields)
        {
            Name = name;
            this.metaFields = metaFields;
        }

        public CultureInfo GetCurrentCulture()
        {
            return CultureInfo.CurrentUICulture;
        }

        /// <summary>The items of the given libraries; a page size of zero gives them all.</summary>
        public IList GetContent(int startFrom, int pageSize, string providerKey, string metaSearch, ContentStatus? status,
            Guid[] parentIds, IMetaSearchInfo[] filter)
        {
            return items.Where(item => Array.IndexOf(parentIds, item.ParentID) >= 0)
                .Skip(startFrom).Take(pageSize > 0 ? pageSize : int.MaxValue).ToList<IContent>();
        }

        public int ContentCount(string metaSearch, Guid[] parentIds, IMetaSearchInfo[] filter)
        {
            return GetContent(0, 0, null, metaSearch, null, parentIds, filter).Count;
        }

        public IContent GetContent(Guid id)
        {
            return items.Find(item => item.ID == id);
        }

        public IList GetTags(Guid contentId)
        {
            List<ITag> list;
            return tags.TryGetValue(contentId, out list) ? list : new List<ITag>();
        }

        public void AddTag(Guid contentId, string tagName)
        {
            if (!tags.ContainsKey(contentId))
            {
                tags[contentId] = new List<ITag>();
            }
            tags[contentId].Add(new Tag(tagName));
        }

        /// <summary>A new item of a library, with an empty meta data entry for each meta field.</summary>
        public IContent NewContent(Guid parentId)
        {
            ContentItem item = new ContentItem(this, parentId);
            Version.SaveItem(new VersionItem(item.ID, GetCurrentCulture(),
                Array.ConvertAll(metaFields, key => (IVersionData)new VersionData(key, null))));
            return item;
        }

        /// <summary>Runs "CreateContent" for a new item, else "UpdateContent".</summary>
        public void SaveContent(IContent content)
        {
            bool isNew = GetContent(content.ID) == null;
            Execute(isNew ? "CreateContent" : "UpdateContent", content, delegate
            {
                if (isNew)
                {
                    items.Add((ContentItem)content);
                }
            });
        }

        public void DeleteContent(IContent content)
        {
            Execute("DeleteContent", content, delegate { Remove(content); });
        }

        protected virtual void OnExecuting(ExecutingEventArgs args, bool fireEvents) { }

        protected virtual void OnExecuted(ExecutedEventArgs args, bool fireEvents) { }

        internal void Remove(IContent content)
        {
            items.Remove((ContentItem)content);
        }

        private void Execute(string commandName, IContent content, Action store)
        {
            ExecutingEventArgs args = new ExecutingEventArgs(commandName, content);
            OnExecuting(args, true);
            if (args.Cancel)
            {
                return;
            }
            store();
            OnExecuted(new ExecutedEventArgs(commandName, content), true);
        }

        private class Tag : ITag
        {
            public Tag(string tagName) { TagName = tagName; }

            public string TagName { get; }
        }
    }

    /// <summary>
    /// A stored item. Its meta data is its version item for the current culture. It is persistent
    /// too: deleted in a transaction, it leaves its provider when that transaction commits.
    /// </summary>
    internal class ContentItem : IContent, IOdbClass
    {
        private readonly ContentProviderBase provider;
        private OdbObjectStates state = OdbObjectStates.Committed;
        private Transaction transaction;

        public ContentItem(ContentProviderBase provider, Guid parentId)
        {
            this.provider = provider;
            ParentID = parentId;
        }

        public Guid ID { get; } = Guid.NewGuid();
        public Guid ParentID { get; }
        public string ProviderName { get { return provider.Name; } }
        public object Content { get; set; }
        public OdbObjectStates CurrentState { get { return state; } }
        public Transaction CurrentTransaction { get { return transaction; } }

        public object GetMetaData(string key)
        {
            IVersionData data = Array.Find(MetaData().Data, d => d.Key == key);
            return data == null ? null : data.Value;
        }

        public void SetMetaData(string key, object value)
        {
            IVersionItem meta = MetaData();
            meta.Data = Array.ConvertAll(meta.Data, d => d.Key == key ? new VersionData(key, value) : d);
            provider.Version.SaveItem(meta);
        }

        private IVersionItem MetaData()
        {
            return provider.Version.GetItem(ID, provider.GetCurrentCulture());
        }

        public void Create(Transaction tran, OdbDataProvider dataProvider, ObDataCache cache) { }

        public void Delete() { OdbClassHelper.DeleteClass(this, ref state); }

        public void Undelete() { OdbClassHelper.UndeleteClass(this, ref state); }

        public void BeginCommit() { }

        public void Join(Transaction tran) { OdbClassHelper.JoinTransaction(this, tran, ref transaction, ref state); }

        public void Leave(Transaction tran, bool undo)
        {
            bool deleted = state == OdbObjectStates.Deleted;
            OdbClassHelper.LeaveTransaction(this, tran, undo, ref transaction, ref state);
            if (deleted && !undo)
            {
                provider.Remove(this);
            }
        }

        public ObKey GetPrimaryKey() { return new ItemKey(ID); }

        public ObKey GetForeignKey(int index) { return null; }

        public ObKey GetForeignKey(Type keyType) { return null; }

        private class ItemKey : ObKey
        {
            private readonly Guid id;

            public ItemKey(Guid id) : base((OdbDataProvider)null) { this.id = id; }

            protected override bool KeysEqual(ObKey key) { return id == ((ItemKey)key).id; }

            protected override int KeysHash() { return id.GetHashCode(); }

            public override object[] Keys() { return new object[] { id }; }
        }
    }
}
