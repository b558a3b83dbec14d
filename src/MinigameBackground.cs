/*
 * Switches the minigame backdrop between normal and special looks: background sprite, floor
 * texture and glow color, plus whether the floor shows.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Managers;

public class MinigameBackground : MonoBehaviour {

    public Image backgroundColor;
    public GameObject floor;
    public RawImage floorMain;
    public Sprite colorNormal;
    public Sprite colorSpecial;
    public Texture floorNormal;
    public Texture floorSpecial;
    public Material glowMaterial;


    public void Init(bool showFloor, bool special) {
        floor.SetActive(showFloor);
        backgroundColor.sprite = special ? colorSpecial : colorNormal;
        floorMain.texture = special ? floorSpecial : floorNormal;
        // The color goes on the shared material, so every renderer using glowMaterial changes too.
        glowMaterial.SetColor("_TileColor", Manager.Get<ColorManager>().GetColorForName(special ? "glowSpecial" : "glowNormal"));
    }
}
