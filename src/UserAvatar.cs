/*
 * Shows a user's avatar on an Image, for the current user when currentUser is set and otherwise
 * for the given Facebook ID. Refresh runs on enable and on each ItemCounter.refresh. It shows
 * defaultPicture until Online supplies a sprite through Callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Yurowm.GameCore;

[RequireComponent(typeof(Image))]
public class UserAvatar : MonoBehaviour {

    public Sprite defaultPicture;
    private Image image;

    public bool currentUser = false;
    public string facebookUserID = string.Empty;

    void OnEnable()
    {
        Refresh();
    }

    public void Refresh()
    {
        if (!gameObject)
            return;
        if (!image)
        {
            image = GetComponent<Image>();
            // Subscribed once, on first lookup of the Image. OnDestroy unsubscribes.
            ItemCounter.refresh += Refresh;
        }
        image.sprite = MonoBehaviourAssistant<Online>.main.GetOrOrderAvatar(id, Callback) ?? defaultPicture;
    }

    private void OnDestroy()
    {
        ItemCounter.refresh -= Refresh;
    }

    private string id
    {
        get
        {
            return currentUser ? "ME" : facebookUserID;
        }
    }

    void Callback(string id, Sprite avatar)
    {
        // Callbacks for other IDs are ignored. A matching one unsubscribes from onAvatarDownloaded
        // and sets the sprite only if the component and image still exist.
        if(id == this.id) {
            MonoBehaviourAssistant<Online>.main.onAvatarDownloaded -= Callback;
            if(this && image)
                image.sprite = avatar;
        }
    }
}
