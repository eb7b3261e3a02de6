/*
 * Demonstrates loading IGreeter plugins, such as the two exported here with their Name metadata,
 * from the application's base directory. Main first prints the greeting of every plugin that
 * PluginLoader returns. It then prints the greetings of those that PluginComposer returns for the
 * name given as the first argument.
 */
using System;
using System.ComponentModel.Composition;
using log4net.Config;
using PluginManager;

namespace Example
{
    public interface IGreeter
    {
        string Greet();
    }

    [Export(typeof(IGreeter))]
    [ExportMetadata("Name", "Hello")]
    public class HelloGreeter : IGreeter
    {
        public string Greet() => "Hello, world";
    }

    [Export(typeof(IGreeter))]
    [ExportMetadata("Name", "Bye")]
    public class ByeGreeter : IGreeter
    {
        public string Greet() => "Goodbye, world";
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            // Attaches log4net's basic console output to the repository of the PluginLoader
            // assembly, so that library's log messages appear among the greetings.
            BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(PluginLoader).Assembly));
            var dir = AppContext.BaseDirectory;

            Console.WriteLine("All plugins:");
            foreach (var plugin in new PluginLoader().LoadAllOfType<IGreeter>(dir))
                Console.WriteLine(plugin.Greet());

            // With no arguments the name is null, and it is passed on unchanged.
            var name = args.Length > 0 ? args[0] : null;
            Console.WriteLine($"Plugins named '{name}':");
            foreach (var plugin in new PluginComposer<IGreeter>(dir).AddPluginToComposer(name))
                Console.WriteLine(plugin.Greet());
        }
    }
}
