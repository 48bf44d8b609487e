/*
 * Writes and reads the shell's control-file and order paths in the registry and builds REG ADD
 * commands for them. This happens once through RegistryController on a test key under
 * HKEY_CURRENT_USER, and once through NextShellRegistryHandler under HKEY_LOCAL_MACHINE, which
 * needs rights to write there. Paths under AppData are stored with %APPDATA% in place of that
 * folder and come back expanded on read. Each test deletes its keys in finally, so a failing
 * assertion still removes them.
 */
using System;
using System.IO;
using System.Text;
using Next.Shell.Common.Registry;
using TM.NutShell.Common.Extensions;
using TM.NutShell.Common.HelperTypes;
using TM.NutShell.Common.Logging;
using Xunit;

namespace Next.Shell.Common.Tests
{
    [Collection(EnvCollection.Name)]
    public class RegistryTests
    {
        [Fact]
        public void RegistryControllerWritesReadsAndBuildsTheCommand()
        {
            var control = Path.Combine(TestEnv.AppData, "Control");
            var order = Path.Combine(TestEnv.AppData, "Order");
            using (var root = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("NextShellCommonTests"))
            {
                try
                {
                    IRegistryController controller = new RegistryController(root, "Sys", new ShellLogger("Tests", null, false));
                    controller.CreateEntry(RegistryController.ControlKey, control);
                    controller.CreateEntry(RegistryController.OrderKey, order);
                    // This second write to OrderKey, with a path outside AppData, must not replace
                    // the first: reading back below still gives order.
                    controller.CreateEntry(RegistryController.OrderKey, "/not/in/appdata");

                    Assert.True(Directory.Exists(control));
                    // The stored value has %APPDATA% in place of the test AppData folder; GetEntry
                    // expands it again.
                    Assert.Equal(control.Replace(TestEnv.AppData, "%APPDATA%"), root.Read<string>(controller.GetUsedPath(), "Control"));
                    Assert.Equal(control, controller.GetEntry(RegistryController.ControlKey));
                    Assert.Equal(order, controller.GetEntry(RegistryController.OrderKey));
                    // When both paths equal the stored ones there is nothing to write, so the
                    // command is empty.
                    Assert.Equal(string.Empty, controller.GetCommand(control, order));

                    var x86 = root.Name + '\\' + Path.Combine(@"SOFTWARE\MILATIA GmbH", "CatClient", "Sys");
                    var x64 = root.Name + '\\' + Path.Combine(@"SOFTWARE\WOW6432Node\MILATIA GmbH", "CatClient", "Sys");
                    // Only the changed order path appears: one cmd /c line writes Order to both
                    // the plain key and the WOW6432Node key, joined by &.
                    Assert.Equal($"/c REG ADD \"{x86}\" /f /v Order /t REG_SZ /d \"D:\\Orders\" & REG ADD \"{x64}\" /f /v Order /t REG_SZ /d \"D:\\Orders\"",
                        controller.GetCommand(control, @"D:\Orders"));
                    // A path that contains a double quote is refused with ArgumentException, since
                    // it would break the quoted /d argument.
                    Assert.Throws<ArgumentException>(() => controller.GetCommand(control, "D:\\\"Orders"));
                }
                finally
                {
                    // With false, DeleteSubKeyTree doesn't throw if the key is already gone.
                    Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree("NextShellCommonTests", false);
                }
            }
        }

        [Fact]
        public void NextShellRegistryHandlerWritesReadsAndBuildsTheCommand()
        {
            var key = Path.Combine(@"SOFTWARE\MILATIA GmbH\CatClient", "NextShellCommonTests");
            var wow = Path.Combine(@"SOFTWARE\WOW6432Node\MILATIA GmbH\CatClient", "NextShellCommonTests");
            var control = Path.Combine(TestEnv.AppData, "HandlerControl");
            var order = Path.Combine(TestEnv.AppData, "HandlerOrder");
            var handler = NextShellRegistryHandler.Factory.Get();
            try
            {
                Assert.True(handler.CreateControlFilePath(control));
                Assert.True(handler.CreateOrderPath(order));

                // As with the controller, the stored value has %APPDATA% in place of the folder,
                // and reading it back expands it.
                Assert.Equal(control.Replace(TestEnv.AppData, "%APPDATA%"), Microsoft.Win32.Registry.LocalMachine.Read<string>(key, "Control"));
                Assert.Equal(control, handler.ReadControlFilePath());
                Assert.Equal(order, handler.ReadOrderPath());
                Assert.Equal(order, handler.OrderPath);
                // The test key has no WVC client entry, so this read throws instead of returning
                // null.
                Assert.Throws<RegistryKeyNotFoundException>(() => handler.GetWVCClientPath());

                var builder = new StringBuilder();
                // Each setter appends two REG ADD commands, each ending in " & "; the trailing
                // backslash of C:\Ctrl\ is doubled before the closing quote so that \" isn't read
                // as an escaped quote.
                handler.SetControlfileArgument(builder, @"C:\Ctrl\");
                handler.SetOrderPathArgument(builder, @"C:\Orders");
                Assert.Equal($"/c REG ADD \"HKEY_LOCAL_MACHINE\\{key}\" /f /v Control /t REG_SZ /d \"C:\\Ctrl\\\\\" & "
                    + $"REG ADD \"HKEY_LOCAL_MACHINE\\{wow}\" /f /v Control /t REG_SZ /d \"C:\\Ctrl\\\\\" & "
                    + $"REG ADD \"HKEY_LOCAL_MACHINE\\{key}\" /f /v Order /t REG_SZ /d \"C:\\Orders\" & "
                    + $"REG ADD \"HKEY_LOCAL_MACHINE\\{wow}\" /f /v Order /t REG_SZ /d \"C:\\Orders\" & ", builder.ToString());
                // Only the command text doubles the backslash; ControlFilePath keeps the path
                // exactly as given.
                Assert.Equal(@"C:\Ctrl\", handler.ControlFilePath);
            }
            finally
            {
                // Both the plain key and its WOW6432Node twin are removed, because the handler
                // writes to both.
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(key, false);
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(wow, false);
            }
        }
    }
}
