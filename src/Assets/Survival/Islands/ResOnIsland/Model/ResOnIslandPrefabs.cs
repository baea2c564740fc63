/*
 * Loads and unloads resource prefabs through ResourceLoader at the path "folder/TypeName", using a
 * ResType's enum name as the file name. Dispose takes that name as a string, and DisposeAll
 * unloads the path for every ResType name.
 */
using ResourceManager;
using UnityEngine;

namespace Survival.Islands.ResOnIsland.Model
{
	[CreateAssetMenu(menuName = "Islands/ResOnIslandPrefabs", fileName = "ResOnIslandPrefabs")]
	public class ResOnIslandPrefabs : ScriptableObject
	{
		[SerializeField]
		private string _folder;

		public GameObject GetPrefab(ResType type)
		{
			string path = GetPath(type);
			return ResourceLoader.Get<GameObject>(path);
		}

		public void Dispose(string res)
		{
			string path = GetPath(res);
			ResourceLoader.Unload(path);
		}

		public void DisposeAll()
		{
			var resTypes = System.Enum.GetNames(typeof(ResType));
			foreach (var res in resTypes)
			{
				Dispose(res);
			}
		}

		private string GetPath(string file)
		{
			return $"{_folder}/{file}";
		}

		private string GetPath(ResType res)
		{
			string type = res.ToString();
			return GetPath(type);
		}

		[System.Serializable]
		class ResOnIslandPrefab
		{
			public ResType Type;
			public GameObject Res;
		}
	}
}
