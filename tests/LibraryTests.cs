/*
 * Tests Library persistence through Nolics transactions. They cover stamping on insert, names that
 * are unique regardless of case, length limits, rollback restoring field values, the mapping of
 * expiration and cache settings to plain columns, item counting and size totals, cascade delete,
 * and PropertyChanged. The provider field is initialised per test because xUnit builds a new
 * instance for each test. Each test can therefore expect an empty store.
 */
using System;
using System.Collections.Generic;
using Nolics.ORMapper.Base;
using Telerik.Caching;
using Telerik.Cms.Engine;
using Telerik.Cms.Engine.Configuration;
using Xunit;

namespace Telerik.Libraries.Data.Tests
{
    public class LibraryTests
    {
        private readonly ViddlerProvider provider = Host.Start();

        /// <summary>
        /// Packs every stored column into one tuple so that a single Assert.Equal compares them all
        /// by value. Expiration and CacheSettings are compared through their columns, not as
        /// objects.
        /// </summary>
        private static object Stored(Library l)
        {
            return (l.Application, l.ID, l.Name, l.MaxSize, l.MaxFileSize, l.MaxFiles, l.TypeName, l.Owner,
                l.LastModifiedDateEnabled, l.ContentExpirationEnabled, l.ExpirationOption, l.ExpirationValue,
                l.DateCreated, l.DateModified, l.RequireCaching, l.CacheDuration, l.CacheSlidingExpiration);
        }

        [Fact]
        public void CreatedLibraryIsStampedAndReadsBackAsWritten()
        {
            Transaction tran = new Transaction(provider.DataProvider);
            Library library = new Library();
            library.Application = "/";
            library.Name = "Photos";
            library.TypeName = "Images";
            // 1 << 20 is 1,048,576 and 1 << 10 is 1024.
            library.MaxSize = 1 << 20;
            library.MaxFileSize = 1 << 10;
            library.MaxFiles = 10;
            library.LastModifiedDateEnabled = false;
            library.RequireCaching = true;
            // "2.00:00:00" is in days.hours:minutes:seconds form, so it means two days.
            library.Expiration = new Expiration(true, ExpirationOptions.AfterModification, "2.00:00:00");
            library.CacheSettings = new CacheSettings(60, true);
            tran.Commit();

            Assert.NotEqual(Guid.Empty, library.ID);
            Assert.Equal("editor", library.Owner);
            Assert.True(DateTime.Now - library.DateCreated < TimeSpan.FromMinutes(1));
            // An insert leaves DateModified at its default. Only an update sets it, as the update
            // test checks.
            Assert.Equal(default(DateTime), library.DateModified);
            // The fresh provider is expected to hold exactly this one library.
            Library loaded = Assert.Single(new Libraries().Execute(provider.DataProvider));
            Assert.Equal(Stored(library), Stored(loaded));
        }

        [Fact]
        public void NameThatDiffersOnlyInCaseIsRefused()
        {
            Library first = Host.CreateLibrary(provider, "Photos");
            Transaction tran = new Transaction(provider.DataProvider);
            // The unassigned library still joins the open transaction. Commit fails because
            // "PHOTOS" matches the existing "Photos" when case is ignored.
            new Library { Application = "/", Name = "PHOTOS", TypeName = "Images" };
            ArgumentException error = Assert.Throws<ArgumentException>(() => tran.Commit());
            Assert.Equal("A library named \"PHOTOS\" already exists.", error.Message);
            // Rollback drops the refused library, so only the first one remains.
            tran.Rollback();
            Assert.Single(provider.GetAllLibraries());

            tran = new Transaction(provider.DataProvider);
            tran.Join(first);
            // Changing only the case of the library's own name is allowed, so the duplicate check
            // leaves the library itself out.
            first.Name = "photos";
            tran.Commit();
            Assert.Equal("photos", Host.Load(provider, first.ID).Name);
        }

        [Fact]
        public void NameOverItsLengthIsRefusedBeforeAnythingIsStored()
        {
            Transaction tran = new Transaction(provider.DataProvider);
            // 251 characters is over the Name limit. The error comes from Commit, and the empty
            // store afterwards shows nothing was written.
            new Library { Application = "/", Name = new string('n', 251), TypeName = "Images" };
            Assert.Throws<LengthException>(() => tran.Commit());
            tran.Rollback();
            Assert.Empty(provider.GetAllLibraries());
        }

        [Fact]
        public void UpdateStampsTheChangeAndRollbackRestoresOldValues()
        {
            // Loading gives the stored copy, not the instance that CreateLibrary returned.
            Library library = Host.Load(provider, Host.CreateLibrary(provider, "Photos").ID);
            Transaction tran = new Transaction(provider.DataProvider);
            tran.Join(library);
            library.MaxFiles = 5;
            tran.Commit();
            Library updated = Host.Load(provider, library.ID);
            Assert.Equal(5, updated.MaxFiles);
            Assert.NotEqual(default(DateTime), updated.DateModified);

            // The snapshot is taken after the first commit. Rolling back the second transaction
            // must bring Name and MaxFiles back to these values on the same object.
            object before = Stored(updated);
            tran = new Transaction(provider.DataProvider);
            tran.Join(updated);
            updated.Name = "Other";
            updated.MaxFiles = 7;
            tran.Rollback();
            Assert.Equal(before, Stored(updated));
        }

        [Fact]
        public void ExpirationAndCacheSettingsAreStoredInTheirColumns()
        {
            Library library = Host.Load(provider, Host.CreateLibrary(provider, "Photos").ID);
            // A new library has a null ContentExpirationEnabled, and its Expiration reports
            // IsDefault.
            Assert.Null(library.ContentExpirationEnabled);
            Assert.True(library.Expiration.IsDefault);

            Transaction tran = new Transaction(provider.DataProvider);
            tran.Join(library);
            library.Expiration = new Expiration(true, ExpirationOptions.AfterCreation, "1.12:00:00");
            tran.Commit();
            Expiration expiration = Host.Load(provider, library.ID).Expiration;
            // "1.12:00:00" reads back as one day and twelve hours, with the enabled flag and
            // option kept.
            Assert.Equal((true, ExpirationOptions.AfterCreation, new TimeSpan(1, 12, 0, 0)), (expiration.Enabled, expiration.Option, expiration.Value));

            // These setters only map between properties, with no transaction. A CacheDuration of
            // -1 gives null CacheSettings, and null CacheSettings gives a duration of 0.
            library.CacheDuration = -1;
            Assert.Null(library.CacheSettings);
            library.CacheSettings = new CacheSettings(30, true);
            Assert.Equal((30, true), (library.CacheSettings.Duration, library.CacheSettings.SlidingExpiration));
            library.CacheSettings = null;
            Assert.Equal(0, library.CacheDuration);
        }

        [Fact]
        public void ItemsAreCountedAndTheirInt64SizesAdded()
        {
            Library library = Host.CreateLibrary(provider, "Photos");
            // Three items go into "Photos" and one goes into "Other". The totals are 3 items and
            // 100 + 250 = 350. The item without a Size adds nothing, and the other library's 1 is
            // not counted.
            Host.SaveItem(provider, library.ID, null, null, ("Size", 100L));
            Host.SaveItem(provider, library.ID, null, null, ("Size", 250L));
            Host.SaveItem(provider, library.ID, null, null);
            Host.SaveItem(provider, Host.CreateLibrary(provider, "Other").ID, null, null, ("Size", 1L));

            Assert.Equal(3, library.GetItems().Count);
            Assert.Equal(3, library.ItemsCount);
            Assert.Equal(350L, library.Size);

            Transaction tran = new Transaction(provider.DataProvider);
            // A library that has not been committed has no items. Rolling back keeps it out of the
            // store.
            Assert.Empty(new Library { Application = "/", Name = "New" }.GetItems());
            tran.Rollback();
        }

        [Fact]
        public void DeletedLibraryTakesItsItemsOnCommitAndKeepsThemOnRollback()
        {
            Library library = Host.CreateLibrary(provider, "Photos");
            Host.SaveItem(provider, library.ID, null, null);
            Host.SaveItem(provider, library.ID, null, null);

            Transaction tran = new Transaction(provider.DataProvider);
            tran.Join(library);
            library.Delete();
            // Rollback undoes the delete, so the library and both of its items remain.
            tran.Rollback();
            Assert.Single(provider.GetAllLibraries());
            Assert.Equal(2, library.ItemsCount);

            tran = new Transaction(provider.DataProvider);
            tran.Join(library);
            library.Delete();
            tran.Commit();
            Assert.Empty(provider.GetAllLibraries());
            // Commit removes the library together with its items.
            Assert.Equal(0, library.ItemsCount);
        }

        [Fact]
        public void SettingAPersistentPropertyRaisesPropertyChanged()
        {
            Transaction tran = new Transaction(provider.DataProvider);
            Library library = new Library();
            List<string> changed = new List<string>();
            library.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            library.Name = "Photos";
            library.MaxFiles = 2;
            tran.Rollback();
            // Events arrive in the order the properties were set, and the rollback discards the
            // new library.
            Assert.Equal(new[] { "Name", "MaxFiles" }, changed);
        }
    }
}
