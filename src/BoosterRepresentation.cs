using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A booster's icon and a count; a booster not enabled shows its grey icon.
/// </summary>
public class BoosterRepresentation : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI count;

    public void Init(IBooster booster, int count, bool enabled)
    {
        icon.sprite = enabled ? booster.icon : booster.grayScaleIcon;
        this.count.SetText(count.ToString());
    }
}
