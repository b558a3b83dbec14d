/*
 * Renders chosen objects through a fixed set of cameras, one slot per camera, by parenting each
 * object to its camera and enabling that camera. GetTexture exposes each camera's active texture,
 * and Awake sizes the slot array to match the cameras.
 */
using System;
using Common.Utils;
using UnityEngine;

public class ItemsRender : MonoBehaviourSingleton<ItemsRender> {
	public Camera[] cameras;

	public GameObject[] placedItems;

	public void Awake () {
		this.placedItems = new GameObject[this.cameras.Length];
	}

	public void DisableAll () {
		Array.ForEach<Camera> (this.cameras, delegate (Camera camera) {
			camera.enabled = false;
		});
		Array.ForEach<GameObject> (this.placedItems, delegate (GameObject item) {
			DestroyUtil.DestroyIfNotNull (item);
		});
	}

	public RenderTexture GetTexture (int i) {
		if (i >= this.cameras.Length) {
			return null;
		}
		return this.cameras[i].activeTexture;
	}

	/// <summary>
	/// The previous item in the slot is destroyed first. The item's position, after any
	/// SavedTransform restores it, is then treated as an offset from the camera.
	/// </summary>
	public void PlaceObjectFront (GameObject item, int i) {
		if (i >= this.cameras.Length) {
			return;
		}
		this.cameras[i].enabled = true;
		DestroyUtil.DestroyIfNotNull (this.placedItems[i]);
		SavedTransform savedTransform = item.GetComponent<SavedTransform> ();
		if (savedTransform != null) {
			savedTransform.SetOnThis ();
		}
		item.transform.position = this.cameras[i].transform.position + item.transform.position;
		item.transform.SetParent (this.cameras[i].transform, true);
		this.placedItems[i] = item;
	}
}
