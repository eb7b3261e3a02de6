/*
 * Caches one PluginComposer per directory and plugin type, so repeated loads of the same type from
 * the same path reuse an already composed container. _loadedPlugins maps a path to a list of
 * composers of mixed generic types, and GetComposer picks the one matching T with OfType.
 */
using System.Collections.Generic;
using System.Linq;
using log4net;

namespace PluginManager
{
    public sealed class PluginLoader
    {
        /// <summary>
        /// Paths are compared ordinally, so "plugins" and "plugins/" get separate composers.
        /// </summary>
        private readonly Dictionary<string, List<object>> _loadedPlugins = new Dictionary<string, List<object>>();

        private ICollection<T> LoadSpecific<T>(string dirPath, string tag)
        {
            return GetComposer<T>(dirPath).AddPluginToComposer(tag);
        }

        private PluginComposer<T> GetComposer<T>(string dirPath)
        {
            ICollection<object> composers = GetComposerCollection(dirPath);
            var composer = composers.OfType<PluginComposer<T>>().FirstOrDefault();
            if (composer == null)
            {
                Log.Info($"Plugin(s) directory: {dirPath}");
                composer = new PluginComposer<T>(dirPath);
                composers.Add(composer);
            }

            return composer;
        }

        private ICollection<object> GetComposerCollection(string dirPath)
        {
            if (!_loadedPlugins.ContainsKey(dirPath))
            {
                _loadedPlugins.Add(dirPath, new List<object>());
            }

            return _loadedPlugins[dirPath];
        }

        public ICollection<T> LoadAllOfType<T>(string dirPath)
        {
            // An empty tag makes the composer return every plugin of type T.
            return LoadSpecific<T>(dirPath, string.Empty);
        }

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
