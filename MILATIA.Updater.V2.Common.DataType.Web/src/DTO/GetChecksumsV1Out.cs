/*
 * Carries checksum records keyed by data path. The dictionary is marked XmlIgnore because
 * XmlSerializer cannot handle dictionaries, so checksumsArray exposes the same data as an array
 * that is flattened on read and rebuilt on write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace MILATIA.Updater.V2.Common.DataType.Web.DTO
{
    [Serializable]
    public class GetChecksumsV1Out
    {
        [NonSerialized]
        Dictionary<string, ChecksumInfo> checksums = null;

        [XmlIgnore]
        public Dictionary<string, ChecksumInfo> Checksums
        {
            get
            {
                return checksums;
            }
            set
            {
                this.checksums = value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ChecksumInfo[] checksumsArray
        {
            get
            {
                // An empty or null dictionary comes back as null, not as an empty array.
                if (this.checksums != null && this.checksums.Count > 0)
                {
                    ChecksumInfo[] checksumsArray = new ChecksumInfo[this.checksums.Count];
                    int next = 0;
                    foreach (ChecksumInfo checksumInfo in this.checksums.Values)
                    {
                        checksumsArray[next++] = checksumInfo;
                    }
                    return checksumsArray;
                }
                return null;
            }
            set
            {
                // Always replaces the dictionary, so a null or empty array leaves an empty
                // dictionary. A duplicate DataPath in the array throws.
                this.checksums = new Dictionary<string, ChecksumInfo>();
                if (value != null && value.Length > 0)
                {
                    foreach (ChecksumInfo checksumInfo in value)
                    {
                        this.checksums.Add(checksumInfo.DataPath, checksumInfo);
                    }
                }
            }
        }
    }
}
