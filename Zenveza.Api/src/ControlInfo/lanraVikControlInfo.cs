using System.Collections.Generic;
using System.Globalization;

namespace Zenveza.Api.ControlInfo
{
    /// <summary>
    /// Describes one placeholder (Word content control) of a template. Every property lives in
    /// Properties, keyed by its name, so that the XML form and the flattened template carry all of
    /// them alike; the typed members read and write that dictionary.
    /// </summary>
    public class lanraVikControlInfo
    {
        public lanraVikControlInfo(lanraVikControlType controlType, string id)
        {
            ControlType = controlType;
            Properties = new Dictionary<string, string>();
            Id = id;
        }

        public lanraVikControlType ControlType { get; private set; }

        public Dictionary<string, string> Properties { get; private set; }

        /// <summary>
        /// Word's id of the content control (unsigned, as text)
        /// </summary>
        public string Id
        {
            get { return GetProperty("id"); }
            set { SetProperty("id", value); }
        }

        public string Label
        {
            get { return GetProperty("label"); }
            set { SetProperty("label", value); }
        }

        /// <summary>
        /// The tag put on the content control; it identifies the info, so it is the Id.
        /// </summary>
        public string TagName
        {
            get { return Id; }
        }

        /// <summary>
        /// The query of the placeholder
        /// </summary>
        public string Path
        {
            get { return GetProperty("path"); }
            set { SetProperty("path", value); }
        }

        /// <summary>
        /// True when Path is in the simple name syntax, false for XPath. Stored as "1" or "0".
        /// </summary>
        public bool SimplePath
        {
            get { return GetFlag("simplePath"); }
            set { SetFlag("simplePath", value); }
        }

        public virtual void InitDefaults()
        {
            SimplePath = false;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", Label, ControlType);
        }

        protected string GetProperty(string name)
        {
            string value;
            return Properties.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// A null value removes the property.
        /// </summary>
        protected void SetProperty(string name, string value)
        {
            if (value == null)
                Properties.Remove(name);
            else
                Properties[name] = value;
        }

        protected bool GetFlag(string name)
        {
            return GetProperty(name) == "1";
        }

        protected void SetFlag(string name, bool value)
        {
            SetProperty(name, value ? "1" : "0");
        }

        protected int GetNumber(string name)
        {
            int value;
            return int.TryParse(GetProperty(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        protected void SetNumber(string name, int value)
        {
            SetProperty(name, value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
