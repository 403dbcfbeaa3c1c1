// Stand-in for the CMS's versioning store (Telerik.Versioning): the meta data entries of each item
// and culture, held in memory.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Telerik.Versioning
{
    public interface IVersionData
    {
        string Key { get; }
        object Value { get; }
    }

    public interface IVersionItem
    {
        IVersionData[] Data { get; set; }
    }

    public class VersionData : IVersionData
    {
        public VersionData(string key, object value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }
        public object Value { get; }
    }

    public class VersionItem : IVersionItem
    {
        public VersionItem(Guid itemId, CultureInfo culture, IVersionData[] data)
        {
            ItemID = itemId;
            Culture = culture;
            Data = data;
        }

        public Guid ItemID { get; }
        public CultureInfo Culture { get; }
        public IVersionData[] Data { get; set; }
    }

    /// <summary>Hands out copies, so a change counts once it is saved.</summary>
    public class VersionManager
    {
        private readonly Dictionary<(Guid, string), IVersionData[]> items = new Dictionary<(Guid, string), IVersionData[]>();

        public IVersionItem GetItem(Guid itemId, CultureInfo culture)
        {
            IVersionData[] data;
            return items.TryGetValue((itemId, culture.Name), out data)
                ? new VersionItem(itemId, culture, (IVersionData[])data.Clone()) : null;
        }

        public void SaveItem(IVersionItem item)
        {
            VersionItem version = (VersionItem)item;
            items[(version.ItemID, version.Culture.Name)] = (IVersionData[])version.Data.Clone();
        }
    }
}
