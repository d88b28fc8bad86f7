/*
 * Holds the PIB-level settings (version, code, logos and icons for two applications, flags,
 * comments and download location) and offers value comparison, copying and a snapshot. IsEqual and
 * Copy cover the same fields, except that Copy also carries the extended version and last-modified
 * text; neither touches the PibPath value or the application. BackupValues and RestoreValues save
 * and bring back exactly the fields Copy sets, through the parallel _save members.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using System.Drawing;
using System.Drawing.Imaging;


namespace Lormerio.Common
{
    public class PibInfo
    {
        private string m_version;
        private string m_extendedVersion;
        private string m_lastmodified;
        private string m_pibCode;
        private Image m_diLogo;
        private Image m_diIcon;
        private Image m_cprLogo;
        private Image m_cprIcon;
        private string m_extraTitle;
        private bool m_ignoreLegacy;
        private bool m_ignoreUnknowns;
        private string m_comments;
        private bool m_allowDiBrowse;
        private string m_pibDownloadFile;
        /// <summary>
        /// Not compared, copied or backed up; only the PibPath property reads and writes it.
        /// </summary>
        private string m_pibxPath;

        /// <summary>
        /// Snapshot fields filled by BackupValues; before any backup the strings and images are
        /// null and the flags false, and RestoreValues would copy those defaults back.
        /// </summary>
        private string m_version_save;
        private string m_extendedVersion_save;
        private string m_lastmodified_save;
        private string m_pibCode_save;
        private Image m_diLogo_save;
        private Image m_diIcon_save;
        private Image m_cprLogo_save;
        private Image m_cprIcon_save;
        private string m_extraTitle_save;
        private bool m_ignoreLegacy_save;
        private bool m_ignoreUnknowns_save;
        private string m_comments_save;
        private bool m_allowDiBrowse_save;
        private string m_pibDownloadFile_save;

        /// <summary>
        /// Chooses which logo and icon pair AppLogo and AppIcon use.
        /// </summary>
        private LtxApplication m_app;

        /// <summary>
        /// A new instance has empty strings, no images and AllowDiBrowse true, so two fresh
        /// instances compare equal through IsEqual.
        /// </summary>
        public PibInfo(LtxApplication app)
        {
            m_app = app;
            m_version = "";
            m_extendedVersion = "";
            m_lastmodified = "";
            m_pibCode = "";
            m_diLogo = null;
            m_diIcon = null;
            m_cprLogo = null;
            m_cprIcon = null;
            m_extraTitle = "";
            m_ignoreLegacy = false;
            m_ignoreUnknowns = false;
            m_comments = "";
            m_allowDiBrowse = true;
            m_pibDownloadFile = "";
            m_pibxPath = "";
        }
        /// <summary>
        /// Instances that differ only in extended version, last-modified text, PibPath or App count
        /// as equal. A null pi throws NullReferenceException on the first field access.
        /// </summary>
        public bool IsEqual(PibInfo pi)
        {
            if (pi.m_version == m_version &&
                pi.m_pibCode == m_pibCode &&
                ImagesEqual(pi.m_diLogo , m_diLogo) &&
                ImagesEqual(pi.m_diIcon , m_diIcon) &&
                ImagesEqual(pi.m_cprLogo , m_cprLogo) &&
                ImagesEqual(pi.m_cprIcon, m_cprIcon) &&
                pi.m_extraTitle == m_extraTitle &&
                pi.m_ignoreLegacy == m_ignoreLegacy &&
                pi.m_ignoreUnknowns == m_ignoreUnknowns &&
                pi.m_comments == m_comments &&
                pi.m_allowDiBrowse == m_allowDiBrowse &&
                pi.m_pibDownloadFile == m_pibDownloadFile)
                return true;
            return false;
        }
        /// <summary>
        /// Two nulls are equal and one null is not. Otherwise both images are encoded as GIF and
        /// the byte arrays compared, so equality is judged on that encoding rather than on the
        /// bitmaps in memory. Any exception during encoding makes the result false.
        /// </summary>
        private bool ImagesEqual (Image img1 , Image img2)
        {
            try
            {
                if (img1 == null && img2 == null)
                    return true;

                if (img1 == null && img2 != null || img1 != null && img2 == null)
                    return false;

                byte[] b1 = ImageToByteArray(img1);
                byte[] b2 = ImageToByteArray(img2);

                if (b1.Length != b2.Length)
                    return false;

                for (int i = 0; i < b1.Length; i++)
                {
                    if (b1[i] != b2[i])
                        return false;
                }
                return true;
            }
            catch{}
            return false;
        }
        /// <summary>
        /// Encodes the image as GIF into a memory stream and returns the bytes, which ImagesEqual
        /// compares.
        /// </summary>
        private byte[] ImageToByteArray(Image imageIn)
        {
            MemoryStream ms = new MemoryStream();
            imageIn.Save(ms,System.Drawing.Imaging.ImageFormat.Gif);
            return  ms.ToArray();
        }
        /// <summary>
        /// Copies from this instance into pi, the target, so a.Copy(b) overwrites b. The images are
        /// assigned by reference, so both instances then share the same Image objects.
        /// </summary>
        public void Copy (PibInfo pi)
        {
            pi.m_version = m_version;
            pi.m_extendedVersion = m_extendedVersion;
            pi.m_lastmodified = m_lastmodified;
            pi.m_pibCode = m_pibCode;
            pi.m_diLogo = m_diLogo;
            pi.m_diIcon = m_diIcon;
            pi.m_cprLogo = m_cprLogo;
            pi.m_cprIcon = m_cprIcon;
            pi.m_extraTitle = m_extraTitle;
            pi.m_ignoreLegacy = m_ignoreLegacy;
            pi.m_ignoreUnknowns = m_ignoreUnknowns ;
            pi.m_comments = m_comments;
            pi.m_allowDiBrowse = m_allowDiBrowse;
            pi.m_pibDownloadFile = m_pibDownloadFile;
        }
        public LtxApplication App
        {
            set { m_app = value; }
            get { return m_app; }
        }
        public string Version
        {
            set {m_version = value;}
            get {return m_version;}
        }
        public string ExtendedVersion
        {
            set { m_extendedVersion = value; }
            get { return m_extendedVersion; }
        }
        public string LastModified
        {
            set {m_lastmodified = value;}
            get {return m_lastmodified;}
        }
        public string PibCode
        {
            set {m_pibCode = value;}
            get {return m_pibCode;}
        }
        /// <summary>
        /// Reads and writes the CPR pair when App is CPR and the Di pair for any other value;
        /// DiLogo, CprLogo and the like reach one pair directly.
        /// </summary>
        public Image AppLogo
        {
            set
            {
                if (m_app == LtxApplication.CPR)
                    m_cprLogo = value;
                else
                    m_diLogo = value;
            }
            get
            {
                if (m_app == LtxApplication.CPR)
                    return m_cprLogo;
                else
                    return m_diLogo;
            }
        }
        public Image DiLogo
        {
            set {m_diLogo = value;}
            get {return m_diLogo;}
        }
        public Image AppIcon
        {
            set
            {
                if (m_app == LtxApplication.CPR)
                    m_cprIcon = value;
                else
                    m_diIcon = value;
            }
            get
            {
                if (m_app == LtxApplication.CPR)
                    return m_cprIcon;
                else
                    return m_diIcon;
            }
        }
        public Image DiIcon
        {
            set {m_diIcon = value;}
            get {return m_diIcon;}
        }
        public Image CprLogo
        {
            set { m_cprLogo = value; }
            get { return m_cprLogo; }
        }
        public Image CprIcon
        {
            set { m_cprIcon = value; }
            get { return m_cprIcon; }
        }
        public string ExtraTitle
        {
            set {m_extraTitle = value;}
            get {return m_extraTitle;}
        }
        public bool IgnoreLegacy
        {
            set { m_ignoreLegacy = value; }
            get { return m_ignoreLegacy; }
        }
        public bool IgnoreUnknowns
        {
            set { m_ignoreUnknowns = value; }
            get { return m_ignoreUnknowns; }
        }
        public bool AllowDiBrowse
        {
            set {m_allowDiBrowse = value;}
            get {return m_allowDiBrowse;}
        }
        public string Comments
        {
            set { m_comments = value; }
            get { return m_comments; }
        }
        public string PibDownloadFile
        {
            set { m_pibDownloadFile = value; }
            get { return m_pibDownloadFile; }
        }
        /// <summary>
        /// Backed by m_pibxPath, which IsEqual, Copy and the backup methods all leave out.
        /// </summary>
        public string PibPath
        {
            set { m_pibxPath = value; }
            get { return m_pibxPath; }
        }
        /// <summary>
        /// Keeps a single snapshot; calling it again overwrites the earlier one.
        /// </summary>
        public void BackupValues()
        {
            m_version_save = m_version;
            m_extendedVersion_save = m_extendedVersion;
            m_lastmodified_save = m_lastmodified;
            m_pibCode_save = m_pibCode;
            m_diLogo_save = m_diLogo;
            m_diIcon_save = m_diIcon;
            m_cprLogo_save = m_cprLogo;
            m_cprIcon_save = m_cprIcon;
            m_extraTitle_save = m_extraTitle;
            m_ignoreLegacy_save = m_ignoreLegacy;
            m_ignoreUnknowns_save = m_ignoreUnknowns;
            m_comments_save = m_comments;
            m_allowDiBrowse_save = m_allowDiBrowse;
            m_pibDownloadFile_save = m_pibDownloadFile;
        }
        /// <summary>
        /// Brings back the fields saved by the last BackupValues, leaving PibPath and App as they
        /// are.
        /// </summary>
        public void RestoreValues()
        {
            m_version = m_version_save;
            m_extendedVersion = m_extendedVersion_save;
            m_lastmodified = m_lastmodified_save;
            m_pibCode = m_pibCode_save;
            m_diLogo = m_diLogo_save;
            m_diIcon = m_diIcon_save;
            m_cprLogo = m_cprLogo_save;
            m_cprIcon = m_cprIcon_save;
            m_extraTitle = m_extraTitle_save;
            m_ignoreLegacy = m_ignoreLegacy_save;
            m_ignoreUnknowns = m_ignoreUnknowns_save;
            m_comments = m_comments_save;
            m_allowDiBrowse = m_allowDiBrowse_save;
            m_pibDownloadFile = m_pibDownloadFile_save;
        }
    }
}
