// Stand-in for dalveLix.CommonLibs' IniHelper, an outside library that is not in this repository:
// reads "key=value" lines under "[section]" headers of an INI file.
using System;
using System.IO;

namespace dalveLix.CommonLibs
{
    public class IniHelper
    {
        private readonly string path;

        public IniHelper(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// The value of key in section, trimmed; an empty string when either is not in the file.
        /// Section and key names match case-insensitively, as in Windows INI files.
        /// </summary>
        public string Read(string section, string key)
        {
            string current = null;
            foreach (string rawLine in File.ReadAllLines(path))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                int equals = line.IndexOf('=');
                if (equals > 0 && string.Equals(current, section, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(line.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return line.Substring(equals + 1).Trim();
            }
            return string.Empty;
        }
    }
}
