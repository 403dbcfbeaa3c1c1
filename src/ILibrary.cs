using System;

namespace Telerik.Libraries
{
    /// <summary>
    /// A library as content providers see it.
    /// </summary>
    public interface ILibrary
    {
        Guid ID { get; }
        string Name { get; }
        string TypeName { get; }
    }
}
