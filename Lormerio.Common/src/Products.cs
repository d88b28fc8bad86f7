/*
 * Loads, edits and saves a catalogue of firmware types, kept as an XML file with one Global
 * Parameters group and one configdevice element per type ID. Each constructor caches the catalogue
 * path. ProductsInit then resolves the file through GetPibFile and parses it with ParseXmlStream
 * into a FirmwareTypeList plus the file-wide values on PibInfo. It falls back to embedded defaults
 * when that yields no types and can append the fixed list from AddGordian. Lookups by ID answer
 * product name, operating system or a FirmwareType from that list. SaveFirmwareTypeList writes the
 * same layout back, moves the previous file to a numbered backup from GetNextAvailableExtension
 * and raises a static change event, while helpers install a template catalogue guided by registry
 * stamps and convert images to and from line-wrapped Base64 text.
 */
namespace Lormerio.Common
{
	#region using directives
	using System;
	using System.IO;
	using System.Xml;
    using System.Windows.Forms;
    using System.Drawing;
    using System.ComponentModel;
    using System.Reflection;
    using Microsoft.Win32;
	#endregion

	/// <summary>
	/// Class containing methods for handling products
	/// </summary>
	public class Products
	{
		#region Members
		/// <summary>
		/// The list every ID lookup searches. ProductsInit replaces it with a new instance on each
		/// run, and the FirmwareTypes setter can swap it; AddGordian and UseDefaults add to
		/// whichever instance is current.
		/// </summary>
		private FirmwareTypeList m_firmwareTypes;
		/// <summary>
		/// Holds the file-wide settings and the catalogue path. ParseXmlStream writes into this
		/// instance during a load, GetPibFile stores the resolved path on it, and UseDefaults swaps
		/// in a fresh instance.
		/// </summary>
		private PibInfo m_pibInfo;
        private LtxApplication m_app;
        /// <summary>
        /// Sentinel returned by GetValue and GetImage when the reader is not on the requested item
        /// or the item has no text; parsing code compares every result against it rather than
        /// against null.
        /// </summary>
        private static string m_notFound = "__NOT_FOUND__";
        /// <summary>
        /// Prefix of backup suffixes; GetNextAvailableExtension appends one digit from 0 to 9, so a
        /// saved "x.pibx" keeps earlier versions as "x.pibx.bu0" up to "x.pibx.bu9".
        /// </summary>
        private static string m_ext = ".bu";
        /// <summary>
        /// Full path of the catalogue last resolved by GetPibFile; null when that call found
        /// nothing.
        /// </summary>
        private string m_pibxPath = "";
        private string m_pibxFile = "";
        /// <summary>
        /// Directory that PibDirectory returns; the constructors taking a directory and every
        /// GetPibFile call leave it ending in a backslash, so CopyPibx can join it to m_pibxFile by
        /// plain concatenation.
        /// </summary>
        private string m_pibxDir = "";
		#endregion
	
        #region Events
        /// <summary>
        /// Raised by SaveFirmwareTypeList only after the new file has been written, passing the
        /// saved list and PibInfo. Being static, one subscription receives saves made through any
        /// Products instance.
        /// </summary>
        public static event FirmwareTypeListChange firmwareTypeListChange;
        #endregion
		#region Constructor
        /// <summary>
        /// No path is supplied, so GetPibFile relies on PibInfo's own PibPath or on searching
        /// PibDirectory, which is still the empty string here; embedded defaults and the AddGordian
        /// entries are both enabled.
        /// </summary>
        public Products(LtxApplication app)
        {
            m_app = app;
            m_pibInfo = new PibInfo(app);
            ProductsInit(app, GetPibFile(), true, true);
        }

        /// <summary>
        /// As the parameterless form, but the caller decides whether the AddGordian entries are
        /// appended; the defaults fallback stays enabled.
        /// </summary>
        public Products(LtxApplication app, bool addGordian)
        {
            m_app = app;
            m_pibInfo = new PibInfo(app);
            ProductsInit(app, GetPibFile(), addGordian, true);
        }
		/// <summary>
		/// As the parameterless form, with both the AddGordian step and the fallback to embedded
		/// defaults chosen by the caller.
		/// </summary>
		public Products(LtxApplication app, bool addGordian, bool useDefaults)
        {
            m_app = app;
            m_pibInfo = new PibInfo(app);
            ProductsInit(app, GetPibFile(), addGordian, useDefaults);
        }

        /// <summary>
        /// pibxDir must be non-empty: its last character is read before anything else, so an empty
        /// string throws, and null throws too.
        /// </summary>
        public Products(LtxApplication app,
            string pibxDir, string pibxFile)
        {
            m_app = app;
            // A missing trailing backslash is added so plain concatenation gives a path, e.g.
            // "Data" and "x.pibx" become "Data\x.pibx".
            if (pibxDir[pibxDir.Length-1] != '\\')
            {
                pibxDir += '\\';
            }
            m_pibxFile = pibxFile;
            m_pibxDir = pibxDir;
            m_pibInfo = new PibInfo(app);
            // Setting PibPath before ProductsInit makes GetPibFile take its explicit-path branch,
            // so this constructor never searches the folder or opens the file dialog.
            m_pibInfo.PibPath = pibxDir + pibxFile;
            ProductsInit(app, GetPibFile(), true, true);
        }

        /// <summary>
        /// Same as the three-argument directory form, with the AddGordian step chosen by the
        /// caller.
        /// </summary>
        public Products(LtxApplication app,
            string pibxDir, string pibxFile, bool addGordian)
        {
            m_app = app;
            if (pibxDir[pibxDir.Length - 1] != '\\')
            {
                pibxDir += '\\';
            }
            m_pibxFile = pibxFile;
            m_pibxDir = pibxDir;
            m_pibInfo = new PibInfo(app);
            m_pibInfo.PibPath = pibxDir + pibxFile;
            ProductsInit(app, GetPibFile(), addGordian, true);
        }
        /// <summary>
        /// Same as the three-argument directory form, with both the AddGordian step and the
        /// defaults fallback chosen by the caller.
        /// </summary>
        public Products(LtxApplication app,
            string pibxDir, string pibxFile, bool addGordian, bool useDefaults)
        {
            m_app = app;
            if (pibxDir[pibxDir.Length - 1] != '\\')
            {
                pibxDir += '\\';
            }
            m_pibxFile = pibxFile;
            m_pibxDir = pibxDir;
            m_pibInfo = new PibInfo(app);
            m_pibInfo.PibPath = pibxDir + pibxFile;
            ProductsInit(app, GetPibFile(), addGordian, useDefaults);
        }

        /// <summary>
        /// Backslash-terminated once a directory constructor or GetPibFile has run; GetPibFile
        /// searches it for catalogue files and CopyPibx creates it and copies into it.
        /// </summary>
        public string PibDirectory
        {
            get { return m_pibxDir; }
        }

		/// <summary>
		/// Initializes new instance of Products class with default values
		/// </summary>
        public void ProductsInit(LtxApplication app, string pibxPath, 
            bool addGordian, bool useDefaults)
		{		
            
            // Order matters: parse first, then defaults only if the parse produced nothing, then
            // AddGordian, so the AddGordian entries end up after whatever the file or the defaults
            // supplied. This flag turns true only when the file exists, parsing does not throw and
            // at least one type was read.
            bool haveParsedPibx = false;

			// Starts from an empty list so later steps never see null; when ReadFirmwareTypeList
			// throws, the assignment below never completes and this empty list is what UseDefaults
			// and AddGordian fill.
			m_firmwareTypes = new FirmwareTypeList();

            // File.Exists returns false for null, which GetPibFile returns when no file was found
            // or the dialog was cancelled, so that case goes straight to the defaults.
            if (File.Exists(pibxPath))
			{
				try
				{
                    // Reset and filled by the parser with the space-separated IDs it skipped as
                    // duplicates.
                    string duplicateList = "";
                    m_firmwareTypes = Products.ReadFirmwareTypeList
							(pibxPath, m_pibInfo, ref duplicateList);
					// A file that has Global Parameters but no configdevice counts as not parsed,
					// so defaults are still added; with useDefaults set, the values it put on
					// m_pibInfo are left behind when UseDefaults replaces that object.
					if (m_firmwareTypes.Count > 0)
					{
                        haveParsedPibx = true;
					}
				}
				catch (Exception ex)
				{
					// The error is reported and loading carries on rather than propagating the
					// exception to the caller.
					MessageBox.Show(string.Format
						("An error occurred while parsing {0}:\n\n{1}\n\nUsing default values for this session.\n"
                        , pibxPath
						, ex.Message));
                    haveParsedPibx = false;
				}
			}

            // If not, use the defaults that were compiled
			// in the application
            if (useDefaults && !haveParsedPibx)
            {
                // Only reached with useDefaults set and no usable file; with useDefaults false a
                // failed load leaves the list empty apart from any AddGordian entries.
                UseDefaults(app);
            }
    
            // add Gordian lines
			if (addGordian)
            {
                // Runs whether or not the file parsed, and without checking for IDs the file or
                // the defaults already define.
                AddGordian();
            }
		}


        /// <summary>
        /// Works out the catalogue file and caches its path, directory and file name on this
        /// object. An explicit PibInfo.PibPath takes precedence. Otherwise PibDirectory is searched
        /// for *.pibx files. One file is used directly. With several, the one whose name is neither
        /// LORMERIO.PIBX nor GENERIC.PIBX is used when it is the only such file, and otherwise the
        /// user chooses in a dialog. The result is null when nothing is found or the dialog is
        /// cancelled.
        /// </summary>
        public string GetPibFile()
        {
            string retFileName = null;

            // An explicit path wins and is not checked for existence here; a missing file is
            // handled later by ProductsInit's File.Exists test.
            if (m_pibInfo.PibPath != null && m_pibInfo.PibPath.Length > 0)
            {
                retFileName = m_pibInfo.PibPath;
            }
            else
            {
                // The DirectoryInfo constructor rejects an empty path, so this search needs
                // PibDirectory to be set; the constructors that take no directory rely on PibInfo
                // already carrying a PibPath.
                DirectoryInfo dirInfo = new DirectoryInfo(PibDirectory);
                FileInfo[] pibItems = dirInfo.GetFiles("*.pibx");
                // Zero matching files leaves retFileName null, skipping both the branded choice
                // and the dialog.
                if (pibItems.Length == 1)
                {
                    retFileName = pibItems[0].FullName;
                }
                else if (pibItems.Length > 1)
                {
                    // see if there is a branded PIB
                    string branded = "";
                    // Counts files whose upper-cased names differ from the two fixed ones, and
                    // branded keeps the last such file. Example: GENERIC.PIBX plus Custom.pibx
                    // give a count of 1 and select Custom.pibx; two custom files, or only the two
                    // fixed files, give 2 or 0 and fall through to the dialog.
                    int brandCount = 0;
                    for (int i = 0; i < pibItems.Length; i++)
                    {
                        // not lormerio or generic
                        if((pibItems[i].Name.ToUpper() != "LORMERIO.PIBX")
                            && pibItems[i].Name.ToUpper() != "GENERIC.PIBX")
                        {
                            branded = pibItems[i].FullName;
                            brandCount++;
                        }
                    }
                    if(brandCount == 1)
                    {
                        retFileName = branded;
                    }
                    else
                    {
                        // let user pick
                        OpenFileDialog ofd = new OpenFileDialog();
                        // The dialog opens in the process's current directory rather than in
                        // PibDirectory, and a cancel leaves the result null.
                        ofd.AddExtension = true;
                        ofd.DefaultExt = "pibx";
                        ofd.Filter = "PIB XML Files (*.pibx)|*.pibx|All Files (*.*)|*.*";
                        ofd.Title = EvletixResource.GetString("Title", "OpenPibFile");
                        ofd.InitialDirectory = Environment.CurrentDirectory;
                        DialogResult result = ofd.ShowDialog();
                        if (result == DialogResult.OK)
                        {
                            retFileName = ofd.FileName;
                        }
                    }
                }

                // Storing the path on PibInfo makes any later call take the explicit branch, so
                // the search and the dialog happen at most once per PibInfo.
                if (retFileName != null)
                {
                    m_pibInfo.PibPath = retFileName;
                }
            }

            // Runs for both branches. With a null result Path.GetDirectoryName returns null, so
            // the directory becomes a lone backslash and the file name null.
            m_pibxPath = retFileName;
            this.m_pibxDir = Path.GetDirectoryName(retFileName) + "\\";
            this.m_pibxFile = Path.GetFileName(retFileName);

            return retFileName;
        }

        // returns true if it copied (because it didn't exist before or is
        // newer than the existing file
        public bool CopyPibx(string keyPath)
        {
            // Set only after a File.Copy in one of the two branches below finishes, so the return
            // value reports that a copy was made.
            bool copy = false;
            string copyTo = "";
            // The template is taken from the process's current directory, not from PibDirectory or
            // the application base.
            string copyFrom = Environment.CurrentDirectory + "\\PibxTemplate.DoNotEdit";

            try
            {
                // CreateDirectory does nothing when the folder exists. If it throws, copyTo stays
                // empty, File.Exists reports false for it, and the later File.Copy to an empty
                // path throws into the outer catch, which shows the error.
                Directory.CreateDirectory(PibDirectory);
                copyTo = PibDirectory + m_pibxFile;
            }
            catch
            {
            }

            try
            {
                // A user file that is already there is replaced only through the install stamp
                // check below; without a machine stamp it is kept.
                bool doCopy = !File.Exists(copyTo);
                // Registry errors, for example from missing rights, are swallowed by the matching
                // catch below, leaving doCopy as computed above, so a missing target is still
                // created.
                try
                {
                    // get install date, time from registry
                    //  to see if we're installing the same PIB
                    RegistryKey softwareUserSubKey = null;
                    // this may throw an exception if the user does not
                    // have sufficient priviledges

                    softwareUserSubKey = Registry.CurrentUser.CreateSubKey(keyPath);

                    if (softwareUserSubKey != null)
                    {
                        using (RegistryKey userPibxSubKey = softwareUserSubKey.CreateSubKey("PIBX"))
                        {
                            if (userPibxSubKey != null)
                            {
                                try
                                {
                                    String lanInstallDate;
                                    String lanInstallTime;

                                    // try to read the lormerio copies
                                    RegistryKey lmSubKey = null;
                                    // The machine key is opened read-only; its PIBX subkey holds
                                    // the stamp of the currently installed template. A missing key
                                    // or subkey skips all stamp checks.
                                    lmSubKey = Registry.LocalMachine.OpenSubKey(keyPath);

                                    if (lmSubKey != null)
                                    {
                                        using (RegistryKey lanPibxSubKey = lmSubKey.OpenSubKey("PIBX"))
                                        {
                                            if (lanPibxSubKey != null)
                                            {
                                                try
                                                {
                                                    // Missing values come back as null, so when neither
                                                    // side has a stamp the two compare equal and an
                                                    // existing user copy is kept.
                                                    lanInstallDate = (string)lanPibxSubKey.GetValue("InstallDate");
                                                    lanInstallTime = (string)lanPibxSubKey.GetValue("InstallTime");
                                                    if (File.Exists(copyTo))
                                                    {
                                                        string userInstallDate =
                                                            (string)userPibxSubKey.GetValue("InstallDate");
                                                        string userInstallTime =
                                                            (string)userPibxSubKey.GetValue("InstallTime");
                                                        // Matching stamps mean the user copy already came
                                                        // from this install, so it is kept even if its
                                                        // content differs from the template.
                                                        if (userInstallDate == lanInstallDate &&
                                                            userInstallTime == lanInstallTime)
                                                        {
                                                            // we're updating the same one, don't copy
                                                            doCopy = false;
                                                        }
                                                        else // see if we should copy based on date
                                                        {
                                                            // Stamps differ, meaning a different install: the
                                                            // template replaces the user file only when its Last
                                                            // Modified is strictly later.
                                                            if (OkToCopy(copyFrom, copyTo))
                                                            {
                                                                try
                                                                {
                                                                    // File.Copy without the overwrite flag throws on an
                                                                    // existing target, so the old file is removed first;
                                                                    // a failed delete surfaces as that throw instead.
                                                                    File.Delete(copyTo);
                                                                }
                                                                catch
                                                                {
                                                                }
                                                                File.Copy(copyFrom, copyTo);
                                                                copy = true;
                                                                // All three timestamps are set to the moment of
                                                                // copying, so the copy does not carry the template's
                                                                // own times.
                                                                DateTime dt = DateTime.Now;
                                                                File.SetCreationTime(copyTo, dt);
                                                                File.SetLastAccessTime(copyTo, dt);
                                                                File.SetLastWriteTime(copyTo, dt);
                                                                // The user stamp is updated only after the copy
                                                                // succeeded, so a failure leaves the stamps
                                                                // different and the check is repeated on the next
                                                                // call.
                                                                userPibxSubKey.SetValue("InstallDate", lanInstallDate);
                                                                userPibxSubKey.SetValue("InstallTime", lanInstallTime);
                                                                doCopy = false;
                                                            }
                                                            else
                                                            {
                                                                // The user file is at least as new as the template
                                                                // and is kept; the stamps are not updated, so this
                                                                // date comparison runs again on every call until
                                                                // they match.
                                                                doCopy = false;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // With no target file the stamps are recorded now
                                                        // and doCopy keeps its true value, so the block
                                                        // after the registry code performs the copy. A null
                                                        // stamp makes SetValue throw, which the surrounding
                                                        // catch absorbs without affecting doCopy.
                                                        userPibxSubKey.SetValue("InstallDate", lanInstallDate);
                                                        userPibxSubKey.SetValue("InstallTime", lanInstallTime);
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                        // The machine key is closed here; the user key is closed
                                        // further down and both PIBX subkeys by their using
                                        // blocks.
                                        lmSubKey.Close();
                                    }

                                }
                                catch
                                {
                                }
                            }
                        }
                        softwareUserSubKey.Close();
                    }
                }
                catch
                {
                }

                // wasn't a Lormerio PIB, but did get tons of exception when remote desktoping
                if (doCopy)
                {
                    // doCopy can only still be true when the target was missing at the first
                    // check, so this delete normally finds nothing; its failures are ignored and
                    // the copy below reports any real problem.
                    try
                    {
                        File.Delete(copyTo);
                    }
                    catch
                    {
                    }

                    // Same template path as copyFrom.
                    string pibxFileName = Environment.CurrentDirectory + "\\PibxTemplate.DoNotEdit";
                    File.Copy(pibxFileName, copyTo);
                    copy = true;
                    DateTime dt = DateTime.Now;
                    File.SetCreationTime(copyTo, dt);
                    File.SetLastAccessTime(copyTo, dt);
                    File.SetLastWriteTime(copyTo, dt);
                }
           }
            catch (Exception ex)
            {
                // Any error in the copy path is shown with its full text and not rethrown; copy
                // keeps the value it had when the error occurred.
                MessageBox.Show("CopyPibx: " + ex.ToString());
            }

            // True only after a File.Copy call returned without throwing.
            return copy;
        }

        /// <summary>
        /// Returns true only when both files carry a Last Modified item in their Global Parameters
        /// group and the candidate's value is strictly later. Any failure to open, read or parse
        /// either file ends in the catch at the bottom and returns false.
        /// </summary>
        private bool OkToCopy(string candidateFile, string existingFile)
        {
            bool doCopy = false;
            FileStream existingStream = null;
            try
            {
                // The existing file is opened first; if that fails the candidate is never opened.
                existingStream = new FileStream(existingFile,
                    FileMode.Open, FileAccess.Read);
                FileStream candidateStream = new FileStream(candidateFile,
                     FileMode.Open, FileAccess.Read);

                string can = "";        // candidate
                string ex = "";         // existing
                XmlTextReader xmlTextReader = null;
                string result;

                try
                {
                    xmlTextReader = new XmlTextReader(candidateStream);
                    // With no resolver, nothing outside the file is fetched while reading.
                    xmlTextReader.XmlResolver = null;
                    while (xmlTextReader.Read())
                    {
                        // The outer loop looks for the opening Global Parameters group; the inner
                        // loop then reads items until the next node named configgroup, which is
                        // the group's closing tag when it holds only items.
                        if (xmlTextReader.Name == "configgroup" &&
                            xmlTextReader.NodeType == XmlNodeType.Element &&
                            xmlTextReader.GetAttribute("name") == "Global Parameters")
                        {
                            while (xmlTextReader.Read())
                            {
                                // break out if end of configgroup
                                if (xmlTextReader.Name == "configgroup")
                                {
                                    break;
                                }

                                if (xmlTextReader.Name == "configitem" &&
                                    xmlTextReader.NodeType == XmlNodeType.Element)
                                {
                                    try
                                    {
                                        // get last modified
                                        result = GetValue(xmlTextReader, "Last Modified");
                                        // The first Last Modified ends the inner loop, and the
                                        // length check below then ends the outer one, so the rest
                                        // of the file is not read.
                                        if (result != NotFound)
                                        {
                                            can = result;
                                            break;
                                        }
                                    }
                                    catch { }
                                }
                            }
                            if (can.Length > 0)
                            {
                                break;
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Rethrown to the method's outer catch, which turns it into a false result;
                    // the finally still closes this reader first.
                    throw exc;
                }
                finally
                {
                    if (xmlTextReader != null)
                    {
                        xmlTextReader.Close();
                    }
                }

                try
                {
                    // Second pass, identical to the first, over the existing file.
                    xmlTextReader = new XmlTextReader(existingStream);
                    xmlTextReader.XmlResolver = null;
                    while (xmlTextReader.Read())
                    {
                        if (xmlTextReader.Name == "configgroup" &&
                            xmlTextReader.NodeType == XmlNodeType.Element &&
                            xmlTextReader.GetAttribute("name") == "Global Parameters")
                        {
                            while (xmlTextReader.Read())
                            {
                                // break out if end of configgroup
                                if (xmlTextReader.Name == "configgroup")
                                {
                                    break;
                                }

                                if (xmlTextReader.Name == "configitem" &&
                                    xmlTextReader.NodeType == XmlNodeType.Element)
                                {
                                    try
                                    {
                                        // get last modified
                                        result = Products.GetValue(xmlTextReader, "Last Modified");
                                        if (result != Products.NotFound)
                                        {
                                            ex = result;
                                            break;
                                        }
                                    }
                                    catch { }
                                }
                            }
                            if (ex.Length > 0)
                            {
                                break;
                            }
                        }
                    }
                }
                catch (Exception exx)
                {
                    throw exx;
                }
                finally
                {
                    if (xmlTextReader != null)
                    {
                        xmlTextReader.Close();
                    }
                }

                // Both values are needed; if either file lacks Last Modified the answer stays
                // false.
                if (can.Length > 0 && ex.Length > 0)
                {
                    // Both strings go through DateTimeConverter; text it cannot parse throws into
                    // the outer catch and gives false. Equal values give CompareTo 0 and also
                    // false.
                    DateTimeConverter conv = new DateTimeConverter();
                    DateTime dtCan = (DateTime)conv.ConvertFromString(can);
                    DateTime dtEx = (DateTime)conv.ConvertFromString(ex);
                    if (dtCan.CompareTo(dtEx) > 0)
                    {
                        doCopy = true;
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Closed here too when the template could not be opened or read.
                if (existingStream != null)
                    existingStream.Close();
            }

            return doCopy;
        }


        /// <summary>
        /// Shows the update dialog when prompting is on and PromptDays have passed since
        /// PromptDate, then writes the user's choices back through the ref parameters for the
        /// caller to store.
        /// </summary>
        public static DialogResult CheckPrompt(ref bool PromptPIB, ref DateTime PromptDate, int PromptDays)
        {
            // Cancel is returned whenever no dialog is shown.
            DialogResult result = DialogResult.Cancel;
            if (PromptPIB)
            {
                // Example: with PromptDays 7, a PromptDate eight days back gives a deadline in the
                // past and shows the dialog; six days back leaves it in the future and the method
                // returns Cancel. PromptDays 0 prompts whenever PromptDate is not in the future.
                if (PromptDate.AddDays(PromptDays).CompareTo(DateTime.Now) <= 0)
                {
                    FormPibUpdate dlg = new FormPibUpdate(PromptDate);
                    result = dlg.ShowDialog();
                    // Ticking the dialog's do-not-prompt option turns prompting off for later
                    // calls, whatever button was pressed.
                    PromptPIB = !dlg.DoNotPrompt;
                    if (result == DialogResult.Yes)
                    {
                        // Only Yes restarts the interval; any other answer keeps the old date, so
                        // the dialog appears again on the next call.
                        PromptDate = DateTime.Now;
                    }
                }
            }

            return result;
        }


        // this method should only be called if we can't read the
        // PIBX file.  If we have the PIBX file we will never
        // call this method
        private void UseDefaults(LtxApplication app)
        {
            // A fresh PibInfo replaces the current one, so m_pibInfo no longer refers to the
            // instance that the constructor gave a path and the parse may have partly filled.
            m_pibInfo = new PibInfo(app);
            EmbededInfoBase embededInfo = new EmbededInfoBase();
            // The embedded type data is added to the current list, which ProductsInit has just
            // emptied.
            embededInfo.AddFirmwareTypes(m_firmwareTypes, this.m_pibInfo);
        }
		#endregion


        #region Gordian

        /// <summary>
        /// Appends a fixed set of 27 entries, each built from three strings. No duplicate check is
        /// made, unlike ParseXmlStream's check on typeid.
        /// </summary>
        private void AddGordian()
        {
            m_firmwareTypes.Add(new FirmwareType("3e", "EPS2-100", "EPS"));
            m_firmwareTypes.Add(new FirmwareType("3f", "EPS4-100", "EPS"));
            m_firmwareTypes.Add(new FirmwareType("5c", "LPS1", "EPS"));
            m_firmwareTypes.Add(new FirmwareType("2c", "ETS4P", "ETS"));
            m_firmwareTypes.Add(new FirmwareType("1c", "ETS8P", "ETS"));
            m_firmwareTypes.Add(new FirmwareType("1d", "ETS16P", "ETS"));
            m_firmwareTypes.Add(new FirmwareType("9d", "ETS16PR", "ETS"));
            m_firmwareTypes.Add(new FirmwareType("9c", "ETS32PR", "ETS"));
            m_firmwareTypes.Add(new FirmwareType("9e", "ETS422PR", "ETS"));
            m_firmwareTypes.Add(new FirmwareType("8a", "LRS1", "LRS"));
            m_firmwareTypes.Add(new FirmwareType("6a", "LRS2", "LRS"));
            m_firmwareTypes.Add(new FirmwareType("7a", "LRS16", "LRS"));
            m_firmwareTypes.Add(new FirmwareType("9b", "LRS16F", "LRS"));
            m_firmwareTypes.Add(new FirmwareType("9a", "LRS32F", "LRS"));
            m_firmwareTypes.Add(new FirmwareType("5e", "MPS100", "MPS"));
            m_firmwareTypes.Add(new FirmwareType("5b", "MSS1", "MSS"));
            m_firmwareTypes.Add(new FirmwareType("5f", "MSS100", "MSS"));
            m_firmwareTypes.Add(new FirmwareType("10d", "MSS4", "MSS"));
            m_firmwareTypes.Add(new FirmwareType("5d", "MSS485", "MSS"));
            m_firmwareTypes.Add(new FirmwareType("5g", "MSSlite", "MSS"));
            m_firmwareTypes.Add(new FirmwareType("5i", "MSSlitex", "MSS"));
            m_firmwareTypes.Add(new FirmwareType("5h", "MSS-VIA", "MSS"));
            m_firmwareTypes.Add(new FirmwareType("11e", "SCS100", "SCS"));
            m_firmwareTypes.Add(new FirmwareType("11a", "SCS200", "SCS"));
            m_firmwareTypes.Add(new FirmwareType("11b", "SCS400", "SCS"));
            m_firmwareTypes.Add(new FirmwareType("11c", "SCS1600", "SCS"));
            m_firmwareTypes.Add(new FirmwareType("11d", "SCS3200", "SCS"));
        }
        
        #endregion
        #region Properties
        /// <summary>
        /// Reverses ImageToString: the CR LF pairs it inserts every 80 characters are removed, the
        /// rest is Base64-decoded and the Image type converter builds an image from the bytes.
        /// Invalid Base64 throws FormatException, which ParseXmlStream reports for that item.
        /// </summary>
        public static Image StringToImage(string str)
        {
            Image img = null;
            str = str.Replace("\r\n", "");
            TypeConverter tc = TypeDescriptor.GetConverter(typeof(Image));
            byte[] bytes = System.Convert.FromBase64String(str);
            img = (Image)tc.ConvertFrom(bytes);
            return img;
        }
		/// <summary>
		/// Gets/sets LtxApplication object.
		/// </summary>
		public LtxApplication App
		{
			// Reads and writes through the current PibInfo, so after UseDefaults replaces it this
			// refers to the new instance.
			get { return m_pibInfo.App; }
			set { m_pibInfo.App = value; }
		}

		public static string NotFound
		{
			get { return m_notFound; }
		}

        public static string PibBaseExtension
        {
            get { return m_ext; }
        }

        /// <summary>
        /// Cached path from GetPibFile; setting it changes only this cached value, not
        /// PibInformation.PibPath or which file a later GetPibFile picks.
        /// </summary>
        public string PibPath
        {
            get { return m_pibxPath; }
            set { m_pibxPath = value; }
        }

		/// <summary>
		/// Gets/sets PibInfo object.
		/// </summary>
		public PibInfo PibInformation
		{
			get{return m_pibInfo;}
			set{m_pibInfo = value;}
		}

		/// <summary>
		/// Gets/sets FirmwareTypeList object.
		/// </summary>
		public FirmwareTypeList FirmwareTypes
		{
			// Replacing the list here affects all later lookups but raises no event.
			get{return m_firmwareTypes;}
			set{m_firmwareTypes = value;}
		}
        /// <summary>
        /// "Unknown" is returned for any ID the list does not contain.
        /// </summary>
        public string GetOperatingSystem(string ID)
		{
			FirmwareType firmwareType = m_firmwareTypes.GetFirmwareFromID(ID);
			if (firmwareType == null)
			{
				return "Unknown";
			}
			return firmwareType.OperatingSystem;
		}

        /// <summary>
        /// Gets product name given firmware version as string.
        /// </summary>
        /// <param name="ID">Firmware version as string.</param>
        /// <returns>Product name.</returns>
		public string GetProduct(string ID)
		{
			// Same lookup as GetOperatingSystem, returning the Name, which a Device Name item in
			// the file sets.
			FirmwareType firmwareType = m_firmwareTypes.GetFirmwareFromID(ID);
			if(firmwareType == null)
			{
				return "Unknown";
			}
			return firmwareType.Name;
		}

		/// <summary>
		/// Get FirmwareType object given firmware version as string.
		/// </summary>
		/// <param name="ID">Version as string.</param>
        /// <returns>FirmwareType</returns>
        public FirmwareType GetFirmwareType(string ID)
		{
            // Never returns null: a failed or throwing lookup yields a new FirmwareType built from
            // the ID alone, which is not added to the list.
            try
            {
                FirmwareType firmwareType = m_firmwareTypes.GetFirmwareFromID(ID);
                if (firmwareType != null)
                {
                    return firmwareType;
                }
            }
            catch { }
            return new FirmwareType(ID);
        }

        /// <summary>
        /// A missing file is reported in a message box and gives null; parse exceptions pass to the
        /// caller, which in ProductsInit is its catch block.
        /// </summary>
        public static FirmwareTypeList ReadFirmwareTypeList(string fileName, PibInfo pibInfo, ref string duplicateList)
        {
            if (File.Exists(fileName))
            {
                FileStream fsPIBX = new FileStream(fileName,
                    FileMode.Open, FileAccess.Read);

                return ParseXmlStream(fsPIBX, pibInfo, ref duplicateList);

            }
            MessageBox.Show(fileName + " does not exist.");
            return null;
        }

        /// <summary>
        /// Wraps Enum.Parse so an unknown name gives null instead of an exception; Enum.Parse
        /// matches names case-sensitively and also accepts digit strings as numeric values.
        /// </summary>
        private static object Enum_Parse(System.Type type, string str)
        {
            object obj = null;
            try
            {
                obj = System.Enum.Parse(type, str);
            }
            catch { }
            return obj;
        }
        /// <summary>
        /// One forward pass over the reader fills pibInfo from the Global Parameters group and adds
        /// one FirmwareType per configdevice. Errors in a single item are shown and that item
        /// skipped; anything else is rethrown, so the caller gets either the whole list or an
        /// exception.
        /// </summary>
        public static FirmwareTypeList ParseXmlStream(Stream stream, PibInfo pibInfo, ref string duplicateList)
        {
            FirmwareTypeList list = null;
            XmlTextReader xmlTextReader = null;
            string result;
            // Searches the loaded assemblies once for the one whose full name starts with the
            // tested prefix, compared in lower case; it is used only to resolve Device Class names
            // into types. If none is loaded, asmb stays null and that resolution throws into its
            // own empty catch.
            AppDomain myAppDomain = AppDomain.CurrentDomain;
            Assembly[] loadedAssemblies = myAppDomain.GetAssemblies();

            Assembly asmb = null;
            foreach (Assembly a in loadedAssemblies)
            {
                if (a.FullName.ToLower().StartsWith("xnetlib,"))
                {
                    asmb = a;
                    break;
                }
            }


            // Cleared first so the caller only sees duplicates from this stream.
            duplicateList = "";
            try
            {
                xmlTextReader = new XmlTextReader(stream);
                xmlTextReader.XmlResolver = null;

                list = new FirmwareTypeList();
                while (xmlTextReader.Read())
                {
                    if (xmlTextReader.Name == "configgroup" &&
                        xmlTextReader.NodeType == XmlNodeType.Element &&
                        xmlTextReader.GetAttribute("name") == "Global Parameters")
                    {
                        // Items are read until the next node named configgroup, normally the
                        // group's closing tag.
                        while (xmlTextReader.Read())
                        {
                            // break out if end of configgroup
                            if (xmlTextReader.Name == "configgroup")
                            {
                                break;
                            }

                            if (xmlTextReader.Name == "configitem" &&
                                xmlTextReader.NodeType == XmlNodeType.Element)
                            {
                                try
                                {
                                    // GetValue reads on only when the item's name matches, so the
                                    // first matching call consumes the value and continue moves to
                                    // the next node; non-matching calls leave the reader in place
                                    // for the next test. An item with empty text comes back as
                                    // NotFound and leaves its field unchanged.
                                    result = Products.GetValue(xmlTextReader, "Version");
                                    if (result != Products.NotFound)
                                    {
                                        pibInfo.Version = result;
                                        continue;
                                    }
                                    result = Products.GetValue(xmlTextReader, "Extended Version");
                                    if (result != Products.NotFound)
                                    {
                                        pibInfo.ExtendedVersion = result;
                                        continue;
                                    }
                                    result = Products.GetValue(xmlTextReader, "Last Modified");
                                    if (result != Products.NotFound)
                                    {
                                        pibInfo.LastModified = result;
                                        continue;
                                    }
                                    result = Products.GetValue(xmlTextReader, "PIB Code");
                                    if (result != Products.NotFound)
                                    {
                                        pibInfo.PibCode = result;
                                        continue;
                                    }
                                    result = Products.GetValue(xmlTextReader, "Comments");
                                    if (result != Products.NotFound)
                                    {
                                        pibInfo.Comments = result;
                                        continue;
                                    }
                                    // Image items are decoded only when they hold text; the empty
                                    // value saved for a missing image has already come back as
                                    // NotFound.
                                    result = Products.GetValue(xmlTextReader, "DeviceInstaller Logo");
                                    if (result != Products.NotFound && result.Length > 0)
                                    {
                                        pibInfo.DiLogo = StringToImage(result);
                                        continue;
                                    }
                                    result = Products.GetValue(xmlTextReader, "DeviceInstaller Icon");
                                    if (result != Products.NotFound && result.Length > 0)
                                    {
                                        pibInfo.DiIcon = StringToImage(result);
                                        continue;
                                    }
                                    result = Products.GetValue(xmlTextReader, "CPR Logo");
                                    if (result != Products.NotFound && result.Length > 0)
                                    {
                                        pibInfo.CprLogo = StringToImage(result);
                                        continue;
                                    }
                                    result = Products.GetValue(xmlTextReader, "CPR Icon");
                                    if (result != Products.NotFound && result.Length > 0)
                                    {
                                        pibInfo.CprIcon = StringToImage(result);
                                        continue;
                                    }
                                    result = Products.GetValue(xmlTextReader, "Ignore Unknowns");
                                    if (result != Products.NotFound)
                                    {
                                        // Convert.ToBoolean takes "True" or "False" in any case;
                                        // other text throws FormatException, which the catch below
                                        // reports before reading on.
                                        pibInfo.IgnoreUnknowns = System.Convert.ToBoolean(result);
                                        continue;
                                    }
                                    result = Products.GetValue(xmlTextReader, "Extra Title");
                                    if (result != Products.NotFound)
                                    {
                                        pibInfo.ExtraTitle = result;
                                        continue;
                                    }
                                    result = Products.GetValue(xmlTextReader, "Ignore Legacy Device Servers");
                                    if (result != Products.NotFound)
                                    {
                                        pibInfo.IgnoreLegacy = System.Convert.ToBoolean(result);
                                        continue;
                                    }
                                    result = Products.GetValue(xmlTextReader, "DeviceInstaller Can Edit");
                                    if (result != Products.NotFound)
                                    {
                                        pibInfo.AllowDiBrowse = System.Convert.ToBoolean(result);
                                        continue;
                                    }
                                    result = Products.GetValue(xmlTextReader, "PIB Download File");
                                    if (result != Products.NotFound)
                                    {
                                        pibInfo.PibDownloadFile = result;
                                        continue;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // One message box per failing item; parsing continues with the
                                    // next node.
                                    MessageBox.Show(ex.ToString());
                                }
                            }
                        }
                    }
                    else if (xmlTextReader.Name == "configdevice" &&
                            xmlTextReader.NodeType == XmlNodeType.Element)
                    {
                        string ID = xmlTextReader.GetAttribute("typeid");
                        string name = list.GetNameFromID(ID);
                        // An ID counts as a duplicate only if an earlier entry with it already has
                        // a non-empty name. The later configdevice is then skipped, its children
                        // falling through the outer loop without matching any branch, and the ID
                        // is recorded with a trailing space, e.g. "A8 A9 ".
                        if (name != null && name.Length > 0)
                        {
                            duplicateList += ID + " ";
                            continue;
                        }
                        FirmwareType firmwareType = new FirmwareType(ID);
                        if (firmwareType != null)
                        {
                            // Added before its children are read, so a later configdevice with the
                            // same typeid already sees this entry.
                            list.Add(firmwareType);
                            // clear flags
                            firmwareType.SerialRecovery = false;
                            // Reading stops at the first node named configdevice, which is this
                            // element's closing tag.
                            while (xmlTextReader.Read())
                            {
                                // break out if end of configdevice
                                if (xmlTextReader.Name == "configdevice")
                                {
                                    break;
                                }

                                // Only the presence of this group is recorded; its items are
                                // handled by the configitem branch like any other.
                                if (xmlTextReader.Name == "configgroup" &&
                                    xmlTextReader.NodeType == XmlNodeType.Element &&
                                    xmlTextReader.GetAttribute("name") == "Serial Recovery Parameters")
                                {
                                    firmwareType.SerialRecovery = true;
                                }
                                else if (xmlTextReader.Name == "configgroup" &&
                                    xmlTextReader.NodeType == XmlNodeType.Element &&
                                    xmlTextReader.GetAttribute("name") == "Interface")
                                {
                                    // The instance attribute is added as read; GetAttribute
                                    // returns null when the attribute is absent.
                                    result = xmlTextReader.GetAttribute("instance");
                                    if (result != Products.NotFound)
                                    {
                                        firmwareType.Interfaces.Add(result);
                                    }
                                }
                                else if (xmlTextReader.Name == "configitem" &&
                                    xmlTextReader.NodeType == XmlNodeType.Element)
                                {
                                    try
                                    {
                                        result = Products.GetValue(xmlTextReader, "Comments");
                                        if (result != Products.NotFound)
                                        {
                                            firmwareType.Comments = result;
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Device Name");
                                        if (result != Products.NotFound)
                                        {
                                            firmwareType.Name = result;
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Device Type");
                                        if (result != Products.NotFound)
                                        {
                                            firmwareType.DeviceType = result;
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Device Family");
                                        if (result != Products.NotFound)
                                        {
                                            // The file's Device Family item is stored as Category.
                                            firmwareType.Category = result;
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Number of Ports");
                                        if (result != Products.NotFound)
                                        {
                                            // Non-numeric text throws FormatException into the
                                            // catch below and leaves the port count unchanged.
                                            firmwareType.NumberOfPorts = System.Convert.ToInt32(result);
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Device Class");
                                        if (result != Products.NotFound)
                                        {
                                            firmwareType.DeviceClass = result;
                                            try 
                                            {
                                                // Assembly.GetType returns null for a name it does
                                                // not find, so an unknown class leaves Type null
                                                // while DeviceClass keeps the text.
                                                firmwareType.Type = asmb.GetType("Lormerio.Platforms." + result); 
                                            }
                                            catch { }
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Download Type");
                                        if (result != Products.NotFound)
                                        {
                                            // Unknown or misspelled names fall back to
                                            // DownLoadType.Binary.
                                            object obj = Enum_Parse(typeof(DownLoadType), result);
                                            if (obj == null)
                                            {
                                                firmwareType.DownLoadType = DownLoadType.Binary;
                                            }
                                            else
                                            {
                                                firmwareType.DownLoadType = (DownLoadType)obj;
                                            }
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Recover Type");
                                        if (result != Products.NotFound)
                                        {
                                            // "NotApplicable" and unparseable names both get a
                                            // fallback chosen from LoadType and ID: EX or LX load
                                            // type, or ID "A1", give DSTni; IDs "A8" and "A9" give
                                            // MatchPort; all others EDS. SaveFirmwareTypeList
                                            // writes Load Type before Recover Type, so the
                                            // fallback sees the file's value; otherwise it sees
                                            // the one set by the FirmwareType constructor.
                                            object obj = null;
                                            if (result != "NotApplicable")
                                            {
                                                obj = Enum_Parse(typeof(RecoverType), result);
                                            }
                                            if (obj == null)
                                            {
                                                if (firmwareType.LoadType == LoadType.EX ||
                                                    firmwareType.LoadType == LoadType.LX ||
                                                    firmwareType.ID == "A1")
                                                {
                                                    firmwareType.RecoverType = RecoverType.DSTni;
                                                }
                                                else if (firmwareType.ID == "A8" || firmwareType.ID == "A9")
                                                {
                                                    firmwareType.RecoverType = RecoverType.MatchPort;
                                                }
                                                else
                                                {
                                                    firmwareType.RecoverType = RecoverType.EDS;
                                                }
                                            }
                                            else
                                            {
                                                firmwareType.RecoverType = (RecoverType)obj;
                                            }
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Erase Type");
                                        if (result != Products.NotFound)
                                        {
                                            // Unknown names fall back to EraseType.FileLength.
                                            object obj = Enum_Parse(typeof(EraseType), result);
                                            if (obj == null)
                                            {
                                                firmwareType.EraseType = EraseType.FileLength;
                                            }
                                            else
                                            {
                                                firmwareType.EraseType = (EraseType)obj;
                                            }
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Final Baud Rate");
                                        if (result != Products.NotFound)
                                        {
                                            // SaveFirmwareTypeList writes baud rates with
                                            // underscores trimmed from the member name, e.g.
                                            // _115200 as 115200, and Enum.Parse reads such a digit
                                            // string as a numeric value; unparseable text falls
                                            // back to _115200.
                                            object obj = Enum_Parse(typeof(BaudRate), result);
                                            if (obj == null)
                                            {
                                                firmwareType.FinalBaudRate = BaudRate._115200;
                                            }
                                            else
                                            {
                                                firmwareType.FinalBaudRate = (BaudRate)obj;

                                            }
                                            continue;
                                        }
                                        // Same handling as Final Baud Rate, including the _115200
                                        // fallback.
                                        result = Products.GetValue(xmlTextReader, "Initial Baud Rate");
                                        if (result != Products.NotFound)
                                        {
                                            object obj = Enum_Parse(typeof(BaudRate), result);
                                            if (obj == null)
                                            {
                                                firmwareType.InitialBaudRate = BaudRate._115200;
                                            }
                                            else
                                            {
                                                firmwareType.InitialBaudRate = (BaudRate)obj;
                                            }
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Load Type");
                                        if (result != Products.NotFound)
                                        {
                                            // "NotApplicable" and unparseable names both become
                                            // LoadType.LX.
                                            if (result == "NotApplicable")
                                            {
                                                firmwareType.LoadType = LoadType.LX;
                                            }
                                            else
                                            {
                                                object obj = Enum_Parse(typeof(LoadType), result);
                                                if (obj == null)
                                                {
                                                    firmwareType.LoadType = LoadType.LX;
                                                }
                                                else
                                                {
                                                    firmwareType.LoadType = (LoadType)obj;
                                                }
                                            }
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Allow Firmware Upgrade");
                                        if (result != Products.NotFound)
                                        {
                                            firmwareType.AllowUpgrade = System.Convert.ToBoolean(result);
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Allow IP Address Change");
                                        if (result != Products.NotFound)
                                        {
                                            firmwareType.AllowIPChange = System.Convert.ToBoolean(result);
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Allow View Details");
                                        if (result != Products.NotFound)
                                        {
                                            firmwareType.AllowViewDetails = System.Convert.ToBoolean(result);
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Use CIDR");
                                        if (result != Products.NotFound)
                                        {
                                            firmwareType.UseCIDR = System.Convert.ToBoolean(result);
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Use Compression");
                                        if (result != Products.NotFound)
                                        {
                                            // The file's Use Compression item is stored as
                                            // RomCompressed.
                                            firmwareType.RomCompressed = System.Convert.ToBoolean(result);
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Storage Type");
                                        if (result != Products.NotFound)
                                        {
                                            // Unknown names fall back to
                                            // StorageType.ParallelFlash.
                                            object obj = Enum_Parse(typeof(StorageType), result);
                                            if (obj == null)
                                            {
                                                firmwareType.StorageType = StorageType.ParallelFlash;
                                            }
                                            else
                                            {
                                                firmwareType.StorageType = (StorageType)obj;
                                            }
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Use @");
                                        if (result != Products.NotFound)
                                        {
                                            firmwareType.UseAtSign = System.Convert.ToBoolean(result);
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Use Header");
                                        if (result != Products.NotFound)
                                        {
                                            firmwareType.UseHeader = System.Convert.ToBoolean(result);
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Allow Erase All");
                                        if (result != Products.NotFound)
                                        {
                                            firmwareType.AllowEraseAll = System.Convert.ToBoolean(result);
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Evolution Configuration File");
                                        if (result != Products.NotFound)
                                        {
                                            firmwareType.EvConfigFile = result;
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Evolution Firmware File");
                                        if (result != Products.NotFound)
                                        {
                                            firmwareType.EvFirmwareFile = result;
                                            continue;
                                        }
                                        result = Products.GetValue(xmlTextReader, "Allow Recovery All Ports");
                                        if (result != Products.NotFound)
                                        {
                                            firmwareType.AllowRecoveryAllPorts = System.Convert.ToBoolean(result);
                                            continue;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        MessageBox.Show(ex.ToString());
                                    }
                                }
                            }
                            if (firmwareType != null)
                            {
                                // Called once every item of this device has been read, so it sees
                                // the final values.
                                firmwareType.BackupValues();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrown after the finally below closes the reader; the partly built list is not
                // returned.
                throw ex;
            }
            finally
            {
                if (xmlTextReader != null)
                {
                    xmlTextReader.Close();
                }
            }
            return list;
        }


        /// <summary>
        /// Serialises into memory first, so the file on disk is touched only after the whole
        /// document has been built; then the current file is moved to a numbered backup, the new
        /// one written and firmwareTypeListChange raised. Errors are shown in a message box, not
        /// rethrown.
        /// </summary>
        public void SaveFirmwareTypeList(string fileName,
            FirmwareTypeList firmwareTypeList, PibInfo pibInfo)
        {
            try
            {
                // Starts with a 20 KB capacity; the MemoryStream grows as needed.
                MemoryStream ms = new MemoryStream(1024 * 20);
                XmlTextWriter xmlTextWriter =
                    new XmlTextWriter(ms, System.Text.Encoding.UTF8);

                try
                {
                    xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
                    xmlTextWriter.Indentation = 2;

                    // Declared standalone, with an internal DTD listing the element and attribute
                    // layout that ParseXmlStream reads.
                    xmlTextWriter.WriteStartDocument(true);
                    xmlTextWriter.WriteDocType("configroot", null, null,
"\r\n  <!ELEMENT configroot (configgroup+|configdevice+)+>" +
"\r\n  <!ELEMENT configdevice (configgroup+)+>" +
"\r\n  <!ELEMENT configgroup (configitem+|configgroup+)+>" +
"\r\n  <!ELEMENT configitem (value+)>" +
"\r\n  <!ELEMENT value (#PCDATA)>" +
"\r\n  <!ATTLIST configroot>" +
"\r\n  <!ATTLIST configdevice typeid CDATA #IMPLIED>" +
"\r\n  <!ATTLIST configgroup name CDATA #IMPLIED>" +
"\r\n  <!ATTLIST configgroup instance CDATA #IMPLIED>" +
"\r\n  <!ATTLIST configitem name CDATA #IMPLIED>" +
"\r\n  <!ATTLIST value name CDATA #IMPLIED>");
                    // config root element
                    xmlTextWriter.WriteStartElement("configroot");
                    // Global Parameters items are written under the same names ParseXmlStream
                    // looks for, so a saved file loads back into the same PibInfo fields.
                    xmlTextWriter.WriteStartElement("configgroup");
                    xmlTextWriter.WriteAttributeString("name", "Global Parameters");
                    xmlTextWriter.WriteStartElement("configitem");
                    xmlTextWriter.WriteAttributeString("name", "Version");
                    xmlTextWriter.WriteElementString("value", pibInfo.Version);
                    xmlTextWriter.WriteEndElement();
                    xmlTextWriter.WriteStartElement("configitem");
                    xmlTextWriter.WriteAttributeString("name", "Extended Version");
                    xmlTextWriter.WriteElementString("value", pibInfo.ExtendedVersion);
                    xmlTextWriter.WriteEndElement();
                    xmlTextWriter.WriteStartElement("configitem");
                    xmlTextWriter.WriteAttributeString("name", "Last Modified");
                    xmlTextWriter.WriteElementString("value", pibInfo.LastModified);
                    xmlTextWriter.WriteEndElement();
                    xmlTextWriter.WriteStartElement("configitem");
                    xmlTextWriter.WriteAttributeString("name", "PIB Code");
                    xmlTextWriter.WriteElementString("value", pibInfo.PibCode);
                    xmlTextWriter.WriteEndElement();
                    xmlTextWriter.WriteStartElement("configitem");
                    xmlTextWriter.WriteAttributeString("name", "Comments");
                    xmlTextWriter.WriteElementString("value", pibInfo.Comments);
                    xmlTextWriter.WriteEndElement();
                    xmlTextWriter.WriteStartElement("configitem");
                    xmlTextWriter.WriteAttributeString("name", "DeviceInstaller Logo");
                    // A missing image is written as an empty value, which reads back as NotFound
                    // and leaves the image unset.
                    if (pibInfo.DiLogo != null)
                    {
                        xmlTextWriter.WriteElementString("value", ImageToString(pibInfo.DiLogo));
                    }
                    else
                    {
                        xmlTextWriter.WriteElementString("value", "");
                    }
                    xmlTextWriter.WriteEndElement();
                    xmlTextWriter.WriteStartElement("configitem");
                    xmlTextWriter.WriteAttributeString("name", "DeviceInstaller Icon");
                    if (pibInfo.DiIcon != null)
                    {
                        xmlTextWriter.WriteElementString("value", ImageToString(pibInfo.DiIcon));
                    }
                    else
                    {
                        xmlTextWriter.WriteElementString("value", "");
                    }
                    xmlTextWriter.WriteEndElement();
                    xmlTextWriter.WriteStartElement("configitem");
                    xmlTextWriter.WriteAttributeString("name", "CPR Logo");
                    if (pibInfo.CprLogo != null)
                    {
                        xmlTextWriter.WriteElementString("value", ImageToString(pibInfo.CprLogo));
                    }
                    else
                    {
                        xmlTextWriter.WriteElementString("value", "");
                    }
                    xmlTextWriter.WriteEndElement();
                    xmlTextWriter.WriteStartElement("configitem");
                    xmlTextWriter.WriteAttributeString("name", "CPR Icon");
                    if (pibInfo.CprIcon != null)
                    {
                        xmlTextWriter.WriteElementString("value", ImageToString(pibInfo.CprIcon));
                    }
                    else
                    {
                        xmlTextWriter.WriteElementString("value", "");
                    }
                    xmlTextWriter.WriteEndElement();
                    xmlTextWriter.WriteStartElement("configitem");
                    xmlTextWriter.WriteAttributeString("name", "Ignore Unknowns");
                    // bool.ToString gives "True" or "False", which Convert.ToBoolean reads back.
                    xmlTextWriter.WriteElementString("value", pibInfo.IgnoreUnknowns.ToString());
                    xmlTextWriter.WriteEndElement();
                    xmlTextWriter.WriteStartElement("configitem");
                    xmlTextWriter.WriteAttributeString("name", "Extra Title");
                    xmlTextWriter.WriteElementString("value", pibInfo.ExtraTitle);
                    xmlTextWriter.WriteEndElement();
                    xmlTextWriter.WriteStartElement("configitem");
                    xmlTextWriter.WriteAttributeString("name", "Ignore Legacy Device Servers");
                    xmlTextWriter.WriteElementString("value", pibInfo.IgnoreLegacy.ToString());
                    xmlTextWriter.WriteEndElement();
                    xmlTextWriter.WriteStartElement("configitem");
                    xmlTextWriter.WriteAttributeString("name", "DeviceInstaller Can Edit");
                    xmlTextWriter.WriteElementString("value", pibInfo.AllowDiBrowse.ToString());
                    xmlTextWriter.WriteEndElement();
                    xmlTextWriter.WriteStartElement("configitem");
                    xmlTextWriter.WriteAttributeString("name", "PIB Download File");
                    xmlTextWriter.WriteElementString("value", pibInfo.PibDownloadFile);
                    xmlTextWriter.WriteEndElement();
                    xmlTextWriter.WriteEndElement();

                    foreach (FirmwareType firmwareType in firmwareTypeList)
                    {
                        // BackupValues runs on each type before it is written.
                        firmwareType.BackupValues();
                        xmlTextWriter.WriteStartElement("configdevice");
                        xmlTextWriter.WriteAttributeString("typeid", firmwareType.ID);
                        // BASE PIB OPTIONS
                        xmlTextWriter.WriteStartElement("configgroup");
                        xmlTextWriter.WriteAttributeString("name", "Base PIB");
                        xmlTextWriter.WriteStartElement("configitem");
                        xmlTextWriter.WriteAttributeString("name", "Device Name");
                        xmlTextWriter.WriteElementString("value", firmwareType.Name);
                        xmlTextWriter.WriteEndElement();
                        xmlTextWriter.WriteStartElement("configitem");
                        xmlTextWriter.WriteAttributeString("name", "Device Type");
                        // A null or empty device type is saved as "Device Server".
                        if (firmwareType.DeviceType == null || firmwareType.DeviceType.Length == 0)
                        {
                            xmlTextWriter.WriteElementString("value", "Device Server");
                        }
                        else
                        {
                            xmlTextWriter.WriteElementString("value", firmwareType.DeviceType);
                        }
                        xmlTextWriter.WriteEndElement();
                        xmlTextWriter.WriteStartElement("configitem");
                        xmlTextWriter.WriteAttributeString("name", "Device Family");
                        // Category is written under the Device Family name that the parser maps
                        // back to it.
                        xmlTextWriter.WriteElementString("value", firmwareType.Category);
                        xmlTextWriter.WriteEndElement();
                        xmlTextWriter.WriteStartElement("configitem");
                        xmlTextWriter.WriteAttributeString("name", "Device Class");
                        xmlTextWriter.WriteElementString("value", firmwareType.DeviceClass);
                        xmlTextWriter.WriteEndElement();
                        xmlTextWriter.WriteStartElement("configitem");
                        xmlTextWriter.WriteAttributeString("name", "Number of Ports");
                        xmlTextWriter.WriteElementString("value", firmwareType.NumberOfPorts.ToString());
                        xmlTextWriter.WriteEndElement();
                        xmlTextWriter.WriteEndElement();

                        // EXTENDED PIB OPTIONS
                        xmlTextWriter.WriteStartElement("configgroup");
                        xmlTextWriter.WriteAttributeString("name", "Extended PIB");
                        // Comments is written only when non-empty, so an empty value never reaches
                        // the file.
                        if (firmwareType.Comments != null && firmwareType.Comments.Length > 0)
                        {
                            xmlTextWriter.WriteStartElement("configitem");
                            xmlTextWriter.WriteAttributeString("name", "Comments");
                            xmlTextWriter.WriteElementString("value", firmwareType.Comments);
                            xmlTextWriter.WriteEndElement();
                        }
                        xmlTextWriter.WriteStartElement("configitem");
                        xmlTextWriter.WriteAttributeString("name", "Evolution Configuration File");
                        xmlTextWriter.WriteElementString("value", firmwareType.EvConfigFile);
                        xmlTextWriter.WriteEndElement();

                        xmlTextWriter.WriteStartElement("configitem");
                        xmlTextWriter.WriteAttributeString("name", "Evolution Firmware File");
                        xmlTextWriter.WriteElementString("value", firmwareType.EvFirmwareFile);
                        xmlTextWriter.WriteEndElement();

                        xmlTextWriter.WriteStartElement("configitem");
                        xmlTextWriter.WriteAttributeString("name", "Allow Firmware Upgrade");
                        xmlTextWriter.WriteElementString("value", firmwareType.AllowUpgrade.ToString());
                        xmlTextWriter.WriteEndElement();

                        xmlTextWriter.WriteStartElement("configitem");
                        xmlTextWriter.WriteAttributeString("name", "Allow IP Address Change");
                        xmlTextWriter.WriteElementString("value", firmwareType.AllowIPChange.ToString());
                        xmlTextWriter.WriteEndElement();

                        xmlTextWriter.WriteStartElement("configitem");
                        xmlTextWriter.WriteAttributeString("name", "Allow View Details");
                        xmlTextWriter.WriteElementString("value", firmwareType.AllowViewDetails.ToString());
                        xmlTextWriter.WriteEndElement();

                        xmlTextWriter.WriteStartElement("configitem");
                        xmlTextWriter.WriteAttributeString("name", "Use CIDR");
                        xmlTextWriter.WriteElementString("value", firmwareType.UseCIDR.ToString());
                        xmlTextWriter.WriteEndElement();

                        xmlTextWriter.WriteEndElement();

                        // INTERFACES
                        foreach (string iface in firmwareType.Interfaces)
                        {
                            // One Interface group per entry, the name carried in the instance
                            // attribute; its single configitem has no name attribute and an empty
                            // value, so the parser's item chain matches nothing there.
                            xmlTextWriter.WriteStartElement("configgroup");
                            xmlTextWriter.WriteAttributeString("name", "Interface");
                            xmlTextWriter.WriteAttributeString("instance", iface);
                            xmlTextWriter.WriteStartElement("configitem");
                            xmlTextWriter.WriteElementString("value", "");
                            xmlTextWriter.WriteEndElement();
                            xmlTextWriter.WriteEndElement();
                        }

                        // SERIAL RECOVERY OPTIONS
                        if (firmwareType.SerialRecovery)
                        {
                            // These options are written only when SerialRecovery is set; otherwise
                            // reading the file back leaves them at the FirmwareType constructor's
                            // values.
                            xmlTextWriter.WriteStartElement("configgroup");
                            xmlTextWriter.WriteAttributeString("name", "Serial Recovery Parameters");
                            xmlTextWriter.WriteStartElement("configitem");
                            xmlTextWriter.WriteAttributeString("name", "Load Type");
                            xmlTextWriter.WriteElementString("value", firmwareType.LoadType.ToString());
                            xmlTextWriter.WriteEndElement();

                            xmlTextWriter.WriteStartElement("configitem");
                            xmlTextWriter.WriteAttributeString("name", "Initial Baud Rate");
                            // Leading and trailing underscores are trimmed from the enum name,
                            // e.g. _115200 is written as 115200.
                            xmlTextWriter.WriteElementString("value", firmwareType.InitialBaudRate.ToString().Trim('_'));
                            xmlTextWriter.WriteEndElement();
                    
                            xmlTextWriter.WriteStartElement("configitem");
                            xmlTextWriter.WriteAttributeString("name", "Final Baud Rate");
                            xmlTextWriter.WriteElementString("value", firmwareType.FinalBaudRate.ToString().Trim('_'));
                            xmlTextWriter.WriteEndElement();

                            xmlTextWriter.WriteStartElement("configitem");
                            xmlTextWriter.WriteAttributeString("name", "Use Header");
                            xmlTextWriter.WriteElementString("value", firmwareType.UseHeader.ToString());
                            xmlTextWriter.WriteEndElement();
                    
                            xmlTextWriter.WriteStartElement("configitem");
                            xmlTextWriter.WriteAttributeString("name", "Allow Erase All");
                            xmlTextWriter.WriteElementString("value", firmwareType.AllowEraseAll.ToString());
                            xmlTextWriter.WriteEndElement();

                            xmlTextWriter.WriteStartElement("configitem");
                            xmlTextWriter.WriteAttributeString("name", "Erase Type");
                            xmlTextWriter.WriteElementString("value", firmwareType.EraseType.ToString());
                            xmlTextWriter.WriteEndElement();
                    
                            xmlTextWriter.WriteStartElement("configitem");
                            xmlTextWriter.WriteAttributeString("name", "Download Type");
                            xmlTextWriter.WriteElementString("value", firmwareType.DownLoadType.ToString());
                            xmlTextWriter.WriteEndElement();

                            xmlTextWriter.WriteStartElement("configitem");
                            xmlTextWriter.WriteAttributeString("name", "Storage Type");
                            xmlTextWriter.WriteElementString("value", firmwareType.StorageType.ToString());
                            xmlTextWriter.WriteEndElement();
                    
                            xmlTextWriter.WriteStartElement("configitem");
                            xmlTextWriter.WriteAttributeString("name", "Recover Type");
                            xmlTextWriter.WriteElementString("value", firmwareType.RecoverType.ToString());
                            xmlTextWriter.WriteEndElement();

                            xmlTextWriter.WriteStartElement("configitem");
                            xmlTextWriter.WriteAttributeString("name", "Use @");
                            xmlTextWriter.WriteElementString("value", firmwareType.UseAtSign.ToString());
                            xmlTextWriter.WriteEndElement();
                    
                            xmlTextWriter.WriteStartElement("configitem");
                            xmlTextWriter.WriteAttributeString("name", "Use Compression");
                            xmlTextWriter.WriteElementString("value", firmwareType.RomCompressed.ToString());
                            xmlTextWriter.WriteEndElement();

                            xmlTextWriter.WriteStartElement("configitem");
                            xmlTextWriter.WriteAttributeString("name", "Allow Recovery All Ports");
                            xmlTextWriter.WriteElementString("value", firmwareType.AllowRecoveryAllPorts.ToString());
                            xmlTextWriter.WriteEndElement();
                    
                            xmlTextWriter.WriteEndElement();
                        }

                        xmlTextWriter.WriteEndElement();
                        // Each type written is marked as not being edited, before the file itself
                        // is written.
                        firmwareType.Editing = false;
                    }
                    xmlTextWriter.WriteEndDocument();
                    xmlTextWriter.Flush();

                    // write file

                    ms.Seek(0, SeekOrigin.Begin);
                    // Rotates existing backups first and returns a suffix that is free, so the
                    // move below does not collide.
                    string ext = GetNextAvailableExtension(fileName);
                    // The current file, if there is one, becomes the backup.
                    if (File.Exists(fileName))
                        File.Move(fileName, fileName + ext);
                    // Writes the buffered document; the stream's position does not matter because
                    // WriteXmlToFile uses the whole buffer up to Length.
                    WriteXmlToFile(fileName, ms);
                    // Reached only when writing succeeded, because an exception jumps straight to
                    // the catch.
                    if (firmwareTypeListChange != null)
                    {
                        // will update any objects using this info
                        firmwareTypeListChange(firmwareTypeList, pibInfo);
                    }
                }
                catch (Exception ex)
                {
                    // Errors while building or writing are shown and not rethrown; the finally
                    // still closes both streams.
                    MessageBox.Show("Error in SaveFirmwareTypeList: " + ex);
                }
                finally
                {
                    ms.Close();
                    xmlTextWriter.Close();
                }
            }
            catch (Exception ex)
            {
                // Catches errors raised before the inner try, such as constructing the writer.
                MessageBox.Show("Error in SaveFirmwareTypeList: " + ex);
            }
        }

        /// <summary>
        /// Converts the image to bytes with the type converter for its own class, Base64-encodes
        /// them and splits the text into 80-character lines, each preceded by CR LF. Example: 200
        /// Base64 characters become lines of 80, 80 and 40, and the result begins with a line
        /// break. A null img throws.
        /// </summary>
        public static string ImageToString(Image img)
        {
            TypeConverter tc = TypeDescriptor.GetConverter(img.GetType());
            Byte[] bytes = (byte[])tc.ConvertTo(img, typeof(byte[]));
            string strData = System.Convert.ToBase64String(bytes);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Shrunk to the remaining length for the last line, so Substring never runs past the
            // end.
            int len = 80;
            while (strData.Length > 0)
            {
                if (len > strData.Length)
                {
                    len = strData.Length;
                }
                string substr = strData.Substring(0, len);
                strData = strData.Remove(0, len);
                sb.Append("\r\n");
                sb.Append(substr);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Prefers the logo held on PibInfo, then tries logo.bmp, logo.gif and logo.jpg in the
        /// Graphics folder under the application base; the first file that loads wins and null
        /// means none did.
        /// </summary>
        public Image GetLogoImage()
        {
            Image img = null;
            string dir = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"Graphics\";
            if (m_pibInfo.AppLogo != null)
            {
                img = m_pibInfo.AppLogo;
            }
            else
            {
                try
                {
                    img = Image.FromFile(dir + "logo.bmp");
                }
                catch
                {
                    try
                    {
                        img = Image.FromFile(dir + "logo.gif");
                    }
                    catch
                    {
                        try
                        {
                            img = Image.FromFile(dir + "logo.jpg");
                        }
                        catch
                        {
                        }
                    }
                }
            }
            return img;
        }

        /// <summary>
        /// Prefers PibInfo's AppIcon, then App.ico in the application base; any failure in either
        /// step leaves null.
        /// </summary>
        public Icon GetIcon()
        {
            Icon iIcon = null;
            string dir = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            try
            {
                if (m_pibInfo.AppIcon == null)
                {
                    // Throwing here jumps into the catch, so a missing AppIcon takes the same
                    // fallback as a failed conversion.
                    throw new Exception();
                }
                iIcon = ImageToIcon(m_pibInfo.AppIcon);
            }
            catch
            {
                try
                {
                    Image img = Image.FromFile(dir + "App.ico");
                    iIcon = ImageToIcon(img);
                }
                catch
                {
                }
            }
            return iIcon;
        }

        /// <summary>
        /// Static form of GetIcon that takes the PibInfo as a parameter, with the same fallback
        /// order.
        /// </summary>
        public static Icon GetIcon(PibInfo pibInfo)
        {
            Icon iIcon = null;
            string dir = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            try
            {
                if (pibInfo.AppIcon == null)
                {
                    throw new Exception();
                }
                iIcon = ImageToIcon(pibInfo.AppIcon);
            }
            catch
            {
                try
                {
                    Image img = Image.FromFile(dir + "App.ico");
                    iIcon = ImageToIcon(img);
                }
                catch
                {
                }
            }
            return iIcon;
        }
        /// <summary>
        /// Sets the form's icon only when one could be produced and reports whether it did;
        /// otherwise the form keeps its current icon.
        /// </summary>
        public static bool GetIcon(Form form, PibInfo pibInfo)
        {
            Icon iIcon = GetIcon(pibInfo);
            bool retVal = false;
            if (iIcon != null)
            {
                form.Icon = iIcon;
                retVal = true;
            }
            return retVal;
        }
        /// <summary>
        /// The image must be a Bitmap; any other Image type throws InvalidCastException from the
        /// cast, and null gives null.
        /// </summary>
        public static Icon ImageToIcon(Image img)
        {
            if (img != null)
            {
                return Icon.FromHandle(((Bitmap)img).GetHicon());
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Null gives null; otherwise returns a Bitmap drawn from the icon.
        /// </summary>
        public static Image IconToImage(Icon icon)
        {
            if (icon != null)
            {
                return icon.ToBitmap();
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Expects the reader on a configitem start tag. If its name attribute matches, it reads
        /// forward and returns the first text node, leaving the reader on it; reaching the item's
        /// closing tag first returns NotFound. Whitespace nodes are not Text and are passed over.
        /// If the name differs the reader is not moved.
        /// </summary>
        public static string GetValue(XmlTextReader xmlTextReader, string configItem)
        {
            string name = xmlTextReader.GetAttribute("name");
            if (name == configItem)
            {
                while (xmlTextReader.Read())
                {
                    if (xmlTextReader.Name == "configitem" && xmlTextReader.NodeType == XmlNodeType.EndElement)
                    {
                        break;
                    }
                    else if (xmlTextReader.NodeType == XmlNodeType.Text)
                    {
                        return xmlTextReader.Value;
                    }
                }
            }
            return NotFound;
        }

        /// <summary>
        /// Same logic and reader positioning as GetValue.
        /// </summary>
        public static string GetImage(XmlTextReader xmlTextReader, string configItem)
        {
            string name = xmlTextReader.GetAttribute("name");
            if (name == configItem)
            {
                while (xmlTextReader.Read())
                {
                    if (xmlTextReader.Name == "configitem" && xmlTextReader.NodeType == XmlNodeType.EndElement)
                    {
                        break;
                    }
                    else if (xmlTextReader.NodeType == XmlNodeType.Text)
                    {
                        return xmlTextReader.Value;
                    }
                }
            }
            return NotFound;
        }

        /// <summary>
        /// Picks the suffix for the next backup of fileName. The highest existing number among .bu0
        /// to .bu9 is found by counting down from 9, and below 9 the next number up is returned.
        /// Example: with .bu0, .bu1 and .bu2 present, ".bu3" is returned.
        /// </summary>
        public static string GetNextAvailableExtension(string fileName)
        {
            for (int i = 9; i >= 0; i--)
            {
                if (File.Exists(fileName + m_ext + i.ToString()))
                {
                    if (i == 9)
                    {
                        // With .bu9 taken, each backup from .bu1 to .bu9 is moved down one number,
                        // replacing the one below, which drops the old .bu0 and frees .bu9. A
                        // missing number in between is simply skipped.
                        for (int j = 1; j <= 9; j++)
                        {
                            if (File.Exists(fileName + m_ext + j.ToString()))
                            {
                                int destj = j - 1;
                                if (File.Exists(fileName + m_ext + destj.ToString()))
                                {
                                    File.Delete(fileName + m_ext + destj.ToString());
                                }
                                File.Move(fileName + m_ext + j.ToString(), fileName + m_ext + destj.ToString());
                            }
                        }
                        return (m_ext + "9");
                    }
                    else
                    {
                        // The increment gives the number above the highest existing backup; the
                        // delete clears it in case that file exists.
                        i++;
                        if (File.Exists(fileName + m_ext + i.ToString()))
                        {
                            File.Delete(fileName + m_ext + i.ToString());
                        }
                        return (m_ext + i.ToString());
                    }
                }
            }
            // No backups at all: .bu0 is used.
            if (File.Exists(fileName + m_ext + "0"))
            {
                File.Delete(fileName + m_ext + "0");
            }
            return (m_ext + "0");
        }

        /// <summary>
        /// File.Create creates or truncates the target. GetBuffer can be longer than the data, so
        /// only Length bytes are written.
        /// </summary>
        public void WriteXmlToFile(string fileName, MemoryStream ms)
        {
            using (FileStream fs = File.Create(fileName))
                fs.Write(ms.GetBuffer(), 0, (int)ms.Length);
        }
		#endregion
	}
}
