namespace Zenveza.Api.LicenseManager
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// Zenveza license
    /// </summary>
    [Serializable]
    public sealed class ZenvezaLicense
    {
        /// <summary>
        /// Is a free license
        /// </summary>
        [XmlIgnore]
        public Boolean Free { get; set; }

        /// <summary>
        /// License version
        /// </summary>
        public decimal? Version { get; set; }

        /// <summary>
        /// Company name to who the license was issued
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// Process native format only, don't use WM or WM only
        /// </summary>
        public bool NativeFormatOnly { get; set; }

        /// <summary>
        /// Single location in .ARchive, no subfolders or archives
        /// </summary>
        public bool SingleLocation { get; set; }

        /// <summary>
        /// Is support of import template supported
        /// </summary>
        public bool ImportTemplateSupported { get; set; }

        /// <summary>
        /// Is the license a trial license
        /// </summary>
        public bool Trial { get; set; }

        /// <summary>
        /// From date
        /// </summary>
        public DateTime ValidFrom { get; set; }

        /// <summary>
        /// Valid until date
        /// </summary>
        public DateTime? ValidUntil { get; set; }

        /// <summary>
        /// License created date
        /// </summary>
        public DateTime LicenseCreated { get; set; }

        /// <summary>
        /// Key used to encrypt/decrypt the license
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Load license from string
        /// </summary>
        /// <param name="licenseString"></param>
        /// <returns></returns>
        public static ZenvezaLicense Load(string licenseString)
        {
            // Any deserialization failure becomes an ArgumentException with the original as its
            // inner exception. Free is XmlIgnore, so a loaded licence always has it false.
            try
            {
                var state = XmlUtils.XmlDeserialize<ZenvezaLicense>(licenseString);
                return state;
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Not a valid license", nameof(licenseString), ex);
            }
        }

        /// <summary>
        /// ToString without the key
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The default form leaves out Key.
            return this.ToString(false);
        }

        /// <summary>
        /// ToString with option to ommit the key
        /// </summary>
        /// <param name="inclKey"></param>
        /// <returns></returns>
        public string ToString(bool inclKey)
        {
            // Key is cleared only for the serialization call. The finally block restores it even
            // when serialization throws. A null Key is left out of the XML.
            string backup = this.Key;
            try
            {
                if (!inclKey)
                {
                    this.Key = null;
                }
                return XmlUtils.XmlSerialize(this);
            }
            finally
            {
                this.Key = backup;
            }
        }
    }
}
