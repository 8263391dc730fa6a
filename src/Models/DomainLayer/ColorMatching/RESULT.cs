#pragma warning disable 1591

namespace MultiProjectionAutoAlignment.Models.DomainLayer.ColorMatching
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// The colour engine's result file: whether the run can go on, and its messages in each language.
    /// </summary>
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [System.ComponentModel.DesignerCategory("code")]
    [Serializable]
    public class RESULT
    {
        /// <remarks/>
        public bool CAN_CONTINUE { get; set; }

        /// <remarks/>
        [XmlArrayItem("MESSAGE", IsNullable = false)]
        public RESULTMESSAGE[] MESSAGES { get; set; }
    }

    /// <summary>
    /// One message of the colour engine; TYPE is "Warning" or "Error".
    /// </summary>
    [XmlType(AnonymousType = true)]
    [System.ComponentModel.DesignerCategory("code")]
    [Serializable]
    public class RESULTMESSAGE
    {
        /// <remarks/>
        public string TYPE { get; set; }

        /// <remarks/>
        public string ID { get; set; }

        /// <remarks/>
        public string FUNC { get; set; }

        /// <remarks/>
        public int LINE { get; set; }

        /// <remarks/>
        public string JAPANESE { get; set; }

        /// <remarks/>
        public string ENGLISH { get; set; }

        /// <remarks/>
        public string CHINESE { get; set; }
    }
}

#pragma warning restore 1591
