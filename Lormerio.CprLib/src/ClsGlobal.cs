/*
 * Keeps named event filters in a per-user registry key (Software\…\CPR\Filters), shows error
 * dialogs, and formats port network status for display. DeleteFilter and SaveFilter change the
 * registry and then call SetFiltersAndFlags. When g_logging is on, SetFiltersAndFlags reads every
 * filter through GetFilters, keeps the active ones in GetActiveFilters, ORs them together in
 * MergeFilterData and hands the result to the shared g_cprIf wrapper. Registry and dialog failures
 * are caught and reported through ShowError, so callers see a null or false result instead of an
 * exception.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Lormerio.CprLib
{
	/// <summary>
	/// Only static members are used from it; all state lives in the static fields below and is
	/// shared process-wide.
	/// </summary>
	public sealed class ClsGlobal
	{
		public static bool g_debugging = false;
		/// <summary>
		/// Gates SetFiltersAndFlags: while false, filter changes are stored in the registry but
		/// nothing is sent to g_cprIf.
		/// </summary>
		public static bool g_logging = false;
		private static bool m_expanded;

		/// <summary>
		/// Must be assigned before SetFiltersAndFlags runs with g_logging true, because it is
		/// dereferenced there without a null check.
		/// </summary>
		public static CprIfWrapper g_cprIf;


        /// <summary>
        /// Returns true only when at least one filter is active; with logging off it sends nothing
        /// and returns false.
        /// </summary>
        public static bool SetFiltersAndFlags()
        {
            bool isFilterSet = false;

            if (g_logging)
            {
                CprFilter[] cfa = GetActiveFilters();
                if (cfa != null)
                    isFilterSet = true;

                // Sent even when no filter is active: cfa is then null, MergeFilterData returns
                // all-zero data and any earlier driver filtering is cleared.
                g_cprIf._SetFilterData(MergeFilterData(cfa));
            }
            return isFilterSet;
        }


        /// <summary>
        /// Combines filters by bitwise OR, so a bit set in any active filter is set in the result.
        /// For example, CprEventFlags of 0x4 and 0x8 merge to 0xC. A null array yields all-zero
        /// data, and each filter's CprComPorts must have at least eight entries.
        /// </summary>
        public static CprFilterData MergeFilterData(CprFilter[] cfa)
        {
            CprFilterData cprData;

            cprData = new CprFilterData();
            // Fixed at eight words so the copy loops below can index 0..7 without checking
            // lengths.
            cprData.CprComPorts = new uint[8];

            cprData.CprEventLogFilter = 0;
            cprData.CprELIoctlFilter = 0;
            cprData.CprEventFlags = 0;
            cprData.CprTraceFlags = 0;
            for (int i = 0; i < 8; i++)
            {
                cprData.CprComPorts[i] = 0;
            }

            if (cfa != null)
            {
                foreach (CprFilter cf in cfa)
                {
                    // OR only adds bits, so no active filter can switch off a bit that another one
                    // enables.
                    cprData.CprEventLogFilter |= cf.Data.CprEventLogFilter;
                    cprData.CprELIoctlFilter |= cf.Data.CprELIoctlFilter;
                    cprData.CprEventFlags |= cf.Data.CprEventFlags;
                    cprData.CprTraceFlags |= cf.Data.CprTraceFlags;
                    for (int i = 0; i < 8; i++)
                    {
                        cprData.CprComPorts[i] |= cf.Data.CprComPorts[i];
                    }
                }
            }
            return cprData;
        }


        #region "Error"

        /// <summary>
        /// Exceptions raised while building or showing the dialog are swallowed, so reporting an
        /// error never throws back into the caller's catch block.
        /// </summary>
        public static void ShowError(string title, string message, string details)
        {
            try
            {
                using (FormError fe = new FormError(title, message, details))
                    fe.ShowDialog();
            }
            catch
            {
            }
        }

        public static void ShowError(string title, System.Exception ex)
        {
            try
            {
                string details = "";
                // Puts the inner exception's text ahead of the full ToString of the outer one, so
                // the underlying cause shows first in the details.
                if (ex.InnerException != null)
                    details = " InnerExeption[ " + ex.InnerException.ToString() + " ]\n";

                details += ex.ToString();

                using (FormError fe = new FormError(title, ex.Message, details))
                    fe.ShowDialog();
            }
            catch
            {
            }
        }

        public static void ShowError(Exception ex)
        {
            try
            {
                string details = "";
                if (ex.InnerException != null)
                    details = " InnerExeption[ " + ex.InnerException.ToString() + " ]\n";

                details += ex.ToString();

                // Same as the two-argument overload but with the fixed title "ERROR". The filter
                // and registry methods here use this overload.
                using (FormError fe = new FormError("ERROR", ex.Message, details))
                    fe.ShowDialog();
            }
            catch
            {
            }
        }
        #endregion
    

        #region "Filter"
        /// <summary>
        /// Deletes a filter by name from the registry
        /// </summary>
        /// <param name="filterName">Name of the filter</param>
        public static void DeleteFilter(string filterName)
        {
            Microsoft.Win32.RegistryKey swKey = null;
            Microsoft.Win32.RegistryKey cprKey = null;	// CurrentUser subkey
            try
            {
                // try and open the key if we have one, create it if we don't
                swKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Lormerio");
                if (swKey!= null)
                {
                    cprKey = swKey.CreateSubKey("CPR");
                    if (cprKey != null)
                    {
                        using(Microsoft.Win32.RegistryKey filtersKey = cprKey.CreateSubKey("Filters"))
                        {
                            if (filtersKey != null)
                            {
                                // DeleteValue without a second argument throws ArgumentException
                                // when no value has this name; the catch then shows an error
                                // dialog.
                                filtersKey.DeleteValue(filterName);
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                ClsGlobal.ShowError(ex);
            }
            finally
            {
                // The outer keys are closed here, while filtersKey is disposed by its using block;
                // both closes are null-guarded because an early CreateSubKey may have thrown.
                if (swKey != null)
                {
                    swKey.Close();
                }
                if (cprKey != null)
                {
                    cprKey.Close();
                }
            }

            // Runs whether or not the deletion succeeded, so the driver's filter data always
            // reflects whatever the registry now holds.
            ClsGlobal.SetFiltersAndFlags();
        }
        /// <summary>
        /// Gets all available filters from the registry as as CprFilter[]
        /// </summary>
        /// <returns>array of CprFilter or null</returns>
        public static CprFilter[] GetFilters()
        {
            CprFilter[] filters = null;
            Microsoft.Win32.RegistryKey sKey = null;
            Microsoft.Win32.RegistryKey cprKey = null;	// CurrentUser subkey
            int i = 0;

            try
            {
                // try and open the key if we have one, create it if we don't
                sKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Lormerio");
                if (sKey != null)
                {
                    cprKey = sKey.CreateSubKey("CPR");
                    if (cprKey != null)
                    {
                        using (Microsoft.Win32.RegistryKey filtersKey = cprKey.CreateSubKey("Filters"))
                        {
                            if (filtersKey != null)
                            {
                                // Sized from ValueCount before the names are read, one slot per
                                // registry value.
                                filters = new CprFilter[filtersKey.ValueCount];

                                foreach (string s in filtersKey.GetValueNames())
                                {
                                    CprFilter cf = new CprFilter();
                                    cf.Name = s;
                                    // A value of a non-binary registry type makes this cast throw,
                                    // which ends the loop and leaves the remaining slots null.
                                    cf.Binary = (byte[])filtersKey.GetValue(s);
                                    filters[i++] = cf;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ClsGlobal.ShowError(e);
            }
            finally
            {
                if (sKey != null)
                {
                    sKey.Close();
                }
                if (cprKey != null)
                {
                    cprKey.Close();
                }
            }
            // Null only when the failure happened before the array was allocated; an existing key
            // with no values gives a zero-length array.
            return filters;
        }

        /// <summary>
        /// Get all the active filters from the filters available in the registry
        /// </summary>
        /// <returns>array of active CprFilters</returns>
        public static CprFilter[] GetActiveFilters()
        {
            // GetFilters returns null when the registry read fails, and leaves empty slots after
            // a value it could not read; both count as no active filter.
            CprFilter[] all = ClsGlobal.GetFilters();
            CprFilter[] active = null;
            if (all == null)
                return null;

            // Two passes: the first counts matches and the second copies them, so the result has
            // exactly the active entries. For example, [A(active), null, B(inactive), C(active)]
            // gives [A, C].
            int count = 0;
            for (int i = 0; i < all.Length; i++)
            {
                if (all[i] != null && all[i].Active)
                {
                    count++;
                }
            }
            // When no filter is active the result stays null rather than an empty array;
            // SetFiltersAndFlags treats null as "no filter set".
            if (count != 0)
            {
                active = new CprFilter[count];
                count = 0;
                for (int i = 0; i < all.Length; i++)
                {
                    if (all[i] != null && all[i].Active)
                    {
                        active[count++] = all[i];
                    }
                }
            }
            return active;
        }

        /// <summary>
        /// Save a CprFilter in the registry
        /// </summary>
        /// <param name="cprFilter">CprFilter to save</param>
        /// <returns>true if saved, false if not</returns>
        public static bool SaveFilter(CprFilter cprFilter)
        {
            bool isSaved = false;

            Microsoft.Win32.RegistryKey swKey = null;
            Microsoft.Win32.RegistryKey cprKey = null;	// CurrentUser subkey
            try
            {
                // try and open the key if we have one, create it if we don't
                swKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Lormerio");
                if (swKey != null)
                {
                    cprKey = swKey.CreateSubKey("CPR");
                    if (cprKey != null)
                    {
                        using (Microsoft.Win32.RegistryKey filtersKey = cprKey.CreateSubKey("Filters"))
                        {
                            if (filtersKey != null)
                            {
                                // The filter name is the value name and its Binary bytes are the
                                // data; SetValue overwrites an existing value of that name, so
                                // saving also updates a filter.
                                isSaved = SaveFilterInRegistry(filtersKey, cprFilter.Name, cprFilter.Binary);
                            }
                            else
                            {
                                isSaved = false;
                            }
                        }
                    }
                    else
                    {
                        isSaved = false;
                    }
                }
                else
                {
                    isSaved = false;
                }
            }
            catch (Exception e)
            {
                ClsGlobal.ShowError(e);
                isSaved = false;
            }
            finally
            {
                if (swKey != null)
                {
                    swKey.Close();
                }
                if (cprKey != null)
                {
                    cprKey.Close();
                }
            }

            // Runs even after a failed save, pushing the current registry state to the driver.
            ClsGlobal.SetFiltersAndFlags();

            return isSaved;
        }

        /// <summary>
        /// This method saves the filter to the registry
        /// </summary>
        /// <returns>true if saved, false if not</returns>
        public static bool SaveFilterInRegistry(Microsoft.Win32.RegistryKey diKey, string prop, object value)
        {
            // Starts as true and becomes false only when SetValue throws, after the error has been
            // shown.
            bool isSaved = true;
            try
            {
                diKey.SetValue(prop, value);
            }
            catch (Exception e)
            {
                ClsGlobal.ShowError(e);
                isSaved = false;
            }
            return isSaved;
        }

        #endregion

        #region "NetworkStatus"
        /// <summary>
        /// Updates the network status column with formated data for the comPort passed in
        /// </summary>
        public static void UpdateNetworkStatusColumn(ComPort comPort, TreeListViewItem tlvi)
        {
            // Column index 4 holds the network status, so the item needs at least five subitems or
            // the indexer throws.
            tlvi.SubItems[4].Text = FormatNetworkStatusString(comPort);
        }

        /// <summary>
        /// Return a string by parsing comPort.NetworkStatus
        /// </summary>
        public static string FormatNetworkStatusString(ComPort comPort)
        {
            string text = "";

            // Each branch starts with the port's own status string; Disconnected adds nothing, and
            // Listening adds only the local TCP port.
            if ((ushort)comPort.NetworkStatus == (ushort)CprNetworkStatusEnum.Disconnected)
            {
                text = comPort.NetworkStatusString;
            }
            else if (comPort.NetworkStatus == CprNetworkStatusEnum.Listening)
            {
                text = String.Format(
                    "{0} on TCP Port {1}",
                    comPort.NetworkStatusString,
                    comPort.PortStatus.Port.ToString());
            }
            else if (comPort.NetworkStatus == CprNetworkStatusEnum.Verifying)
            {
                text = String.Format(
                    "{0} {1}:{2} is a valid device",
                    comPort.NetworkStatusString,
                    comPort.PortStatus.Address,
                    comPort.PortStatus.Port.ToString());
            }
            else if (comPort.NetworkStatus == CprNetworkStatusEnum.Negotiating)
            {
                text = String.Format(
                    "{0} RFC2217 with {1}:{2}",
                    comPort.NetworkStatusString,
                    comPort.PortStatus.Address,
                    comPort.PortStatus.Port.ToString());
            }
            else if (comPort.NetworkStatus == CprNetworkStatusEnum.Error)
            {
                text = String.Format(
                    "{0} with {1}:{2}",
                    comPort.NetworkStatusString,
                    comPort.PortStatus.Address,
                    comPort.PortStatus.Port.ToString());
            }
            else
            {
                text = String.Format(
                    "{0} to {1}:{2}",
                    comPort.NetworkStatusString,
                    comPort.PortStatus.Address,
                    comPort.PortStatus.Port.ToString());
            }
            return text;
        }
        #endregion

        //returns window title for the Manager
        public static string GetManagerTitle()
        {
            return "Lormerio CPR Manager";
        }
        //returns window title for the Monitor
        public static string GetMonitorTitle()
        {
            return "Lormerio CPR Monitor";
        }

        /// <summary>
        /// Plain process-wide flag backed by m_expanded; setting it has no other effect here.
        /// </summary>
        public static bool Expanded
        {
            get
            {
                return m_expanded;
            }
            set
            {
                m_expanded = value;
            }
        }

        /// <summary>
        /// Launch correct help file for the running process
        /// </summary>
        /// <param name="helpTopic">The optional help topic string</param>
        public static void DisplayHelp(string helpTopic)
        {
            // ApplicationBase ends with a separator, so the help file is expected in the
            // application's own directory.
            string fileName = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "CPR_Help.chm";

            try
            {
                // Opens the file with its associated viewer; any failure, such as a missing file,
                // is shown with the full path rather than thrown.
                System.Diagnostics.Process.Start(fileName);
            }
            catch (Exception ex)
            {
                string message = String.Format("Help file '{0}' not found", fileName);
                ClsGlobal.ShowError(message, ex);
            }
        }
	}
}
