public static class DialogManager
{
    // How a dialogue line's text box is shown (DialogData.m_DiaplayType).
    public enum DISPLAY_TYPE
    {
        NORMAL
    }
}
