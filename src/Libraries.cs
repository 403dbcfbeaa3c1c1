/*
 * Exposes a query over Library records through the mapper's generic Query base.
 */
using Nolics.ORMapper.Base;

namespace Telerik.Libraries.Data
{
    public class Libraries : Query<Library>
    {
        public Libraries() { }
    }
}
