/*
 * An asset holding description records, looked up by Uid.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "DescriptionBase", fileName = "DescriptionBase")]
public class DescriptionBase : ScriptableObject
{
	[SerializeField]
	private Description[] _descriptions = new Description[0];

	public Description GetDescription(string uid)
	{
		// The first record whose Uid matches wins, and null comes back when none match.
		return _descriptions.FirstOrDefault(d => d.Uid == uid);
	}
}
