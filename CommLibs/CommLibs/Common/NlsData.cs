using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CommLibs.Common
{
    /// <summary>
    /// The localized strings: Nls/&lt;language code&gt;.txt beside this library, for the code that
    /// GetIniKeyString gives, else Nls/STRINGS.txt. Each line is "IDS_KEY=text".
    /// </summary>
    public class NlsData
    {
        private readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public NlsData()
        {
            string folder = Path.Combine(Path.GetDirectoryName(typeof(NlsData).Assembly.Location), "Nls");
            StringBuilder langCode = new StringBuilder(1024);
            string file = Path.Combine(folder, "STRINGS.txt");
            if (DllInvoke.GetIniKeyString(langCode) && File.Exists(Path.Combine(folder, langCode + ".txt")))
                file = Path.Combine(folder, langCode + ".txt");
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                int i = line.IndexOf('=');
                if (i > 0)
                    strings[line.Substring(0, i)] = line.Substring(i + 1);
            }
        }

        /// <summary>The text of a string ID; an unknown ID gives the ID itself.</summary>
        public string this[string id]
        {
            get
            {
                string text;
                return strings.TryGetValue(id, out text) ? text : id;
            }
        }
    }
}
