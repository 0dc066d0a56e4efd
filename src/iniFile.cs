using System;
using System.IO;

namespace Mydb
{
    /// <summary>
    /// Reads [section] and key=value lines of an ini file, in managed code.
    /// </summary>
    public class iniFile
    {
        private string path;

        public iniFile(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// The value of key in section, or "" when the file, the section or the key is absent.
        /// Section and key names are compared without regard to case.
        /// </summary>
        public string GetValue(string section, string key)
        {
            if (!File.Exists(path))
                return "";
            string current = "";
            foreach (string text in File.ReadAllLines(path))
            {
                string line = text.Trim();
                int eq = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                    current = line.Substring(1, line.Length - 2).Trim();
                else if (eq > 0 && string.Equals(current, section, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return line.Substring(eq + 1).Trim();
            }
            return "";
        }
    }
}
