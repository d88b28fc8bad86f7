/*
 * Holds one catalogue device type and the list of them. Values renders a type's properties as
 * name/text pairs, which GetModStr compares row by row with another type and IsEqual combines with
 * an ID check. BackupValues copies the current values into a private shadow instance through Copy,
 * and RestoreValues copies them back and clears Editing, so a backup must exist before edits for
 * an undo to restore anything. FirmwareTypeList wraps an untyped inner list and finds types by ID
 * with a linear search.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Lormerio.Common
{
    /// <summary>
    /// One device type of the product catalogue (PIBX), identified by its firmware ID.
    /// </summary>
    public class FirmwareType
    {
        /// <summary>
        /// Fixed at construction with no setter, so Copy and RestoreValues never change a type's
        /// ID.
        /// </summary>
        private string m_id;
        /// <summary>
        /// Shadow instance made by BackupValues; while it is null, RestoreValues only clears
        /// Editing.
        /// </summary>
        private FirmwareType m_backup;

        public FirmwareType(string id)
        {
            m_id = id;
            // Example: ID "C4" gives "Unknown(C4)"; a null or empty ID gives "Unknown".
            Name = (id != null && id.Length > 0) ? "Unknown(" + id + ")" : "Unknown";
            Category = "Unknown";
            // Defaults of one port and an empty, non-null interface list let Values' string.Join
            // and Copy's list copy work on a type built from an ID alone.
            NumberOfPorts = 1;
            Interfaces = new List<string>();
        }

        /// <summary>
        /// Chains to the ID constructor first, so the port and interface defaults still apply and
        /// only name and category are replaced.
        /// </summary>
        public FirmwareType(string id, string name, string category) : this(id)
        {
            Name = name;
            Category = category;
        }

        public string ID { get { return m_id; } }
        public string Name { get; set; }
        public string Category { get; set; }
        public string Comments { get; set; }
        public string DeviceType { get; set; }
        public string DeviceClass { get; set; }
        public string EvConfigFile { get; set; }
        public string EvFirmwareFile { get; set; }
        public int NumberOfPorts { get; set; }
        public Type Type { get; set; }
        /// <summary>
        /// Private setter: only this class replaces the list, as Copy does when it hands the target
        /// a fresh copy.
        /// </summary>
        public List<string> Interfaces { get; private set; }
        public DownLoadType DownLoadType { get; set; }
        public RecoverType RecoverType { get; set; }
        public EraseType EraseType { get; set; }
        public BaudRate FinalBaudRate { get; set; }
        public BaudRate InitialBaudRate { get; set; }
        public LoadType LoadType { get; set; }
        public StorageType StorageType { get; set; }
        public bool SerialRecovery { get; set; }
        public bool AllowUpgrade { get; set; }
        public bool AllowIPChange { get; set; }
        public bool AllowViewDetails { get; set; }
        public bool UseCIDR { get; set; }
        public bool RomCompressed { get; set; }
        public bool UseAtSign { get; set; }
        public bool UseHeader { get; set; }
        public bool AllowEraseAll { get; set; }
        public bool AllowRecoveryAllPorts { get; set; }
        public bool Editing { get; set; }

        /// <summary>
        /// Devices configured through an XML file over FTP run Evolution; the others of a known
        /// device class run CobOS.
        /// </summary>
        public string OperatingSystem
        {
            get
            {
                // A configuration file decides first, even when DeviceClass is empty; the built-in
                // E2 with "config.xml" gives "Evolution".
                if (!string.IsNullOrEmpty(EvConfigFile))
                    return "Evolution";
                return string.IsNullOrEmpty(DeviceClass) ? "Unknown" : "CobOS";
            }
        }

        /// <summary>
        /// The catalogue values as name/text pairs, the ones a save writes and a merge compares.
        /// </summary>
        private string[,] Values()
        {
            // GetModStr pairs rows of two arrays by index, so both sides must come from this same
            // method. ID, Type and Editing are not rows and never count as differences; bools and
            // enums compare as their ToString text.
            return new string[,] {
                { "Name", Name }, { "Category", Category }, { "Comments", Comments },
                { "DeviceType", DeviceType }, { "DeviceClass", DeviceClass },
                { "EvConfigFile", EvConfigFile }, { "EvFirmwareFile", EvFirmwareFile },
                { "NumberOfPorts", NumberOfPorts.ToString() }, { "Interfaces", string.Join(",", Interfaces) },
                { "SerialRecovery", SerialRecovery.ToString() }, { "LoadType", LoadType.ToString() },
                { "InitialBaudRate", InitialBaudRate.ToString() }, { "FinalBaudRate", FinalBaudRate.ToString() },
                { "UseHeader", UseHeader.ToString() }, { "AllowEraseAll", AllowEraseAll.ToString() },
                { "EraseType", EraseType.ToString() }, { "DownLoadType", DownLoadType.ToString() },
                { "StorageType", StorageType.ToString() }, { "RecoverType", RecoverType.ToString() },
                { "UseAtSign", UseAtSign.ToString() }, { "RomCompressed", RomCompressed.ToString() },
                { "AllowRecoveryAllPorts", AllowRecoveryAllPorts.ToString() },
                { "AllowUpgrade", AllowUpgrade.ToString() }, { "AllowIPChange", AllowIPChange.ToString() },
                { "AllowViewDetails", AllowViewDetails.ToString() }, { "UseCIDR", UseCIDR.ToString() } };
        }

        public bool IsEqual(FirmwareType ft)
        {
            // The ID is checked here because Values leaves it out; a null argument throws.
            return ft.ID == ID && GetModStr(ft).Length == 0;
        }

        /// <summary>
        /// One line for each value that differs: "    Name: 'old' -> 'new'".
        /// </summary>
        public string GetModStr(FirmwareType ft)
        {
            string[,] mine = Values(), theirs = ft.Values();
            string str = "";
            for (int i = 0; i < mine.GetLength(0); i++)
            {
                // Null and empty text count as equal, so null against "" adds no line. Example:
                // ports 1 against 4 adds "    NumberOfPorts: '1' -> '4'\n".
                if ((mine[i, 1] ?? "") != (theirs[i, 1] ?? ""))
                    str += string.Format("    {0}: '{1}' -> '{2}'\n", mine[i, 0], mine[i, 1], theirs[i, 1]);
            }
            return str;
        }

        /// <summary>
        /// Copies this type's values into the target.
        /// </summary>
        public void Copy(FirmwareType target)
        {
            target.Name = Name; target.Category = Category; target.Comments = Comments;
            target.DeviceType = DeviceType; target.DeviceClass = DeviceClass;
            target.EvConfigFile = EvConfigFile; target.EvFirmwareFile = EvFirmwareFile;
            target.NumberOfPorts = NumberOfPorts; target.Type = Type;
            // The target gets its own interface list, so a later change to one list does not show
            // in the other; Editing is not copied.
            target.Interfaces = new List<string>(Interfaces);
            target.DownLoadType = DownLoadType; target.RecoverType = RecoverType; target.EraseType = EraseType;
            target.FinalBaudRate = FinalBaudRate; target.InitialBaudRate = InitialBaudRate;
            target.LoadType = LoadType; target.StorageType = StorageType;
            target.SerialRecovery = SerialRecovery; target.AllowUpgrade = AllowUpgrade;
            target.AllowIPChange = AllowIPChange; target.AllowViewDetails = AllowViewDetails;
            target.UseCIDR = UseCIDR; target.RomCompressed = RomCompressed; target.UseAtSign = UseAtSign;
            target.UseHeader = UseHeader; target.AllowEraseAll = AllowEraseAll;
            target.AllowRecoveryAllPorts = AllowRecoveryAllPorts;
        }

        /// <summary>
        /// Keeps the values as read or saved, so that an edit can be undone.
        /// </summary>
        public void BackupValues()
        {
            // Built from the same ID so the shadow passes IsEqual's ID check; each call replaces
            // the previous backup.
            m_backup = new FirmwareType(m_id);
            Copy(m_backup);
        }

        public void RestoreValues()
        {
            if (m_backup != null)
                m_backup.Copy(this);
            // Cleared even when no backup exists, so the type no longer counts as edited.
            Editing = false;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// The device types of a catalogue.
    /// </summary>
    public class FirmwareTypeList : CollectionBase
    {
        public FirmwareType this[int index]
        {
            // Read-only indexer; the cast is needed because the inner list is untyped.
            get { return (FirmwareType)InnerList[index]; }
        }

        public int Add(FirmwareType type)
        {
            // Returns the new entry's index; a type whose ID is already present is added again.
            return InnerList.Add(type);
        }

        public void Remove(FirmwareType type)
        {
            // Equals is not overridden here, so this removes the first entry that is the same
            // object.
            InnerList.Remove(type);
        }

        /// <summary>
        /// The first type with this ID, or null.
        /// </summary>
        public FirmwareType GetFirmwareFromID(string id)
        {
            foreach (FirmwareType ft in InnerList)
            {
                // Plain string equality; when IDs repeat, the earliest entry wins.
                if (ft.ID == id)
                    return ft;
            }
            return null;
        }

        public string GetNameFromID(string id)
        {
            FirmwareType ft = GetFirmwareFromID(id);
            // Null for an unknown ID, not the "Unknown(...)" name a new FirmwareType would show.
            return ft == null ? null : ft.Name;
        }
    }
}
