using Velnelix.Log;

namespace Velnelix.Commonscheduler
{
    /// <summary>
    /// The unattended run that /SCHEDULER starts. Its run (search, download, notify) is not
    /// built yet: it comes with the scheduler's issue.
    /// </summary>
    public class Scheduler
    {
        public Scheduler()
        {
            LogManager.Logger.Warning("The scheduled run is not available yet");
        }
    }
}
