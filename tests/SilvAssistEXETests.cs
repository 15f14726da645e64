using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests {

    public class SilvAssistEXETests {

        public static readonly string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));

        static Process Start(string file, string arguments) {
            return Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false });
        }

        [Fact]
        public void ExitsWhenArcMapEnds() {
            string program = Path.Combine(root, "001_SilvAssistEXE/bin/Debug/net10.0/SilvAssistEXE.dll");
            Process alone = Start("dotnet", program);
            Assert.True(alone.WaitForExit(10000));
            Assert.Equal(0, alone.ExitCode);

            Process arcMap = Start(Path.Combine(root, "stubs/ArcMap"), "4");
            Process waiting = Start("dotnet", program);
            Assert.False(waiting.WaitForExit(2000));
            Assert.True(arcMap.WaitForExit(10000));
            Assert.True(waiting.WaitForExit(10000));
            Assert.Equal(0, waiting.ExitCode);
        }
    }
}
