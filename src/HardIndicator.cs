/*
 * Shows the hard-level marker, tinted with the "hard" color, when the current minigame design's
 * upper-cased name is listed as hard; with no design the marker is hidden.
 */
using Common.Managers;
using UnityEngine;
using UnityEngine.UI;

public class HardIndicator : MonoBehaviour {

    public GameObject indicator;
    public Image indiactorImage;
    public Image lightingImage;

    public void Init() {

        LevelDesign design = Manager.Get<MinigameManager>().GetDesign();
        if (design != null){
            var isHard = Manager.Get<ModelManager>().levels.IsLevelHard(design.name.ToUpper());
            indicator.gameObject.SetActive(isHard);
            indiactorImage.color = Manager.Get<ColorManager>().GetColorForName("hard");
        }
        else {
            indicator.gameObject.SetActive(false);
        }
    }
}
