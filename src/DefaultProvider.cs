using System;
using System.Collections;
using Nolics.ORMapper.Base;
using Telerik.Cms.Engine;

namespace Telerik.Libraries.Data
{
    /// <summary>
    /// Content provider of the libraries module. Its libraries are stored on an ORM data provider
    /// that bears the provider's name, which is how a library finds its provider and its items.
    /// </summary>
    public abstract class DefaultProvider : ContentProviderBase, ILibraryProvider
    {
        private OdbDataProvider dataProvider;

        /// <summary>
        /// Open a transaction on it to create, change or delete libraries.
        /// </summary>
        public OdbDataProvider DataProvider
        {
            get
            {
                if (this.dataProvider == null)
                {
                    this.dataProvider = new OdbDataProvider(this.Name);
                }
                return this.dataProvider;
            }
        }

        public IList GetAllLibraries()
        {
            return new Libraries().Execute(this.DataProvider);
        }

        public ILibrary GetLibrary(Guid id)
        {
            foreach (Library library in this.GetAllLibraries())
            {
                if (library.ID == id)
                {
                    return library;
                }
            }
            return null;
        }
    }
}
