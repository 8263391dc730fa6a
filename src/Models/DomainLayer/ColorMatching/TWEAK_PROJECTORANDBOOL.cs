#pragma warning disable 1591

namespace MultiProjectionAutoAlignment.Models.DomainLayer.ColorMatching
{
    using System;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [Serializable]
    public class TWEAK_PROJECTORANDBOOL
    {
        /// <remarks/>
        [XmlAttribute()]
        public byte NO { get; set; }

        /// <remarks/>
        [XmlText()]
        public bool IsTarget { get; set; }
    }
}

#pragma warning restore 1591
