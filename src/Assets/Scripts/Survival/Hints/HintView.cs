/*
 * On Awake, applies the language saved in settings and then shows one localized hint under the key
 * "Hints.<uid>". In sequential mode a persisted counter picks the next hint in Hints order and is
 * saved after each use, so the next view shows the following hint. Random mode ignores the
 * counter.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Localization.Controllers;
using Acme.Localization.Interfaces;
using Setting.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Hints
{
	public class HintView : MonoBehaviour
	{
		[SerializeField] private Text _hint;
		[SerializeField] private bool _isRandom;
		
		[Inject] private IDataService _dataService;
		[Inject] private LocalizationManager _localization;
		[Inject] private ILocalizationLanguage _language;
		[Inject] private Hints _hints;

		private const string HINT_SHOW = "hint.show";
		private int _index;
		
		private void Awake()
		{
			SetLanguage();
			Load();
			ShowNext();
		}

		private void SetLanguage()
		{
			if (!_dataService.Has("Settings.All"))
			{
				return;
			}

			GameSettings.InnerSettings settings = _dataService.GetObject("Settings.All", (GameSettings.InnerSettings) null);
		
			if (settings == null)
			{
				return;
			}
		
			_language.CurrentLanguage = (Acme.Localization.Enums.Language) settings.Language;
		}

		private void ShowNext()
		{
			string path = "Hints.";
			if (_isRandom)
			{
				path += _hints.GetRandom();
			}
			else
			{
				// Relies on Hints.Initialize having built the ordered list. The counter keeps
				// growing, and Get wraps it.
				path += _hints.Get(_index++);
				Save();
			}

			string text = _localization.Get(path);
			_hint.text = text;
		}
		
		private void Save()
		{
			_dataService.SetInt(HINT_SHOW, _index);
		}
        
		private void Load()
		{
			if (!_dataService.Has(HINT_SHOW))
			{
				_dataService.SetInt(HINT_SHOW, 0);
			}
        
			_index = _dataService.GetInt(HINT_SHOW);
		}
	}
}
