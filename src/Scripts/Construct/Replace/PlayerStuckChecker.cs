/*
 * Frees the player if a building's collider traps them when a replace ends. Choose stores the
 * chosen building's collider. On Reset, a downward ray from two units above the collider's centre
 * looks for the player and disables the collider if it hits them. While the player is stuck the
 * stepper is not paused, and Step re-enables the collider once the player is at or above height
 * 0.7.
 */
namespace Construct.Replace
{
	using Construct.Replace.Signals;
	using Survival.Views;
	using Zenject;
	using UnityEngine;

	using Spreadsheets.Stepables;

	public class PlayerStuckChecker : IInitializable, ILateDisposable, IStepable
	{
		private readonly ReplaceSignals _replaceSignals;
		private readonly Movement _player;

		private Collider _collider;

		private bool _isPlayerStuck;

		private readonly string _playerTag = "Player";
		private readonly float _firstFloor = 0.7f;

		public PlayerStuckChecker(ReplaceSignals replaceSignals, Movement player)
		{
			_replaceSignals = replaceSignals;
			_player = player;
		}

		public void Initialize()
		{
			_replaceSignals.ChooseReplace.Listen(OnChoose);
			_replaceSignals.ResetReplace.Listen(OnReset);
		}

		public void LateDispose()
		{
			_replaceSignals.ChooseReplace.Unlisten(OnChoose);
			_replaceSignals.ResetReplace.Unlisten(OnReset);
		}

		private void OnChoose(Model.ConstructionInstance instance)
		{
			if(instance == null) return;

			_collider = instance.GetComponent<Collider>();
		}

		private void OnReset()
		{
			if(_collider == null) return;

			// The ray starts 2 units above the bounds centre and runs 5 units, so it reaches 3
			// units below the centre.
			var r = new Ray(_collider.bounds.center + Vector3.up * 2.0f, Vector3.down);
			var hits = Physics.RaycastAll(r, 5.0f);
			foreach(var hit in hits)
			{
				if(hit.transform.CompareTag(_playerTag))
				{
					_isPlayerStuck = true;
					_collider.enabled = false;
				}
			}
		}

		public bool IsPaused => !_isPlayerStuck;

		public void Step()
		{
			// Returns while the player is below 0.7, so the collider stays off until they stand at
			// or above that height.
			if(_firstFloor > _player.transform.position.y) return;
			if(_collider == null) return;
			
			_collider.enabled = true;
			_isPlayerStuck = false;
		}
	}
}
