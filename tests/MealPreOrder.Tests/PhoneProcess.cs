/*
 * Runs the app as a separate dotnet process with its own data folder and locale, writes commands
 * to its standard input and reads its output back as screens. Output and error lines from the
 * process's event threads go into one queue, and each read takes lines up to the end marker, so
 * each call returns one whole screen. The constructor waits for the first screen; after that, each
 * Do call sends one command and returns its reply.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace MealPreOrder.Tests
{
    /// <summary>
    /// The device stand-in, run as a user runs it: its own process with its own data folder, typed
    /// commands on standard input, the screen read from standard output.
    /// </summary>
    public sealed class PhoneProcess : IDisposable
    {
        private readonly Process _process;
        /// <summary>
        /// Both output handlers add to this queue and ReadScreen takes from it; taking blocks, so a
        /// read waits until lines arrive.
        /// </summary>
        private readonly BlockingCollection<string> _lines = new BlockingCollection<string>();

        public PhoneProcess(string dataFolder, string language = null)
        {
            DataFolder = dataFolder;
            // Going five levels up from the test output folder reaches the repository root, and
            // the folder above the output folder names the build configuration, so the device
            // build of the same configuration is used.
            string device = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "MealPreOrder.Device", "bin",
                                         new DirectoryInfo(AppContext.BaseDirectory).Parent.Name, "net10.0", "MealPreOrder.Device.dll");
            var start = new ProcessStartInfo("dotnet", $"\"{Path.GetFullPath(device)}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            // The app keeps its data in this folder, so restarting it on the same folder keeps
            // what it saved.
            start.Environment["MEALPREORDER_DEVICE_DATA"] = dataFolder;
            if (language != null)
                start.Environment["LC_ALL"] = language;
            _process = Process.Start(start);
            _process.OutputDataReceived += (s, e) => { if (e.Data != null) _lines.Add(e.Data); };
            // Error output is added to the screen, so the text of a crash appears in the screen or
            // in the timeout message.
            _process.ErrorDataReceived += (s, e) => { if (e.Data != null) _lines.Add(e.Data); };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            // Blocks until the app prints its first screen.
            Screen = ReadScreen();
        }

        public string DataFolder { get; }

        /// <summary>The last screen printed, with whatever was printed since the command before it.</summary>
        public string Screen { get; private set; }

        public string Do(string command)
        {
            _process.StandardInput.WriteLine(command);
            // The flush makes sure the command reaches the process before the read starts waiting.
            _process.StandardInput.Flush();
            return Screen = ReadScreen();
        }

        private string ReadScreen()
        {
            var screen = new StringBuilder();
            var limit = Stopwatch.StartNew();
            while (true)
            {
                // The 90 seconds cover the whole screen rather than each line, so each wait gets
                // only the time left of them.
                if (!_lines.TryTake(out string line, TimeSpan.FromSeconds(90) - limit.Elapsed))
                    throw new TimeoutException("The device printed no screen:" + Environment.NewLine + screen);
                screen.AppendLine(line);
                // The marker line is kept as the last line of the screen.
                if (line == "=== end ===")
                    return screen.ToString();
            }
        }

        public void Dispose()
        {
            // Sends quit and closes the input, then kills the process and its children if it has
            // not exited after five seconds. An InvalidOperationException from these steps, such
            // as for a process object that was already disposed, is ignored, so the final Dispose
            // still runs.
            try
            {
                if (!_process.HasExited)
                {
                    _process.StandardInput.WriteLine("quit");
                    _process.StandardInput.Close();
                    if (!_process.WaitForExit(5000))
                        _process.Kill(true);
                }
            }
            catch (InvalidOperationException)
            {
            }
            _process.Dispose();
        }
    }
}
