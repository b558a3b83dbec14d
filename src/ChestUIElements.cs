/*
 * Holds inspector-assigned references to the closed and opened chest objects, reward effect
 * objects, animator and chest images, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestUIElements : MonoBehaviour
{
	public GameObject closedChest;

	public GameObject openChest;

	public GameObject openedChestParticles;

	public GameObject openedChestCoins;

	public GameObject openedChestDiamonds;

	public GameObject coinsOutside;

	public Animator chestAnimator;

	public Image chestImageClosed;

	public Image chestImageOpened;
}
