/*
 * Shows one-line event messages in the HUD by fading a CanvasGroup in and out, driven by injected
 * signals for events, pause, language changes, screen-state changes and level unload. One reused
 * Message record holds the name and type of the current message. Start messages stay up until a
 * matching Finish arrives. Timer and Status messages hide themselves after _duration seconds, and
 * Alert messages fire an animator trigger. Show and Hide each keep their own tween and kill the
 * previous one first, and Show does nothing while paused; listeners are added in Awake and removed
 * in Dispose when the level unloads.
 */
using System;
using System.Collections;
using DG.Tweening;
using Other.UISupport;
using Save;
using Survival.Signals;
using Survival.Windows;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Acme.Localization.Controllers;

namespace Survival.Views.EventsMessage
{
	public class EventsMessageView : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so it refers to the most recently awakened view.
		/// </summary>
		public static EventsMessageView Instance;

		[SerializeField] private Text _text1;
		[SerializeField] private Text _text2;
		[SerializeField] private CanvasGroup _canvasGroup;

		[Inject]
		private LocalizationManager _localizationManager;
		[Inject]
		private EventMessage _eventMessage;
		[Inject]
		private Acme.Localization.Signals.LocalizationSignal.OnLanguageChanged _languageChanged;
		[Inject]
		private Consume _onConsume;
		[Inject]
		private Acme.Gui.Signals.Pause _onPause;
		[Inject]
		private LoadLevelManager.Signals.UnloadLevel _unloadLevel;
		[Inject] private ScreenStateChange _screenStateChange;

		/// <summary>
		/// Seconds a Timer or Status message stays up before the timed coroutine hides it and
		/// clears its name.
		/// </summary>
		private float _duration = 8f;
		/// <summary>
		/// Created once and mutated by SetMessage and ClearMessage rather than replaced, so a
		/// delayed callback that clears Name clears whichever message is current when it runs.
		/// </summary>
		private Message _currentMessage;
		private ScreenState _currentScreenState;

		private Animator _animator;
		private Image _image;

		private bool _visible;
		private Tweener _hide;
		private Tweener _show;

		/// <summary>
		/// Kept in step with the pause signal so that Show refuses to fade in while the game is
		/// paused.
		/// </summary>
		private bool _isPause;

		private class Message
		{
			public string Name;
			public EventMessageType Type;

			public Message()
			{
				Name = string.Empty;
				Type = EventMessageType.None;
			}
		}

		private void Awake()
		{
			Instance = this;
			_animator = GetComponent<Animator>();
			_image = GetComponent<Image>();

			_languageChanged.Listen(OnLanguage);
			_unloadLevel.Listen(Dispose);

			// Created before the event, pause and screen-state listeners are registered, because
			// their handlers read _currentMessage.Type without a null check; OnLanguage,
			// registered earlier, checks for null itself.
			_currentMessage = new Message();
			
			_screenStateChange.Listen(OnScreenStateChange);
			_eventMessage.Listen(OnEvent);
			_onPause.Listen(OnPause);
		}

		private void Dispose()
		{
			// Hides the message first, then removes every listener added in Awake, including this
			// handler itself.
			Hide();

			_languageChanged.Unlisten(OnLanguage);
			_unloadLevel.Unlisten(Dispose);
			
			_eventMessage.Unlisten(OnEvent);
			_onPause.Unlisten(OnPause);
			_screenStateChange.Unlisten(OnScreenStateChange);
		}

		private void OnLanguage()
		{
			try
			{
				// Unity's bool conversion is false for a destroyed object, so a language change
				// after destruction does nothing.
				if (gameObject && gameObject.activeInHierarchy)
				{
					if (_currentMessage == null)
					{
						Debug.LogErrorFormat("[{0}] _currentMessage == null", GetType());
						return;
					}

					// Re-translates only when a message is set, writing the same text into both
					// fields so whichever one is enabled shows the new language.
					if (_currentMessage.Name != string.Empty)
					{
						string key = $"EventMessage.{_currentMessage.Name}";

						_text1.text = _localizationManager.Get(key);
						_text2.text = _localizationManager.Get(key);
					}
				}
			}
			catch (NullReferenceException ex)
			{
				Debug.LogErrorFormat("[{0}] OnLanguage| {1}", GetType(), ex.Message );
			}
		}

		/// <summary>
		/// Any state other than None hides the message; returning to None re-shows a pending Start
		/// message and hides a Timer or Status message instead of resuming it.
		/// </summary>
		private void OnScreenStateChange(ScreenState screenState)
		{
			_currentScreenState = screenState;

			if (_currentScreenState == ScreenState.None)
			{
				if (_currentMessage.Type == EventMessageType.Start)
				{
					Show();
				}

				if (_currentMessage.Type == EventMessageType.Timer || _currentMessage.Type == EventMessageType.Status)
				{
					Hide();
				}
			}
			else
			{
				Hide();
			}
		}

		private void OnPause(bool cond)
		{
			// Stored before Hide or Show runs, so that Show sees the new pause state when
			// unpausing.
			_isPause = cond;

			if (cond)
			{
				Hide();
			}
			else
			{
				if (_currentMessage.Type == EventMessageType.Start)
				{
					Show();
				}
			}
		}

		private void ClearMessage()
		{
			_currentMessage.Name = string.Empty;
			_currentMessage.Type = EventMessageType.None;
		}

		private void SetMessage(string name, EventMessageType type)
		{
			_currentMessage.Name = name;
			_currentMessage.Type = type;
		}

		/// <summary>
		/// Weapons and long-ranged weapons whose uid has no "Hook" get the weapon text; every other
		/// item, hooks included, gets the tool text.
		/// </summary>
		public void ToolBroke(Item item)
		{
			string key = "EventMessage.ToolBrokes";
				
			if (item.Kind == Things.Enums.ThingClass.Weapon || item.Kind == Things.Enums.ThingClass.LongrangedWeapon)
			{
				if (!item.Uid.Uid.Contains("Hook"))
				{
					key = "EventMessage.WeaponBrokes";
				}
			}
			
			// The translated text itself, not the key, becomes the message Name.
			key = _localizationManager.Get(key);
			
			_text1.transform.localPosition = Vector3.zero;
			SetMessage(key, EventMessageType.Timer);
			SetText1(key);

			// While another screen state is active the message is stored but neither shown nor
			// timed.
			if (_currentScreenState == ScreenState.None)
			{
				Show(_duration, () => { _currentMessage.Name = string.Empty; });
			}
		}

		private void OnEvent(string message, EventMessageType type)
		{
			// Sandbox mode suppresses every event message.
			if (SaveGameManager.SandboxEnabled)
			{
				return;
			}
			
			string key = $"EventMessage.{message}";

			key = _localizationManager.Get(key);

			// A translation of "-" means the event has no message, so nothing changes.
			if (key == "-")
			{
				return;
			}

			_text1.transform.localPosition = Vector3.zero;

			switch (type)
			{
				// Replaces any current message and stays visible with no timer until a Finish for
				// the same name.
				case EventMessageType.Start:
					SetMessage(message, type);
					
					key = $"EventMessage.{_currentMessage.Name}";
					SetText1(_localizationManager.Get(key));

					if (_currentScreenState == ScreenState.None)
					{
						Show();
					}

					break;
				
				case EventMessageType.Finish:
					// A Finish for any other event is ignored, so it cannot hide an unrelated
					// message.
					if (_currentMessage.Name == message)
					{
						Hide();
						ClearMessage();
					}

					break;
				
				case EventMessageType.Timer:
					// Ignored while a Start message is current, so a timed message never replaces
					// a persistent one.
					if (_currentMessage.Type != EventMessageType.Start)
					{
						SetMessage(message, type);
						key = $"EventMessage.{_currentMessage.Name}";
						SetText1(_localizationManager.Get(key));

						if (_currentScreenState == ScreenState.None)
						{
							Show(_duration, () => { _currentMessage.Name = string.Empty; });
						}
					}

					break;
				
				case EventMessageType.Status:
					if (_currentMessage.Type != EventMessageType.Start)
					{
						SetMessage(message, type);
						// The message must contain a dot, or Split('.')[1] throws; the part before
						// the first dot picks the key and the second part is appended verbatim, so
						// "Hunger.50" gives Get("EventMessage.Hunger") + "50".
						key = $"EventMessage.{_currentMessage.Name.Split('.')[0]}";
						key = _localizationManager.Get(key) + _currentMessage.Name.Split('.')[1];

						_animator.SetTrigger("Appear");

						// With no screen open the text uses _text1 and its background image,
						// otherwise _text2 without it; unlike Timer, Show runs in both cases.
						if (_currentScreenState == ScreenState.None)
						{
							SetText1(key);
						}
						else
						{
							SetText2(key);
						}

						Show(_duration, () => { _currentMessage.Name = string.Empty; });
					}

					break;
				
				case EventMessageType.Alert:
								
					SetMessage(message, type);
					key = _localizationManager.Get($"EventMessage.{_currentMessage.Name}");
					SetText1(key);
					// Alpha is set directly, not tweened, and CoroutineAlert later clears only the
					// name and _visible, leaving alpha untouched.
					_canvasGroup.alpha = 1;
					
					_animator.SetTrigger("Alert");

					StartCoroutine(CoroutineAlert(3.5f));
					
					break;
			}
		}

		/// <summary>
		/// The two text fields are used one at a time; this one also turns on the background Image
		/// and resets the colour to white.
		/// </summary>
		private void SetText1(string text)
		{
			_text2.enabled = false;
			_text1.enabled = true;
			_text1.text    = text;
			_text1.color = Color.white;

			_image.enabled = true;
		}

		private void SetText2(string text)
		{
			_text1.enabled = false;
			_text2.enabled = true;
			_text2.text    = text;

			_image.enabled = false;
		}

		/// <summary>
		/// Returns false while paused; otherwise Kill(true) completes any running fade-in before a
		/// new 0.5 s fade to alpha 1 starts.
		/// </summary>
		private bool Show()
		{
			if (_isPause)
			{
				return false;
			}
			
			if (_show != null)
			{
				_show.Kill(true);
			}

			_show = UISupport.DoAlpha(_canvasGroup, 1, 0.5f).OnComplete(() =>
			{
				_visible = true;
			});

			return true;
		}

		private void Show(float duration, Action onHide)
		{
			// Stops any earlier timed or alert coroutine, so only the newest timer runs and an
			// earlier onHide never fires.
			StopAllCoroutines();
			StartCoroutine(Coroutine(duration, onHide));
		}

		private IEnumerator Coroutine(float duration, Action onHide)
		{
			// Show may refuse while paused, but the wait, Hide and onHide still run.
			Show();

			yield return new WaitForSeconds(duration);

			Hide();
			onHide();
		}
		
		private IEnumerator CoroutineAlert(float duration)
		{
			_visible = true;

			yield return new WaitForSeconds(duration);

			_visible = false;
			_currentMessage.Name = string.Empty;
		}

		/// <summary>
		/// Logs each call, completes any running fade-out, then fades alpha to 0 over 0.5 s; the
		/// return value is always true.
		/// </summary>
		private bool Hide()
		{
			Debug.Log("[UITextMessage] Hide");
			
			if (_hide != null)
			{
				_hide.Kill(true);
			}

			_hide = UISupport.DoAlpha(_canvasGroup, 0, 0.5f).OnComplete(() =>
			{
				_visible = false;
			});

			return true;
		}
	}
}
