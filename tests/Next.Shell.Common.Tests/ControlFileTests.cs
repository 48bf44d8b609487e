/*
 * Covers reading control files, in which a bracketed command line is followed by its bracketed
 * attribute lines, and the watcher that picks such a file up once it is written. The watcher
 * raises a confirmation event first and hands the file on only after a handler confirms it.
 * Afterwards the file is gone from its folder, and one file sits in a Zvp01 subfolder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TM.NutShell.Common.ControlFile;
using Xunit;

namespace Next.Shell.Common.Tests
{
    [Collection(EnvCollection.Name)]
    public class ControlFileTests
    {
        [Fact]
        public void ControlFileReadsCommandsAndAttributes()
        {
            var file = Path.Combine(TestEnv.NewDir(), "Controlfile.cf");
            // Written in code page 1252 with an umlaut, with text before any command, an empty
            // line and a value padded with spaces.
            File.WriteAllLines(file, new[] { "no command", "[KUNDE]", "[KDNR]4711", "[KDName]Müller, Hans", "", "[ARTIKEL]", "[GENARTNR]82", "[ARTIKELNR] 0 986 479 " }, Encoding.GetEncoding(1252));

            // Lines before the first command are skipped, empty lines are ignored, and values are
            // trimmed ("0 986 479").
            var commands = new ControlFile(file, isKdNameSwitched: true, isDeleteNameCommaEnabled: true).GetControlFileCommands().ToList();

            Assert.Equal(new[] { "[KUNDE]", "[ARTIKEL]" }, commands.Select(command => command.Key));
            // With both flags on, a "Last, First" name is turned into "First Last" and loses its
            // comma.
            Assert.Equal(new[] { "[KDNR]=4711", "[KDName]=Hans Müller" }, commands[0].Attributes.Select(a => a.Key + "=" + a.Value));
            Assert.Equal(new[] { "[GENARTNR]=82", "[ARTIKELNR]=0 986 479" }, commands[1].Attributes.Select(a => a.Key + "=" + a.Value));
            // With the default flags the name stays as written, comma included.
            Assert.Equal("Müller, Hans", new ControlFile(file).GetControlFileCommands().First().Attributes[1].Value);
        }

        [Fact]
        public void WatcherAsksAndHandsOnTheWrittenFile()
        {
            var folder = TestEnv.NewDir();
            var file = Path.Combine(folder, "Controlfile.cf");
            // Turns the event into a task the test can wait on; TrySetResult ignores any second
            // event.
            var changed = new TaskCompletionSource<ControlFile>();
            string asked = null;
            using (var watcher = new ControlFileWatcher(file, false, false))
            {
                watcher.ControlFileConfirmation += (sender, e) =>
                {
                    asked = e.FilePath;
                    e.IsConfirmed = true;
                };
                watcher.ControlFileChanged += (sender, e) => changed.TrySetResult(e);

                // Written beside it and moved in, so the watcher never sees half a file.
                File.WriteAllText(file + ".tmp", "[KUNDE]\r\n[KDNR]4711\r\n");
                File.Move(file + ".tmp", file);

                // The event comes some time after the move, so the test waits up to ten seconds
                // for it.
                Assert.True(changed.Task.Wait(TimeSpan.FromSeconds(10)));
            }

            Assert.Equal(file, asked);
            Assert.Equal("4711", changed.Task.Result.GetControlFileCommands().Single().Attributes.Single().Value);
            // The handled file no longer exists at its path, and exactly one file sits in Zvp01.
            Assert.False(File.Exists(file));
            Assert.Single(Directory.GetFiles(Path.Combine(folder, "Zvp01")));
        }
    }
}
