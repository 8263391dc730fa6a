/// <summary>
/// XML-serialization type for one camera element: the repeated BLACK and WHITE child elements are
/// read into arrays, and the NO attribute into a byte, limiting it to 0 through 255.
/// </summary>
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class DETECT_PROJECTORINPUTIMAGESCAMERA
{
    [System.Xml.Serialization.XmlElementAttribute("BLACK")]
    public DETECT_PROJECTORINPUTIMAGESCAMERABLACK[] BLACK
    {
        get;
        set;
    }

    [System.Xml.Serialization.XmlElementAttribute("WHITE")]
    public DETECT_PROJECTORINPUTIMAGESCAMERAWHITE[] WHITE
    {
        get;
        set;
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public byte NO
    {
        get;
        set;
    }
}
