/*
 * Component that only exposes a serializable list of GameObjects.
 */
using System.Collections.Generic;
using UnityEngine;


public class ObjectList : MonoBehaviour
{
	public List<GameObject> list;
	
}
