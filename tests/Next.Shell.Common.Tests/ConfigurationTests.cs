/*
 * Reads the shell's INI configuration, both directly and through the configuration factory, and
 * parses its command line. The INI files come from the test output folder and the test
 * environment. The EnvCollection attribute keeps xUnit from running these tests in parallel with
 * the other classes that change that same environment.
 */
using System;
using System.IO;
using Next.Shell.Common.CommandLine;
using Next.Shell.Common.Configuration;
using TM.NutShell.Common.Configuration;
using Xunit;

namespace Next.Shell.Common.Tests
{
    [Collection(EnvCollection.Name)]
    public class ConfigurationTests
    {
        [Fact]
        public void NextShellConfigurationReadsTheSections()
        {
            INextShellConfiguration config = new NextShellConfiguration(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration", "Next.ini"));

            // The file provides a customer number but no trader id, and its Urls section keeps
            // file order, Live then Live2.
            Assert.True(config.HasCustomerNumber);
            Assert.False(config.HasTraderId);
            Assert.False(config.IsRedesign);
            // Through this interface CatalogId is text; through the factory below it is the number
            // 42.
            Assert.Equal(new[] { "app-1", "42", "updater-1", "auth-1" }, new[] { config.ApplicationId, config.CatalogId, config.UpdaterId, config.AuthId });
            Assert.Equal(new[] { "Live", "Live2" }, config.Urls.Keys);
            Assert.Equal("http://localhost/live2", config.Urls["Live2"]);
            Assert.Equal("Dms A", Assert.Single(config.DmsSystems).Value);
            // A missing file throws in the constructor itself, not on a later read.
            Assert.Throws<FileNotFoundException>(() => new NextShellConfiguration(Path.Combine(TestEnv.AppData, "missing.ini")));
        }

        [Fact]
        public void FactoryReadsTheConfiguredFile()
        {
            var client = NextShellConfig.Factory.Create(isServer: false);
            var server = NextShellConfig.Factory.Create(isServer: true);

            Assert.Equal(42, server.CatalogId);
            Assert.Equal("auth-1", server.AuthId);
            Assert.Equal("NextShellCommonTests", server.SystemName);
            Assert.Equal("Next Shell Tests", server.SystemDisplayName);
            Assert.False(server.IsRedesign);
            Assert.Equal("project-1", server.NextShellProjectId);
            Assert.Equal("updater-1", server.UpdaterId);
            Assert.Equal(new[] { "Live", "Live2" }, server.Urls.Keys);
            // The client configuration has an extra Dev URL that the server one lacks.
            Assert.Equal(new[] { "Live", "Live2", "Dev" }, client.Urls.Keys);
            // With useCached the factory gives back the same server instance it just built rather
            // than reading the file again.
            Assert.Same(server, NextShellConfig.Factory.Create(useCached: true));
        }

        [Fact]
        public void CommandLineParserSetsTheSwitches()
        {
            // Switches match without regard to case and after trimming ("/SYS "), /ts2 is a
            // different switch from /ts, and an unknown switch is dropped.
            var parser = new NextShellCommandLineParser(new[] { @"C:\NutShell\NutShell.exe", "/SYS ", "/ts2", "/noupdate", "/unknown", "--remote-debugging-port=9222" });
            var arguments = parser.Parse();

            Assert.Equal(@"C:\NutShell\NutShell.exe", arguments.ExecutableFullName);
            Assert.True(arguments.IsSystemsEnabled);
            Assert.False(arguments.IsTerminalEnabled);
            Assert.True(arguments.IsTerminalEnabled2);
            Assert.True(arguments.IsNoUpdateEnabled);
            Assert.True(parser.ContainsRemoteDebugArgs);
            // The rebuilt command line holds only the known switches, in lower case, without the
            // remote-debugging argument.
            Assert.Equal("/sys /ts2 /noupdate", parser.GetShellCommandLine());

            // The first argument is the program itself, never a switch.
            var plain = new NextShellCommandLineParser(new[] { "/ts" });
            Assert.False(plain.Parse().IsTerminalEnabled);
            // Without that argument ContainsRemoteDebugArgs stays false.
            Assert.False(plain.ContainsRemoteDebugArgs);
        }
    }
}
