using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using AdbControl;

namespace a
{
    /// <summary>
    /// Parsers of what the device's shell prints.
    /// </summary>
    public static class af
    {
        /// <summary>
        /// One line of "ls -la": mode, links, owner, group, size, date, time, then the name, which
        /// may hold spaces. Lines of another shape (the total, device nodes, errors) do not match.
        /// </summary>
        private static readonly Regex ListingLine = new Regex(@"^(\S)\S*\s+\d+\s+\S+\s+\S+\s+(\d+)\s+(\d{4}-\d{2}-\d{2} \d{2}:\d{2})\s(.+)$");

        /// <summary>
        /// The MemTotal line of /proc/meminfo.
        /// </summary>
        public static Match hz(string text)
        {
            return Regex.Match(text, @"MemTotal:.*");
        }

        /// <summary>
        /// An entry of the folder parentPath, or null when the line is not an entry.
        /// </summary>
        public static FileEntry hz(string parentPath, string line)
        {
            var match = ListingLine.Match(line);
            if (!match.Success)
                return null;
            var entry = new FileEntry
            {
                ParentPath = parentPath,
                Filename = match.Groups[4].Value,
                SizeInKb = long.Parse(match.Groups[2].Value) / 1024,
                LastModifiedTime = DateTime.ParseExact(match.Groups[3].Value, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture)
            };
            if (entry.Filename == "." || entry.Filename == "..")
                entry.Type = RunStyle.Directory;
            else if (match.Groups[1].Value == "-")
                entry.Type = RunStyle.File;
            else if (match.Groups[1].Value == "d")
                entry.Type = RunStyle.Dir;
            return entry;
        }

        /// <summary>
        /// The whitespace-separated fields of a line.
        /// </summary>
        public static List<string> ia(string line)
        {
            return line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).ToList();
        }
    }
}
