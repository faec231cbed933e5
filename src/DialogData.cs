/// <summary>
/// Settings for one line of dialog: sound, duration, speaker icon, name, text, display type, and
/// the font size, shadow and outline for name and content.
/// </summary>
public class DialogData
{
    public string m_SoundFilePath;
    public float m_Duration;
    public string m_HeadIcon;
    public string m_Name;
    public string m_Content;
    public DialogManager.DISPLAY_TYPE m_DiaplayType;//文本框显示类型,覆盖所有设置。
    
    public int m_ContentFontSize;
    public int m_NameFontSize;
    public bool m_ContentShadow;
    public bool m_NameShadow;
    public bool m_ContentOutline;
    public bool m_NameOutline;
}
