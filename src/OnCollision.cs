/*
 * Forwards each OnCollisionEnter event to the handler assigned to onCollision.
 */
using System;
using UnityEngine;

[ExecuteAlways]
public class OnCollision : MonoBehaviour
{
	public Action<Collision> onCollision;

	private void OnCollisionEnter(Collision collision)
	{
		onCollision?.Invoke(collision);
	}
}
