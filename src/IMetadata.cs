/*
 * Metadata view each imported plugin exposes; its Name lets composers filter plugins.
 */
namespace PluginManager
{
    public interface IMetadata
    {
        string Name { get; }
    }
}
