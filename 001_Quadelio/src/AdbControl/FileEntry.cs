/*
 * Plain data holder for one entry under a parent path. It stores the entry's name, a RunStyle
 * kind, a last-modified time and a size, each exposed through a get/set property that does no
 * checks and sends no change notification.
 */
using System;
using System.Windows.Ink;

namespace AdbControl
{
    public class FileEntry
    {
        private string parentPath = string.Empty;

        private string filename = string.Empty;

        /// <summary>
        /// New entries start as RunStyle.文件 until Type is set.
        /// </summary>
        private RunStyle type = RunStyle.文件;

        private DateTime lastModifiedTime;

        /// <summary>
        /// Stored as a long exactly as given. The setter does no unit conversion or range check, so
        /// a negative value is kept.
        /// </summary>
        private long sizeInKb;

        public string ParentPath
        {
            get
            {
                return parentPath;
            }
            set
            {
                parentPath = value;
            }
        }

        public string Filename
        {
            get
            {
                return filename;
            }
            set
            {
                filename = value;
            }
        }

        public RunStyle Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public DateTime LastModifiedTime
        {
            get
            {
                return lastModifiedTime;
            }
            set
            {
                lastModifiedTime = value;
            }
        }

        public long SizeInKb
        {
            get
            {
                return sizeInKb;
            }
            set
            {
                sizeInKb = value;
            }
        }
    }
}
