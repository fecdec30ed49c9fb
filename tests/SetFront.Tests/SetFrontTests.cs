using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace UpdateRetriever.Tests
{
    public class SetFrontTests
    {
        [Fact]
        public void MainReturnsOnceAnInstallerProcessRuns()
        {
            // A harmless program under the installer's process name.
            string installer = Path.Combine(TestInstallation.NewFolder("setfront"), "msiexec");
            File.Copy("/bin/sleep", installer);
            Process msiexec = Process.Start(new ProcessStartInfo(installer, "60") { UseShellExecute = false });
            try
            {
                Exception error = null;
                Thread main = new Thread(() =>
                {
                    try
                    {
                        TestInstallation.RunMain("SetFront", "SetFront.SetFront");
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                });
                // A SetFront that never finds the process must fail the test, not hang the run.
                main.IsBackground = true;
                main.Start();
                Assert.True(main.Join(TimeSpan.FromSeconds(10)), "SetFront still waits for the msiexec process");
                Assert.Null(error);
            }
            finally
            {
                msiexec.Kill();
            }
        }
    }
}
