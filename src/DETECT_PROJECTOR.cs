/// <summary>
/// The colour engine's detection input: per projector number (CAMERA), the white and black camera
/// pictures; STACK tells the engine that the projectors share one picture area. The engine writes
/// the labels (Label{NO}.tif) into OUTPUT/LABEL.
/// </summary>
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
public class DETECT_PROJECTOR
{
    public decimal VERSION { get; set; }

    public int PROJECTOR_NUMBER { get; set; }

    public bool STACK { get; set; }

    public DETECT_PROJECTORINPUT INPUT { get; set; }

    public DETECT_PROJECTOROUTPUT OUTPUT { get; set; }
}

[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class DETECT_PROJECTORINPUT
{
    [System.Xml.Serialization.XmlArrayItemAttribute("CAMERA", IsNullable = false)]
    public DETECT_PROJECTORINPUTIMAGESCAMERA[] IMAGES { get; set; }
}

[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class DETECT_PROJECTOROUTPUT
{
    public string LABEL { get; set; }
}

/// <summary>
/// The picture path of one capture with the projector white.
/// </summary>
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class DETECT_PROJECTORINPUTIMAGESCAMERAWHITE
{
    [System.Xml.Serialization.XmlTextAttribute()]
    public string FilePath { get; set; }
}

/// <summary>
/// The picture path of one capture with the projector black.
/// </summary>
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class DETECT_PROJECTORINPUTIMAGESCAMERABLACK
{
    [System.Xml.Serialization.XmlTextAttribute()]
    public string FilePath { get; set; }
}
