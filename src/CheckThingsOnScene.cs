/*
 * On Awake, also in edit mode, clones each listed component's GameObject if no loaded object of
 * that component's type exists.
 */
using UnityEngine;

[ExecuteAlways]
public class CheckThingsOnScene : MonoBehaviour
{
	public Component[] neededObjects;

	void Awake()
	{
		SpawnNeededObjects();
	}
	
	public void SpawnNeededObjects()
	{
		foreach (Component component in neededObjects)
		{
			if (FindObjectOfType(component.GetType()) == null)
			{
				Instantiate(component.gameObject);
			}
		}

	}
	
}
