/*
 * A placeholder UI for the loading screen. Init does nothing. Private helpers can clear the other
 * canvas children or spawn a prefab stretched over this object.
 */
using Common.Managers;
using Common.Managers.States.UI;
using UnityEngine;
using UnityEngine.UI;

namespace States {
	public class InitialLoadingConnector : UIConnector {
		public GameObject prefabToSpawn;
		public void Init() {

		}

		/// <summary>
		/// Destroys every direct child of the canvas except this connector's own object.
		/// </summary>
		private void DestroyLoading() {
			foreach (Transform child in Manager.Get<CanvasManager>().canvas.transform) {
				if (this.gameObject != child.gameObject) {
					Destroy(child.gameObject);
				}
			}
		}

		/// <summary>
		/// Parents the spawned prefab here with unit scale and zero position.
		/// </summary>
		private void SpawnPrefab() {
			GameObject childObj = GameObject.Instantiate(prefabToSpawn);
			childObj.transform.SetParent(this.transform);
			childObj.transform.localScale = Vector3.one;
			childObj.transform.localPosition = Vector3.zero;
			RectTransform rect = childObj.GetComponent<RectTransform>();
			// Zero offsets stretch the prefab to its anchors.
			Vector2 offsetMinMax = new Vector2(0, 0);
			childObj.GetComponent<RectTransform>().offsetMax = offsetMinMax;
			rect.offsetMin = offsetMinMax;
		}
	}
}
