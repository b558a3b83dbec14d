/*
 * Empty MonoBehaviour that adds a component with no fields or behaviour.
 */
using UnityEngine;

public class CanvasHolder : MonoBehaviour {


}
