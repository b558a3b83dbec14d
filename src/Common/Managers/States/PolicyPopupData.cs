namespace Common.Managers.States
{
    /// <summary>
    /// One policy to accept. The popup shows the translation of messageKey, or defaultText.
    /// </summary>
    public class PolicyPopupData
    {
        public int popupId;
        public bool showCheckbox;
        public string url;
        public string messageKey;
        public string defaultText;
        public string context;
    }
}
