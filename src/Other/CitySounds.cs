/*
 * Pauses the city ambience AudioSource when the Pause signal fires true and resumes it when it
 * fires false.
 */
using Acme.Gui.Signals;
using UnityEngine;
using Zenject;

namespace Other
{
	public class CitySounds : MonoBehaviour
	{
		[Inject] private Pause _onPause;
		
		[SerializeField] private AudioSource _cityAudioSource;
		
		private void Start()
		{
			_onPause.Listen(b =>
			{
				if (b)
					_cityAudioSource.Pause();
				else
					_cityAudioSource.UnPause();
			});
		}
	}

}
