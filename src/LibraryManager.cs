using Telerik.Cms.Engine;

namespace Telerik.Libraries
{
    /// <summary>
    /// The content manager of the libraries module, bound to one provider by its name.
    /// </summary>
    public class LibraryManager : ContentManager
    {
        public LibraryManager(string providerName)
            : base(providerName)
        {
        }
    }
}
