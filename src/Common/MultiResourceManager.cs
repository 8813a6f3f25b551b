using System.Reflection;
using System.Resources;

namespace TaskBar.Common
{
    /// <summary>
    /// Looks up the views' translatable texts in the app's language resources.
    /// </summary>
    internal class MultiResourceManager : ResourceManager
    {
        public MultiResourceManager(string baseName, Assembly assembly) : base(baseName, assembly)
        {
        }
    }
}
