/*
 * Carries one process's usage row: its process, package and app names, a CPU time percentage and a
 * resident-memory figure. All of these are plain get/set properties with no validation or
 * notification.
 */
using System.Windows.Ink;

namespace AdbControl
{
    public class ProcessUsage
    {
        private string processName = string.Empty;

        private string packageName = string.Empty;

        private string appName = string.Empty;

        /// <summary>
        /// A double with no clamping, so values outside 0 to 100 are stored as given. It defaults
        /// to 0.
        /// </summary>
        private double cpuTimePercentage;

        /// <summary>
        /// Kept as text rather than a number, so any unit or formatting stays as the caller
        /// supplied it. It defaults to empty.
        /// </summary>
        private string memoryRss = string.Empty;

        public string ProcessName
        {
            get
            {
                return processName;
            }
            set
            {
                processName = value;
            }
        }

        public string PackageName
        {
            get
            {
                return packageName;
            }
            set
            {
                packageName = value;
            }
        }

        public string AppName
        {
            get
            {
                return appName;
            }
            set
            {
                appName = value;
            }
        }

        public double CpuTimePercentage
        {
            get
            {
                return cpuTimePercentage;
            }
            set
            {
                cpuTimePercentage = value;
            }
        }

        public string MemoryRss
        {
            get
            {
                return memoryRss;
            }
            set
            {
                memoryRss = value;
            }
        }
    }
}
