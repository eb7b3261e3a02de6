/*
 * Tests plugin discovery against two IGreeter exports declared in this test assembly, each tagged
 * with a Name metadata value. Each test copies the assembly into a fresh temporary folder and
 * loads plugins from it. It then compares a sorted, comma-joined list of their greetings, so the
 * order of discovery does not matter. One test also captures log4net events in memory to count how
 * often the loader logs its folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using log4net;
using log4net.Appender;
using log4net.Config;
using Xunit;

namespace PluginManager.Tests
{
    public interface IGreeter
    {
        string Greet();
    }

    [Export(typeof(IGreeter))]
    [ExportMetadata("Name", "Hello")]
    public class HelloGreeter : IGreeter
    {
        public string Greet() => "Hello";
    }

    [Export(typeof(IGreeter))]
    [ExportMetadata("Name", "Bye")]
    public class ByeGreeter : IGreeter
    {
        public string Greet() => "Bye";
    }

    public class PluginTests
    {
        // The test output folder holds test-platform DLLs that MEF cannot load, so the plugins
        // are read from a folder that holds this assembly alone.
        private static string NewPluginFolder()
        {
            // A new GUID-named folder on each call keeps tests from sharing or picking up each
            // other's plugin files.
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var assembly = typeof(PluginTests).Assembly.Location;
            File.Copy(assembly, Path.Combine(dir, Path.GetFileName(assembly)));
            return dir;
        }

        /// <summary>
        /// Sorting before joining fixes the order: Hello and Bye give "Bye,Hello", and no plugins
        /// give an empty string.
        /// </summary>
        private static string Greetings(IEnumerable<IGreeter> plugins) =>
            string.Join(",", plugins.Select(plugin => plugin.Greet()).OrderBy(text => text));

        [Fact]
        public void LoaderReturnsEveryPluginOfType()
        {
            Assert.Equal("Bye,Hello", Greetings(new PluginLoader().LoadAllOfType<IGreeter>(NewPluginFolder())));
        }

        [Fact]
        public void LoaderMakesOneComposerPerFolderAndType()
        {
            var appender = new MemoryAppender();
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(PluginLoader).Assembly), appender);
            var dir = NewPluginFolder();
            var loader = new PluginLoader();

            var first = loader.LoadAllOfType<IGreeter>(dir);
            var second = loader.LoadAllOfType<IGreeter>(dir);

            // Two loads of the same folder and type are expected to log the directory message
            // exactly once.
            Assert.Single(appender.GetEvents(), e => e.RenderedMessage == $"Plugin(s) directory: {dir}");
            // The composer reuses its one container, so a repeated load creates no new parts.
            Assert.Equal(first, second);
        }

        /// <summary>
        /// The cases expect case-sensitive matching, so "hello" finds nothing, while a single space
        /// returns both plugins.
        /// </summary>
        [Theory]
        [InlineData("Hello", "Hello")]
        [InlineData("hello", "")]
        [InlineData("Nope", "")]
        [InlineData(" ", "Bye,Hello")]
        public void ComposerFiltersByExactName(string name, string expected)
        {
            Assert.Equal(expected, Greetings(new PluginComposer<IGreeter>(NewPluginFolder()).AddPluginToComposer(name)));
        }
    }
}
