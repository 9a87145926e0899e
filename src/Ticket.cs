using System;
using System.Globalization;
using CookComputing.XmlRpc;

namespace Brirera.Trac
{
    /// <summary>
    /// Ticket class.
    /// </summary>
    public class Ticket
    {
        /// <summary>
        /// Private attributes storage.
        /// </summary>
        private XmlRpcStruct _attributes;

        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        /// <value>Value Id.</value>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the Created.
        /// </summary>
        /// <value>Value Created.</value>
        public DateTime Created { get; set; }

        /// <summary>
        /// Gets or sets the LastModified.
        /// </summary>
        /// <value>Value LastModified.</value>
        public DateTime LastModified { get; set; }

        /// <summary>
        /// Gets or sets the Attributes.
        /// </summary>
        /// <value>Value Attributes.</value>
        public XmlRpcStruct Attributes
        {
            get
            {
                // The table is created on first access, so GetAttribute and SetAttribute never see
                // a null table. Assigning null resets it to empty on the next read.
                if (_attributes == null)
                {
                    _attributes = new XmlRpcStruct();
                }

                return _attributes;
            }

            set
            {
                _attributes = value;
            }
        }

        /// <summary>
        /// Gets or sets the cc value.
        /// </summary>
        public string Cc
        {
            // Each string property reads and writes one entry of Attributes by its field name. A
            // field absent from the ticket reads as null.
            get { return GetAttribute("cc"); }
            set { SetAttribute("cc", value); }
        }

        /// <summary>
        /// Gets or sets the keywords values.
        /// </summary>
        public string Keywords
        {
            get { return GetAttribute("keywords"); }
            set { SetAttribute("keywords", value); }
        }

        /// <summary>
        /// Gets or sets the status value.
        /// </summary>
        public string Status
        {
            get { return GetAttribute("status"); }
            set { SetAttribute("status", value); }
        }

        /// <summary>
        /// Gets or sets the type value.
        /// </summary>
        public string Type
        {
            get { return GetAttribute("type"); }
            set { SetAttribute("type", value); }
        }

        /// <summary>
        /// Gets or sets the owner value.
        /// </summary>
        public string Owner
        {
            get { return GetAttribute("owner"); }
            set { SetAttribute("owner", value); }
        }

        /// <summary>
        /// Gets or sets the version value.
        /// </summary>
        public string Version
        {
            get { return GetAttribute("version"); }
            set { SetAttribute("version", value); }
        }

        /// <summary>
        /// Gets or sets the resolution value.
        /// </summary>
        public string Resolution
        {
            get { return GetAttribute("resolution"); }
            set { SetAttribute("resolution", value); }
        }

        /// <summary>
        /// Gets or sets the reporter value.
        /// </summary>
        public string Reporter
        {
            get { return GetAttribute("reporter"); }
            set { SetAttribute("reporter", value); }
        }

        /// <summary>
        /// Gets or sets the milestone value.
        /// </summary>
        public string Milestone
        {
            get { return GetAttribute("milestone"); }
            set { SetAttribute("milestone", value); }
        }

        /// <summary>
        /// Gets or sets the component value.
        /// </summary>
        public string Component
        {
            get { return GetAttribute("component"); }
            set { SetAttribute("component", value); }
        }

        /// <summary>
        /// Gets or sets the summary value.
        /// </summary>
        public string Summary
        {
            get { return GetAttribute("summary"); }
            set { SetAttribute("summary", value); }
        }

        /// <summary>
        /// Gets or sets the description value.
        /// </summary>
        public string Description
        {
            get { return GetAttribute("description"); }
            set { SetAttribute("description", value); }
        }

        /// <summary>
        /// Gets or sets the priority value.
        /// </summary>
        public string Priority
        {
            get { return GetAttribute("priority"); }
            set { SetAttribute("priority", value); }
        }

        /// <summary>
        /// Gets or sets the sunprio value.
        /// </summary>
        public string SunPrio
        {
            // This reads the businessvalue field and never returns null: a missing field gives an
            // empty string.
            get { return GetAttribute("businessvalue") ?? string.Empty; }
            set { SetAttribute("businessvalue", value); }
        }

        /// <summary>
        /// Gets or sets the rank value.
        /// </summary>
        public string Rank
        {
            get { return GetAttribute("rank"); }
            set { SetAttribute("rank", value); }
        }

        /// <summary>
        /// Gets or sets the estimation value.
        /// </summary>
        public double Estimation 
        { 
            get 
            { 
                // A missing field, or text that does not parse, gives 0.0, because TryParse sets
                // the result to zero on failure.
                string attribute = GetAttribute("estimatedhours");
                if (attribute == null)
                {
                    return 0.0d;
                }

                double result = 0.0d;

                // Commas become points, so values written with either decimal separator parse:
                // "2,5" and "2.5" both read as 2.5.
                string normalized = attribute.Replace(',', '.');
                double.TryParse(normalized, NumberStyles.Float, CultureInfo.InvariantCulture, out result);

                return result;
            }

            set 
            { 
                // This formats with the invariant culture, so 2.5 is stored as "2.5" on any machine.
                SetAttribute("estimatedhours", value.ToString(CultureInfo.InvariantCulture)); 
            }
        }

        /// <summary>
        /// Gets an attribute by name.
        /// The attribute value could be null.
        /// </summary>
        /// <param name="name">The attribut name.</param>
        /// <returns>The attribut value.</returns>
        private string GetAttribute(string name)
        {
            // Null is returned only when the key is absent. Convert.ToString turns non-string
            // values such as numbers into text, and a stored null into an empty string.
            if (Attributes.Contains(name))
            {
                return Convert.ToString(Attributes[name]);
            }

            return null;
        }

        /// <summary>
        /// Sets an attribute by name.
        /// </summary>
        /// <param name="name">The attribut name.</param>
        /// <param name="value">The attribute value.</param>
        private void SetAttribute(string name, string value)
        {
            // Add throws on a key that is already present, so an existing key is overwritten
            // through the indexer instead.
            if (Attributes.Contains(name))
            {
                Attributes[name] = value;
            }
            else
            {
                Attributes.Add(name, value);
            }
        }
    }
}
