/*
 * Base for description popups on the HUD. On Awake each instance reparents itself under the HUD
 * interface, and on Start it moves to the last sibling position. Subclasses store a target
 * position and call Active to show themselves, while Draw recalculates the arrow against the
 * target and makes the popup opaque through its canvas group. Calculate puts an arrow on the
 * window edge facing the target, and Tick hides the popup five seconds after activation unless
 * AddLifeTime restarts the timer.
 */
using InteractableDescription.Enums;
using UnityEngine;

namespace InteractableDescription.Views
{
	[RequireComponent(typeof(CanvasGroup))]
	public abstract class BaseDescription : MonoBehaviour
	{
		[SerializeField] protected CanvasGroup _canvasGroup;

		[SerializeField] protected RectTransform _arrow;

		/// <summary>
		/// Distance the arrow sits outside the window edge, in local units.
		/// </summary>
		[SerializeField] protected float _offset;

		// size of the item.
		private float _height;

		private float _width;
		private Vector3 _currentPosition;
		private RectTransform _rectTransform;

		/// <summary>
		/// Thresholds taken from the window's half-diagonal and recomputed only when the rect size
		/// changes; with the offset bounds below, they split directions into side sectors and top
		/// or bottom sectors.
		/// </summary>
		private float _dotRL;
		private float _dotUD;
		protected Vector3 _target;
		protected bool _moveable;

		private Vector2 _oldSize;
		private float _xOffsetMax;
		private float _xOffsetMin;
		private float _yOffsetMax;
		private float _yOffsetMin;


		protected Coroutine afn = null;

		protected bool _active;
		protected float _activeTime;

		public abstract DescriptionType Type { get; }

		private void Awake()
		{
			SetTransform();
		}

		protected virtual void SetTransform()
		{
			// Needs a UIHudInterface in the scene; passing false keeps the popup's local layout
			// values instead of its world position.
			transform.SetParent(FindObjectOfType<Acme.Gui.UIHudInterface>().transform, false);
		}

		protected virtual void LateStart()
		{
		}

		private void Start()
		{
			transform.SetAsLastSibling();
			LateStart();
		}

		protected void Init(
			Vector3 target,
			bool moveable = false
		)
		{
			_target = target;
			_rectTransform = (RectTransform) transform;
			_moveable = moveable;
			Calculate();
		}

		protected virtual void Active()
		{
			gameObject.SetActive(true);
			_active = true;
			_activeTime = Time.time;
		}

		public virtual void Draw()
		{
			// Draw re-runs Init with the stored target, so a subclass must set _target before Draw
			// is called.
			Init(_target, _moveable);
			_canvasGroup.alpha = 1f;
		}

		// places the arrow on the side of the window that faces the target
		// and turns it towards the target.
		private void Calculate()
		{
			if (_arrow == null)
			{
				return;
			}

			if (_oldSize != _rectTransform.rect.size)
			{
				// Half-size vector: a 400×200 window gives (200,100), which normalizes to about
				// (0.894,0.447), so _dotRL is 0.447 and _dotUD is 0.894.
				Vector2 target = new Vector2(_rectTransform.rect.size.x / 2, _rectTransform.rect.size.y / 2);

				// corner coordinates.
				_dotRL = Vector3.Dot(target.normalized, Vector3.up);

				_dotUD = Vector3.Dot(target.normalized, Vector3.right);
				_xOffsetMax = _rectTransform.rect.size.x / 2 + _offset;
				_xOffsetMin = -_rectTransform.rect.size.x / 2 - _offset;
				_yOffsetMax = _rectTransform.rect.size.y / 2 + _offset;
				_yOffsetMin = -_rectTransform.rect.size.y / 2 - _offset;
				_oldSize = _rectTransform.rect.size;
			}


			// Puts the target in the window's local space, so the window's centre is the origin.
			Vector3 targetPos = transform.InverseTransformPoint(_target);

			float dotRL = Vector3.Dot(targetPos.normalized, Vector3.up);
			float dotUD = Vector3.Dot(targetPos.normalized, Vector3.right);

			// arrow on the left or right side of the rectangle

			if (dotRL < _dotRL && dotRL > -_dotRL)
			{
				// A target at local (300,50) in the 400×200 window gives dotRL≈0.164 and
				// dotUD≈0.986, so the arrow goes on the right edge at x = 200 + offset, with y
				// clamped to 50.
				if (dotUD > _dotUD || dotUD < -_dotUD)
				{
					if (targetPos.x > 0)
					{
						_currentPosition = new Vector3(
							_xOffsetMax,
							Mathf.Clamp(targetPos.y, _yOffsetMin, _yOffsetMax),
							0
						);

						_arrow.localEulerAngles = new Vector3(0, 0, -180);
					}
					else
					{
						_currentPosition = new Vector3(
							_xOffsetMin,
							Mathf.Clamp(targetPos.y, _yOffsetMin, _yOffsetMax),
							0
						);

						_arrow.localEulerAngles = new Vector3(0, 0, 0);
					}
				}
			}

			// arrow on the top or bottom side of the rectangle

			if (dotRL > _dotRL || dotRL < -_dotRL)
			{
				// This mirrors the side test for targets above or below the window; a target
				// exactly on a corner diagonal matches neither branch.
				if (dotUD < _dotUD && dotUD > -_dotUD)
				{
					if (targetPos.y > 0)
					{
						_currentPosition = new Vector3(
							Mathf.Clamp(targetPos.x, _xOffsetMin, _xOffsetMax),
							_yOffsetMax,
							0
						);

						_arrow.localEulerAngles = new Vector3(0, 0, -90);
					}
					else
					{
						_currentPosition = new Vector3(
							Mathf.Clamp(targetPos.x, _xOffsetMin, _xOffsetMax),
							_yOffsetMin,
							0
						);

						_arrow.localEulerAngles = new Vector3(0, 0, 90);
					}
				}
			}

			// _currentPosition keeps its last value, so the arrow stays where it was when no
			// sector matched.
			_arrow.localPosition = _currentPosition;
		}

		private void Update()
		{
			Tick();
		}

		protected virtual void Tick()
		{
			if (!_active)
			{
				return;
			}

			// Time.time is scaled, so while the time scale is zero the popup never times out.
			if (Time.time - _activeTime > 5)
			{
				Hide();
			}
		}

		public virtual void Hide()
		{
			_active = false;
			_canvasGroup.alpha = 0f;
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Restarts the five-second timer without changing visibility.
		/// </summary>
		public void AddLifeTime()
		{
			_activeTime = Time.time;
		}
	}
}
