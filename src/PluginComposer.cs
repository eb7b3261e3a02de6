/*
 * Finds parts exporting T in one directory through MEF and returns their instances, optionally
 * filtered by the Name in their metadata. The catalog is made in the constructor, while the
 * container is built and the import filled on the first AddPluginToComposer call, then reused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using log4net;

namespace PluginManager
{
    public class PluginComposer<T>
    {
        private readonly DirectoryCatalog _dirCatalog;

        private PluginComposer()
        {
            Log.Info("Calling wrong CTor.");
        }

        public PluginComposer(string dirPath)
        {
            _dirCatalog = new DirectoryCatalog(dirPath);
        }

        /// <summary>
        /// Each Lazy builds its plugin only when Value is read; recomposition lets the container
        /// update this list.
        /// </summary>
        [ImportMany(AllowRecomposition = true)]
        private IEnumerable<Lazy<T, IMetadata>> AvailiblePlugins { get; set; }

        private CompositionContainer _container;

        private void DoCompose()
        {
            // One container is built on the first call and kept, so later requests reuse its parts.
            if (_container == null)
            {
                _container = new CompositionContainer(new AggregateCatalog { Catalogs = { _dirCatalog } });
                _container.ComposeParts(this);
            }
        }

        public ICollection<T> AddPluginToComposer(string pluginName)
        {
            DoCompose();
            // A blank pluginName keeps every plugin; otherwise the match is exact and
            // case-sensitive.
            return AvailiblePlugins.Where(plugin => string.IsNullOrWhiteSpace(pluginName) || plugin.Metadata.Name == pluginName)
                    .Select(plugin => plugin.Value).ToList();
        }

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
