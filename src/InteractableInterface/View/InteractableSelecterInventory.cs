/*
 * Holds the finger and circle images of the inventory-style selecter; Awake caches the Image on
 * the same object as the finger and deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class InteractableSelecterInventory : MonoBehaviour
{
	[SerializeField] private Image _circle;
	private Image _finger;

	private void Awake()
	{
		_finger = GetComponent<Image>();
		gameObject.SetActive(false);
	}

	public Image Finger => _finger;

	public Image Circle => _circle;
}
