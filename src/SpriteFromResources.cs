using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads a sprite by Resources path into an Image with a tint, either on Awake when atStart is set
/// or on demand. It frees the sprite on destroy.
/// </summary>
public class SpriteFromResources : MonoBehaviour
{
    public string pathToResource;
    public Image image;
    private Sprite sprite;

    public bool atStart;

    public Color color = Color.white;

    void Awake()
    {
        if (atStart == false)
            return;

        Load();
    }

    public void Load()
    {
        image.gameObject.SetActive(true);
        sprite = Resources.Load<Sprite>(pathToResource);
        image.sprite = sprite;
        image.color = color;
    }

    public void Unload()
    {
        // Cleared before unloading, so the Image holds no reference to the freed asset.
        image.sprite = null;
        Resources.UnloadAsset(sprite);
        Resources.UnloadUnusedAssets();
    }

    private void OnDestroy()
    {
        Unload();
    }
}
