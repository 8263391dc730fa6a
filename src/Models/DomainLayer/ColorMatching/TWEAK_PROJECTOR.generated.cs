#pragma warning disable 1591

namespace MultiProjectionAutoAlignment.Models.DomainLayer.ColorMatching
{
    using System;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [Serializable]
    public class TWEAK_PROJECTOR
    {
        /// <remarks/>
        public decimal VERSION { get; set; }
    
        /// <remarks/>
        public int PROJECTOR_NUMBER { get; set; }
    
        /// <remarks/>
        public int TWEAK_NUMBER { get; set; }
    
        /// <remarks/>
        public TWEAK_PROJECTORINPUT INPUT { get; set; }
    
        /// <remarks/>
        public TWEAK_PROJECTOROUTPUT OUTPUT { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [Serializable]
    public class TWEAK_PROJECTORINPUT
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("PROJECTOR", IsNullable=false)]
        public TWEAK_PROJECTORANDBOOL[] TWEAK_TARGET { get; set; }
    
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("PROJECTOR", IsNullable=false)]
        public TWEAK_PROJECTORANDFILEPATH[] PARAMETERS { get; set; }
    
        /// <remarks/>
        public string ENGINE_FILE { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [Serializable]
    public class TWEAK_PROJECTOROUTPUT
    {
        /// <remarks/>
        public string LOG { get; set; }
    
        /// <remarks/>
        public string PROGRESS { get; set; }
    
        /// <remarks/>
        public TWEAK_PROJECTOROUTPUTLUT3D LUT3D { get; set; }
    
        /// <remarks/>
        public TWEAK_PROJECTOROUTPUTGAIN GAIN { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [Serializable]
    public class TWEAK_PROJECTOROUTPUTLUT3D
    {
        /// <remarks/>
        public TWEAK_PROJECTORANDFILEPATH PROJECTOR { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [Serializable]
    public class TWEAK_PROJECTOROUTPUTGAIN
    {
        /// <remarks/>
        public TWEAK_PROJECTORANDFILEPATH PROJECTOR { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [Serializable]
    public class TWEAK_PROJECTORANDFILEPATH
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte NO { get; set; }
    
        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string FilePath { get; set; }
    }
}

#pragma warning restore 1591
