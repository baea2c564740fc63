/*
 * Saves characteristics to the data service under a key derived from the class name and reads them
 * back. Save flattens the dictionary into Data entries (name, value and a min..max Range) and
 * wraps them in a serializable Saver. Load unwraps that, or returns an empty array when the key is
 * absent.
 */
using Acme.Cloud.DataService.Interfaces;
using System.Collections.Generic;
using Survival.Helpers;
using Survival.Models;
using Survival.Scales.Interfaces;

namespace Survival.Scales
{
	public class CharacteristicSaveLoad
	{
		[System.Serializable]
		class Saver
		{
            public Data[] Datas;

			public Saver(Data[] datas)
			{
				Datas = datas;
			}
		}

		[System.Serializable]
        public class Data
        {
            public string Uid;
            public int Value;
            public Range Range;
        }

		private readonly IDataService _dataService;
		private string _saveKey;

		public CharacteristicSaveLoad(IDataService dataService)
		{
			_dataService = dataService;
			// The key comes from SettingsPrefs.GetKey with "CharacteristicSaveLoad", so each
			// instance shares one stored slot.
			_saveKey = SettingsPrefs.GetKey(GetType().Name);
		}

		public void Save(Dictionary<string, ICharacteristic> _data)
		{
			Data[] datas = DicToList(_data);
			Saver save = new Saver(datas);

			_dataService.SetObject<Saver>(_saveKey, save);
		}

		public Data[] Load()
		{
			if (_dataService.Has(_saveKey))
			{
				var data = _dataService.GetObject<Saver>(_saveKey);
				return data.Datas;
			}

			return new Data[0];
		}

		/// <summary>
		/// Dictionary keys are ignored: Uid comes from each characteristic's Name, and the order
		/// follows the dictionary's enumeration. An empty dictionary yields an empty array.
		/// </summary>
		private Data[] DicToList(Dictionary<string, ICharacteristic> datas)
		{
			var result = new Data[datas.Count];

			int i = 0;
			foreach (var pair in datas)
            {
                var data = pair.Value;
                Data resultData = new Data
                {
                    Uid = data.Name,
                    Value = data.Value,
                    Range = new Range(data.Min, data.Max)
                };
                result[i] = resultData;
                i++;
			}

			return result;
		}
	}
}
