/*
 * Builds a sandwich piece whose icon comes from a graphic-version object, each child of which is a
 * layer object that starts hidden. Setup reads the layer and sprite values from slot content,
 * builds the layer objects, then reveals them. Each layer change reveals more of them, from the
 * last index down, playing any effect they hold.
 */
using System.Collections;
using UnityEngine;

public class Flower : Sandwich
{
    #region SandwichUpdator
    public override void LateChangeGraphicVersion(int idx = -1)
    {
        // An idx of -1 falls back to graphicSet, so setup must assign graphicSet before calling
        // this.
        var versionObj = Common.Managers.Manager.Get<GraphicVersionManager>()
            .GetSandwichVersion(idx == -1 ? graphicSet : idx);
        versionObj.transform.SetParent(iconObject.transform);
        versionObj.transform.localPosition = Vector3.zero;
        versionObj.transform.localScale = Vector3.one;

        layerObjects = new GameObject[versionObj.transform.childCount];
        for (int i = 0; i < layerObjects.Length; i++)
        {
            layerObjects[i] = versionObj.transform.GetChild(i).gameObject;
            layerObjects[i].SetActive(false);
        }
    }

    #endregion

    #region Sandwich
    public override void OnSetupByContentInfo(Slot slot, SlotContent info)
    {
        layer = info["layer"].Int;
        graphicSet = info[ "sprite" ].Int;

        LateChangeGraphicVersion();
        OnChangeLayer(layer);
    }

    public override void OnChangeLayer(int layer)
    {
        sound.Play("LayerDown");
        animator.Play("LayerDown");

        // With three children and layer 2, indexes 2 and 1 become active while index 0 stays
        // hidden; a layer of 0 or 1 reveals all.
        for (int i = layerObjects.Length - 1; i >= Mathf.Max(layer - 1, 0); --i)
        {
            // Objects that are already active are skipped, so their effects do not replay.
            if (layerObjects[i].IsActive() == false)
            {
                var effect = layerObjects[i].GetComponentInChildren<IEffect>(true);
                if(effect)
                {
                    effect.gameObject.SetActive(true);
                    // Detaching moves the effect to the scene root before it plays.
                    effect.transform.SetParent(null);
                    effect.Play();
                }

                layerObjects[i].SetActive(true);
            }
        }
    }

	public override IEnumerator Destroying()
	{
		yield break;
	}

	/// <summary>
	/// This count is fixed at 3, whatever number of children the version object has.
	/// </summary>
	public override int GetLayerCount()
    {
        return 3;
    }
    #endregion
}
