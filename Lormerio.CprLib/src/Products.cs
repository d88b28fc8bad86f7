/*
 * Builds and looks up a list of firmware types, each pairing an ID with a name, a category and a
 * port count. The Products constructor fills one FirmwareTypeList in one of two ways. If a
 * comma-separated text file can be read from the current directory, the list comes from that file;
 * otherwise it comes from a built-in table. A second built-in table is then appended in every
 * case. Callers query by ID through GetProduct or GetFirmwareType, both of which use the list's
 * linear first-match search, and FirmwareType equality and hashing depend on the ID alone.
 */
#region Using

using System;
using System.Collections;
using System.IO;
using System.Text;

#endregion

namespace Lormerio.CprLib {
   
   /// <summary>
   /// Contains a list of Lormerio products.
   /// </summary>
   
   public class Products {
      
      #region Private Data

      /// <summary>
      /// Created empty in the constructor before any source is tried, so it is never null after
      /// construction.
      /// </summary>
      FirmwareTypeList m_firmwareTypes;
      
      #endregion

      #region Constructors
      
      /// <summary>
      /// Class constructor.
      /// </summary>
      
      public Products() {
         bool bRead = false;
         // A relative path, so it is resolved against the process's current directory, not the
         // assembly's location.
         string lpibFile = "Lormerio.pib";
         m_firmwareTypes = new FirmwareTypeList();
         if (File.Exists(lpibFile)) {
            try {
               // ASCII decoding with byte-order-mark detection on, so a file that starts with a
               // BOM is read in the encoding the BOM names.
               using (StreamReader lpibReader = new StreamReader(lpibFile, Encoding.ASCII, true, 1024)) {
                  string reading = lpibReader.ReadLine();
                  while (reading != null) {
                     // An exception while parsing one line skips only that line. One cause is a
                     // line with fewer than three fields, which fails when the constructor
                     // arguments are built.
                     try {
                        // Only spaces are trimmed; tabs and other whitespace stay and count toward
                        // the four-character test on the first field.
                        reading = reading.Trim(' ');
                        string[] entry = reading.Split(',');
                        // A data line needs a first field exactly four characters long before
                        // quotes are stripped, and that field must not start with '#'. For "3Q"
                        // written with its quotes, the field is four long and becomes ID 3Q. An
                        // unquoted 3Q is only two long, so that line is skipped.
                        if (entry != null &&
                           entry[0].Length > 0 && 
                           entry[0][0] != '#' &&
                           entry[0].Trim('"').ToUpper() != "PIB_CODE" && 
                           entry[0].Trim('"').ToUpper() != "LOGO_FILE" &&
                           entry[0].Trim('"').ToUpper() != "IGNORE_UNKNOWNS" &&
                           entry[0].Trim('"').ToUpper() != "EXTRA_TITLE" &&
                           entry[0].Trim('"').ToUpper() != "IGNORE_LEGACY" &&
                           entry[0].Length == 4) {
                           int nPorts = 1;
                           try {
                              // The fifth field, with quotes stripped, sets the port count. If
                              // that field is missing or is not an integer, the exception is
                              // swallowed and the count stays at 1. A fifth field of "2" gives 2,
                              // and a four-field line gives 1.
                              nPorts = Convert.ToInt32(entry[4].Trim('"'));
                           } catch {}
                           FirmwareType ft = new FirmwareType(entry[0].Trim('"'), entry[1].Trim('"'), entry[2].Trim('"'), nPorts);
                           m_firmwareTypes.Add(ft);
                        }
                     } catch {}
                     reading = lpibReader.ReadLine();
                  }
               }
               // Set once the whole file has been read, even if no line qualified. A file with no
               // valid entries therefore leaves the list without the default table.
               bRead = true;
            } catch {
               // Reached when opening or reading the file throws, so the default table is used
               // instead.
               bRead = false;
            }
         }
         // The default table is used only when the file is absent or reading it failed.
         if (!bRead) UseDefaults();
         // Runs on every path, after the file or the defaults, so these entries always come last.
         // Add does not reject duplicate IDs, and lookup returns the first match. An ID that the
         // file or defaults also supply therefore resolves to that earlier entry.
         AddGordian();
      }
      
      /// <summary>
      /// Each entry uses the three-argument constructor, so every default has one port and Enabled
      /// left false.
      /// </summary>
      void UseDefaults() {
         m_firmwareTypes.Add(new FirmwareType("3Q", "UDS-10/Cobox 4.X", "UDS"));
         m_firmwareTypes.Add(new FirmwareType("3L", "UDS-10/Cobox 5.X", "UDS"));
         m_firmwareTypes.Add(new FirmwareType("AD", "UDS-10/Cobox-FL IAP DF1 Multi-Master", "UDS"));
         m_firmwareTypes.Add(new FirmwareType("AM", "UDS-10/Cobox-FL IAP Modbus Bridge", "UDS"));
         m_firmwareTypes.Add(new FirmwareType("AQ", "UDS-10/Cobox-FL IAP Standard Tunnel", "UDS"));
         m_firmwareTypes.Add(new FirmwareType("DA", "UDS100/XPress DR IAP", "UDS"));
         m_firmwareTypes.Add(new FirmwareType("3D", "UDS100/XPress DR", "UDS"));
         m_firmwareTypes.Add(new FirmwareType("U2", "UDS200", "UDS"));
         m_firmwareTypes.Add(new FirmwareType("3M", "Micro-100", "Micro"));
         m_firmwareTypes.Add(new FirmwareType("X1", "XPort-01", "XPort"));
         m_firmwareTypes.Add(new FirmwareType("X2", "XPort-03", "XPort"));
         m_firmwareTypes.Add(new FirmwareType("X3", "XP485", "XPort"));
         m_firmwareTypes.Add(new FirmwareType("X#", "XPort.NET", "XPort"));
         m_firmwareTypes.Add(new FirmwareType("T#", "XPress.NET", "XPress"));
         m_firmwareTypes.Add(new FirmwareType("SC", "SecureLinx Console Manager", "SecureLinx"));
         m_firmwareTypes.Add(new FirmwareType("S1", "SLC01", "SecureLinx"));
         m_firmwareTypes.Add(new FirmwareType("S2", "SLC02", "SecureLinx"));
         m_firmwareTypes.Add(new FirmwareType("S3", "SLC04", "SecureLinx"));
         m_firmwareTypes.Add(new FirmwareType("S4", "SLC08", "SecureLinx"));
         m_firmwareTypes.Add(new FirmwareType("S5", "SLC16", "SecureLinx"));
         m_firmwareTypes.Add(new FirmwareType("S6", "SLC32", "SecureLinx"));
         m_firmwareTypes.Add(new FirmwareType("S7", "SLC48", "SecureLinx"));
         m_firmwareTypes.Add(new FirmwareType("W1", "WiPort", "Wireless"));
         m_firmwareTypes.Add(new FirmwareType("W2", "WiBox", "Wireless"));
         m_firmwareTypes.Add(new FirmwareType("W3", "WiPort 485", "Wireless"));
         m_firmwareTypes.Add(new FirmwareType("D1", "SDS1100", "SDS"));
         m_firmwareTypes.Add(new FirmwareType("D2", "SDS2100", "SDS"));
         m_firmwareTypes.Add(new FirmwareType("V1", "VDS100", "VDS"));
      }

      /// <summary>
      /// IDs here are lowercase or three characters long; matching is case-sensitive, so callers
      /// must pass them exactly as written.
      /// </summary>
      void AddGordian() {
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
      /// Gets the list of firmware types.
      /// </summary>
      
      public FirmwareTypeList FirmwareTypes {
         get { return(m_firmwareTypes); }
      }
      
      #endregion
      
      #region Methods
      
      /// <summary>
      /// Gets the product type from the ID.
      /// </summary>
      
      public string GetProduct(string ID) {
         // Delegates to the list's first-match search, so the result depends on the order in which
         // entries were added.
         FirmwareType ft = m_firmwareTypes.GetFirmwareFromID(ID);
         // An unmatched or null ID yields the literal "Unknown", not null.
         if (ft == null) return("Unknown");
         else return(ft.Name);
      }

		/// <summary>
		/// Gets a firmware type from the ID.
		/// </summary>

		public FirmwareType GetFirmwareType(string ID) {
			// Unlike GetProduct, this returns null when no entry matches, so callers must check
			// for null.
			return(m_firmwareTypes.GetFirmwareFromID(ID));
		}
		
		#endregion
	}

			/// <summary>
			/// Stores the firmware information.
			/// </summary>

	[System.Runtime.InteropServices.ComVisible(false)]
	public class FirmwareType {
		#region Private Data
		string m_ID;
		string m_name;
		/// <summary>
		/// No constructor sets this, so it starts false and changes only through the Enabled
		/// setter.
		/// </summary>
		bool m_enabled;
		string m_category;
		/// <summary>
		/// Every constructor except the four-argument one sets this to 1.
		/// </summary>
		int m_nports;
		#endregion
		/// <summary>
			/// Class constructor.
			/// </summary>

		public FirmwareType(string ID) {
			m_ID = ID;
         // ID[0] != 0 compares the first character with the NUL character. An ID such as "AB" gets
         // the name Unknown(AB), while a null, empty or NUL-led ID gets plain Unknown.
         if (ID != null && ID.Length > 0 && ID[0] != 0) m_name = "Unknown(" + ID + ")";
         else m_name = "Unknown";
         m_category = "Unknown";
			m_nports = 1;
		}

      /// <summary>
      /// Class constructor.
      /// </summary>
      
      public FirmwareType(string ID, string name) {
			m_ID = ID;
			m_name = name;
         m_category = "Unknown";
			m_nports = 1;
		}

      /// <summary>
      /// Class constructor.
      /// </summary>
      
      public FirmwareType(string ID, string name, string category) {
			m_ID = ID;
			m_name = name;
			m_category = category;
			m_nports = 1;
		}

		/// <summary>
		/// Class constructor.
		/// </summary>

		public FirmwareType(string ID, string name, string category, int nports) {
			m_ID = ID;
			m_name = name;
			m_category = category;
			m_nports = nports;
		}
		
		/// <summary>
		/// Returns the ID of the firmware.
		/// </summary>
		
		public override string ToString() {
			// Returns the ID rather than the name, so string formatting of an entry shows its
			// code.
			return(m_ID);
		}
      
      /// <summary>
      /// Hashes the ID alone, matching Equals, so entries with equal IDs land in the same hash
      /// bucket whatever their names.
      /// </summary>
      public override int GetHashCode() {
         return(m_ID == null ? 0 : m_ID.GetHashCode());
      }
      
      public override bool Equals(object otherObj) {
         FirmwareType other = otherObj as FirmwareType;
         if (other == null) return(false);
         // Compares IDs with ordinal string equality and ignores name, category, ports and
         // Enabled. Two null IDs count as equal.
         return(other.m_ID == m_ID);
      }

      #region Properties
      
      /// <summary>
      /// Gets the ID (e.g. "3Q").
      /// </summary>
      
		public string ID {
			get {return(m_ID); }
		}
		
      /// <summary>
      /// Gets or sets the name.
      /// </summary>
      
		public string Name  {
			get { return(m_name); }
			set { m_name = value; }
		}
		
      /// <summary>
      /// Gets or sets the category (e.g. "UDS", "XPort", etc.).
      /// </summary>
      
		public string Category {
			get { return(m_category); }
			set { m_category = value; }
		}
		
      /// <summary>
      /// Gets or sets the number of ports.
      /// </summary>
      
		public int NumPorts {
			get { return(m_nports); }
			set { m_nports = value; }
		}
		
      /// <summary>
      /// Gets or sets a value indicating whether this type is known to be working with CPR.
      /// </summary>
      
		public bool Enabled {
			get { return(m_enabled); }
			set { m_enabled = value; }
		}
		#endregion
	}

			/// <summary>
			/// List of firmware types
			/// </summary>

	[System.Runtime.InteropServices.ComVisible(false)]
	public class FirmwareTypeList: CollectionBase {
		/// <summary>
		/// Gets the firmware following the string ID.
		/// </summary>

		public FirmwareType GetFirmwareFromID(string ID)
		{
			// Linear search in insertion order using case-sensitive ordinal string.Equals, so "3e"
			// does not match "3E". A null argument matches nothing, and the method returns null.
			for (int i = 0; i < Count; i++)
				if (this[i].ID.Equals(ID)) return this[i];
			return null;
		}

		/// <summary>
		/// Gets the firmware type at the given index.
		/// </summary>

		public FirmwareType this[int index] {
			// Read-only indexer; an index outside 0 to Count-1 throws from the inner list.
			get { return((FirmwareType)InnerList[index]);}
		}
		/// <summary>
		/// Internal, so code outside this assembly cannot add entries through this method. It
		/// returns the new entry's index from the inner list.
		/// </summary>
		internal int Add(FirmwareType type)  {
			return InnerList.Add(type);
		}}
}
