using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace VALSALOR.Tools
{
    public sealed class JF_ToolsString
    {
        /// <summary>
        /// Replaces each %NAME% with the value of that environment variable, the name matched
        /// without regard to case, e.g. "%Userprofile%\a.xml". Unknown names stay as they are.
        /// </summary>
        public static string StringEnvironValuesGet(string String_p)
        {
            IDictionary Environ = Environment.GetEnvironmentVariables();
            return Regex.Replace(String_p, "%([^%]+)%", Match_p =>
            {
                foreach (DictionaryEntry Entry in Environ)
                {
                    if (string.Equals((string)Entry.Key, Match_p.Groups[1].Value, StringComparison.OrdinalIgnoreCase))
                        return (string)Entry.Value;
                }
                return Match_p.Value;
            });
        }
    }
}
