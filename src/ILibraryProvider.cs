using System.Collections;

namespace Telerik.Libraries
{
    /// <summary>
    /// A content provider that stores libraries.
    /// </summary>
    public interface ILibraryProvider
    {
        IList GetAllLibraries();
    }
}
