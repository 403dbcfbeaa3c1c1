/*
 * Sets up a ViddlerProvider for the tests and gives them helpers to create a library, load one,
 * and save an item into one. Every test calls Start first, so each run signs in as "editor" and
 * registers a new provider under its name. Libraries are created inside a committed Transaction on
 * the provider's DataProvider. Items go through NewContent, tags, meta data, content and
 * SaveContent, and are then read back with GetContent.
 */
using System;
using System.Security.Principal;
using System.Threading;
using Nolics.ORMapper.Base;
using Telerik.Cms.Engine;
using Telerik.Libraries.Data;
using Xunit;

// The host's registry and the mapper's default transaction are shared by all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telerik.Libraries.Data.Tests
{
    /// <summary>Does the CMS's part, as the example program does: sign-in, registration, items.</summary>
    static class Host
    {
        public static ViddlerProvider Start()
        {
            // The tests expect every library committed after this to have Owner "editor", so the
            // principal must be set before any library is created.
            Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("editor"), null);
            ViddlerProvider provider = new ViddlerProvider();
            provider.Initialize("Libraries", "Name", "Title", "Description", "Size", "PermaLink");
            // The provider is registered under its own Name, and Media in the Viddler tests is
            // built from that same name. Each Start replaces the entry left by the previous test.
            ContentManager.Providers[provider.Name] = provider;
            return provider;
        }

        public static Library CreateLibrary(ViddlerProvider provider, string name, string typeName = "Images")
        {
            Transaction tran = new Transaction(provider.DataProvider);
            // The library is never joined to the transaction, yet Commit stores it and fills in
            // its ID. The caller gets back this in-memory instance; tests call Load when they need
            // the stored copy.
            Library library = new Library { Application = "/", Name = name, TypeName = typeName };
            tran.Commit();
            return library;
        }

        public static Library Load(ViddlerProvider provider, Guid id)
        {
            return (Library)provider.GetLibrary(id);
        }

        public static IContent SaveItem(ViddlerProvider provider, Guid libraryId, object content, string[] tags, params (string Key, object Value)[] meta)
        {
            IContent item = provider.NewContent(libraryId);
            // A null tags argument adds no tags. Tags are attached by item ID before the item is
            // saved.
            foreach (string tag in tags ?? new string[0])
            {
                provider.AddTag(item.ID, tag);
            }
            foreach (var (key, value) in meta)
            {
                item.SetMetaData(key, value);
            }
            item.Content = content;
            provider.SaveContent(item);
            // The item is read back after saving, so the caller sees the stored form. For a
            // Viddler library, Content is no longer the bytes passed in but video XML.
            return provider.GetContent(item.ID);
        }
    }
}
