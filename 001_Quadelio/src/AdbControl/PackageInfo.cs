/*
 * Holds one package's name, icon path and display name as plain get/set properties that neither
 * validate nor notify.
 */
using System.Windows.Ink;

namespace AdbControl
{
    public class PackageInfo
    {
        /// <summary>
        /// The three strings start empty rather than null, but the setters accept null, so that
        /// default holds only until a caller assigns one.
        /// </summary>
        private string packageName = string.Empty;

        private string iconPath = string.Empty;

        private string appName = string.Empty;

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

        public string IconPath
        {
            get
            {
                return iconPath;
            }
            set
            {
                iconPath = value;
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
    }
}
