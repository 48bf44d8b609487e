using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Next.Shell.WebClient.Exceptions;
using Next.Shell.WebClient.Types;
using Xunit;

namespace Next.Shell.WebClient.Tests
{
    public class ShellConfigTests
    {
        [Fact]
        public async Task CatalogueList_ComesFromTheServerWithTheConfigFiles()
        {
            using (var env = new TestEnv())
            using (var controller = new ShellConfigController(env.Host, "data/TM.Next.Authority/api/shell/login/v1/"))
            {
                var all = controller.GetConfigs().ToArray();
                Assert.Equal(new[] { TestEnv.RedesignId, TestEnv.NextId }, all.Select(info => info.Id));
                Assert.True(all[0].IsUniversal);
                Assert.Equal(File.ReadAllBytes(Path.Combine(env.Root, "data", "catalog", "next.ini")), all[1].Config);

                // Ids the server does not know are dropped when at least one id is known.
                var next = Assert.Single(await controller.GetConfigsAsync(new[] { TestEnv.NextId, Guid.NewGuid() }));
                Assert.Equal("Next", next.CatalogName);
                // The local path is built from the ApplicationData folder, the wholesaler name and
                // the catalogue name.
                Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MILATIA Gmbh", "Next Shell", "Logs",
                    "Configuration", "Wholesaler - Next", "Next.ini"), next.GetLocalConfigFile());

                var unknown = new[] { Guid.NewGuid() };
                var asyncError = await Assert.ThrowsAsync<CatalogInfoNotFoundException>(() => controller.GetConfigsAsync(unknown));
                // The exception keeps the very array that was passed in.
                Assert.Same(unknown, asyncError.Ids);
                // Each method names itself in its error.
                Assert.Equal("Function: GetConfigs", Assert.Throws<CatalogInfoNotFoundException>(() => controller.GetConfigs(unknown)).Message);
            }
        }
    }
}
