/*
 * Binds this object's Toggle so that switching it on shows Menu and hides Panel, and switching it
 * off does the reverse.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchPanels : MonoBehaviour
{
	public GameObject Menu;
	public GameObject Panel;

	private void Awake()
	{
		Toggle toggle = GetComponent<Toggle>();
		toggle.onValueChanged.AddListener(OnToggleClick);
	}

	public void OnToggleClick(bool isActive)
	{
		Menu.SetActive(isActive);
		Panel.SetActive(!isActive);
	}
}
