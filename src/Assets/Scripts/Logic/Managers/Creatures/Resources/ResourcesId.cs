/*
 * Scene marker for one harvestable resource object: on injection it takes a random id and
 * registers with the manager, which later switches its full and empty visuals.
 */
using Spreadsheets.Stepables;
using UnityEngine;
using Zenject;

namespace Survival.Ux
{
	public class ResourcesId : MonoBehaviour
	{
		[SerializeField]
		private string _uid;
		[SerializeField]
		private string _resource;
		[SerializeField]
		private GameObject _full;
		[SerializeField]
		private GameObject _empty;

		[Inject]
		private void Register(ResourcesManager manager)
		{
			// The id is rebuilt from two random numbers at each injection, overwriting any
			// serialized value.
			_uid = Random.Range(0, 99999999) + "acxz"  + Random.Range(-12132131, 12);
			manager.Register(this);
		}

		public void Full()
		{
			_full.SetActive(true);
			_empty.SetActive(false);
		}

		public void Empty()
		{
			_full.SetActive(false);
			_empty.SetActive(true);
		}

		public string Uid => _uid;

		public string Resource => _resource;
	}
}
