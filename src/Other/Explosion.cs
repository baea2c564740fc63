/*
 * Boom turns every child rigidbody into a falling physics body and pushes each with a random
 * sideways force and a fixed -40 along z. It then disables this component and fires the
 * interaction signal with a fixed id.
 */
using InteractionObjects;
using UnityEngine;
using Zenject;

namespace Other
{
	public class Explosion : MonoBehaviour
	{
		[Inject]
		private InteractionObjectsInstaller.InteractionEnable _interactionEnable;
		
		private Rigidbody[] _bodies;
		
		private void Start() {
			_bodies = GetComponentsInChildren<Rigidbody>();
		}

		public void Boom()
		{
			// Boom can be called before Start has run, so the bodies are collected here if needed.
			if (_bodies == null)
				Start();
			
			if (_bodies == null)
				return;
			
			foreach (var item in _bodies) {
				item.isKinematic = false;
				item.useGravity = true;
				// Integer Random.Range excludes its maximum, so x and y lie in -20..19.
				item.AddForce(new Vector3(Random.Range(-20, 20),Random.Range(-20, 20),-40));
			}

			enabled = false;
			_interactionEnable.Fire("VodkaBox1");
		}
	}
}
