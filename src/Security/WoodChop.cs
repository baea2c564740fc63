/*
 * Plays chopping particles at a given position and can show or hide the first object tagged
 * BuildFoundation.
 */
namespace Construct.Model
{
	using UnityEngine;

	public class WoodChop : MonoBehaviour
	{
		[SerializeField] private ParticleSystem _chops;
		[SerializeField] private ParticleSystem _chops2;
		private bool _play;

		public void Show(Vector3 pos)
		{
			transform.position = pos;

			_chops.gameObject.SetActive(true);
			_chops2.gameObject.SetActive(true);

			// Play(true) also plays child particle systems; _chops2 is only activated here.
			_chops.Play(true);

			_play = true;
		}

		public void ShowConstructions(bool show)
		{
			var b = GameObject.FindGameObjectWithTag("BuildFoundation");
			if(b != null) b.SetActive(show);
		}

		private void Update()
		{
		}


	}
}
