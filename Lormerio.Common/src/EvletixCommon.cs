using System;
using System.Reflection;
using System.Resources;

namespace Lormerio.Common
{
    /// <summary>
    /// This class contains common Lormerio classes that are not specific to any one Lormerio product.
    /// </summary>
    public sealed class EvletixCommon
    {
        /// <summary>
        /// Get version string for this library.
        /// </summary>
        /// <returns>The version string.</returns>
        public static string GetVersion()
        {
            System.Version ver = Assembly.GetExecutingAssembly().GetName().Version;

            return GetVersion(ver);
        }

        /// <summary>
        /// Get version string for the specified version number.
        /// </summary>
        /// <param name="ver">The version number.</param>
        /// <returns>The version string.</returns>
        public static string GetVersion(System.Version ver)
        {
            string equipStr, equipStr1;
            char[] trim0 = { '0' };
            string statusStr=null;
            string buildStr=null;
            string revStr=null;

            // The revision number carries a status digit followed by an equipment number, e.g.
            // revision 2005 gives status "T" and equipment "5".
            equipStr = ver.Revision.ToString();
            equipStr1 = "";

            statusStr = "";
            buildStr  = ver.Minor.ToString();
            revStr    = "0";

            // The minor number packs build and revision, the last two digits being the revision,
            // e.g. minor 1203 gives build "12" and revision "3".
            if (buildStr.Length > 2)
            {
                revStr = buildStr.Substring(buildStr.Length - 2, 2);
                revStr = revStr.TrimStart(trim0);
                // A "00" suffix trims to empty, so it is restored to "0".
                if (revStr == "") revStr = "0";
                buildStr = buildStr.Substring(0, buildStr.Length - 2);
            }
            else
            {
                // A minor number of one or two digits is all revision, with build "0".
                revStr = buildStr;
                buildStr = "0";
            }

            if (equipStr.Length > 0)
            {
                // Any leading digit other than 1 to 4 yields no status letter, but the remaining
                // digits are still appended.
                if (equipStr[0] == '1') statusStr = "D";
                else if (equipStr[0] == '2') statusStr = "T";
                else if (equipStr[0] == '3') statusStr = "B";
                else if (equipStr[0] == '4') statusStr = "RC";
            }

            if (equipStr.Length > 1)
            {
                equipStr1 = equipStr.Substring(1);
                equipStr1 = equipStr1.TrimStart(trim0);
            }
            return ver.Major.ToString() + "." + buildStr + "." + revStr + "." + ver.Build.ToString() + statusStr + equipStr1;
        }

        /// <summary>
        /// Format the specified string. This function searches the string for spaces and replaces the space with a comma and
        /// then adds a line break every 11 items.
        /// </summary>
        /// <param name="str">The string to format.</param>
        /// <returns>The formatted string.</returns>
        public static string FormatStr(string str)
        {
            string outStr = "";

            try
            {
                char[] splitter = new char[] { ' ' };
                // Leading and trailing spaces are trimmed so they do not produce empty items, but
                // repeated inner spaces still do.
                str = str.Trim(splitter);
                string[] macList = str.Split(splitter);

                for (int i = 0; i < macList.Length; i++)
                {
                    // A line break goes before every 11th item, i.e. at indexes 10, 21, 32, so the
                    // first line holds ten items and later lines eleven.
                    if (i % 11 == 10)
                    {
                        outStr += "\n";
                    }

                    outStr += macList[i];


                    if (i < macList.Length - 1)
                    {
                        outStr += ", ";
                    }
                }
            }
            catch
            {
                // On failure, such as a null input, the input is returned unchanged.
                outStr = str;
            }
            return outStr;
        }
    };
}
