using System;
using System.Resources;

namespace Lormerio.Common
{
    /// <summary>
    /// Resource string class for accessing localized strings.
    /// </summary>
    public class EvletixResource
    {
        private static ResourceManager m_resourceManager;
        private static System.Globalization.CultureInfo m_cultureInfo;

        /// <summary>
        /// Get and set the resource culture information.
        /// </summary>
        public static System.Globalization.CultureInfo Culture
        {
            get { return m_cultureInfo; }
            set { m_cultureInfo = value; }
        }

        /// <summary>
        /// Get and set the resource manager.
        /// </summary>
        public static ResourceManager ResourceManager
        {
            get { return m_resourceManager; }
            set { m_resourceManager = value; }
        }

        /// <summary>
        /// Get the formatted string.
        /// </summary>
        /// <param name="preStr">The string to pre-pend to the key.</param>
        /// <param name="keyStr">The key string.</param>
        /// <returns>A formatted string.</returns>
        public static string GetString(string preStr, string keyStr)
        {
            string rawStr;
            string outStr;

            try
            {
                if (preStr == null)
                {
                    // A null prefix looks up the bare key; otherwise the key is "prefix.key". Both
                    // are looked up in Culture, or in the thread's UI culture when it is null.
                    rawStr = m_resourceManager.GetString(keyStr, m_cultureInfo);
                }
                else
                {
                    rawStr = m_resourceManager.GetString(preStr + '.' + keyStr, m_cultureInfo);
                }


                int index = 0;
                // Resource text holds a literal backslash followed by n, which is turned into a
                // real line break here.
                int nextIndex = rawStr.IndexOf("\\n", index);

                if (nextIndex == -1)
                {
                    outStr = rawStr;
                }
                else
                {
                    outStr = "";

                    while (nextIndex != -1)
                    {
                        outStr = outStr + rawStr.Substring(index, nextIndex - index) + '\n';
                        // Skip both characters of the two-character escape sequence.
                        index = nextIndex + 2;
                        nextIndex = rawStr.IndexOf("\\n", index);
                    }

                    outStr += rawStr.Substring(index);
                }
            }
            catch
            {
                // If the manager is unset or the lookup yields null, the key itself is shown
                // instead.
                outStr = keyStr;
            }

            // Trimming also removes line breaks at either end of the result.
            return outStr.Trim();
        }
    }
}
