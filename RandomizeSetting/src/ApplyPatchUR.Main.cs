/*
 * Entry point that sets a random day and hour, writes them to the registry and a .reg file, and
 * then flushes the log.
 */
using System;
using Microsoft.Win32;


namespace RandomizeSetting
{
    public partial class ApplyPatchUR
    {
        [STAThread]
        public static void Main(String[] args) 
        {
            ApplyPatchUR rand = new ApplyPatchUR();
            rand.SetVelnelixScheduler();
            rand.SetScheduler();
            rand.UpdateDefaultReg();
            rand.CleanUp();
        }

        private void CleanUp()
        {
            if (sw != null)
            {
                // Without this flush, log lines still in the buffer are lost.
                sw.Flush();
                sw.Close();
            }
        }
    }
}
