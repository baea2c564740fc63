/*
 * Places a description popup beside this UI object and reports the object's visibility through
 * signals. A manager passes the popup's transform and a callback to Init. One frame later
 * Calculate measures the popup and this object, builds a frame around the object and calls Draw,
 * which picks the side facing the screen centre, keeps that point on screen, moves the popup there
 * and runs the callback. Show fires the click signal, while Dispose and disabling fire the hide
 * signal. Start must run before Calculate, because it caches the object's size and the screen
 * values.
 */
using System;
using System.Collections;
using InteractableDescription.Enums;
using UnityEngine;
using Zenject;
using InteractableDescription.Signals;

namespace InteractableDescription.Test
{
	public abstract class BaseObjectDescription : MonoBehaviour
	{
		/// <summary>
		/// Gap between this object and the popup frame, added to the object's half-size on each
		/// axis.
		/// </summary>
		[SerializeField] protected float _arrowGap = 30f;

		/// <summary>
		/// Margin kept from the frame's corners when the point slides along a side; it is added to
		/// the object's half-size.
		/// </summary>
		[SerializeField] protected float _offset = 50f;

		[Inject] private DescriptionClick _onClick;

		[Inject] private DescriptionHide _onHide;

		protected RectTransform _target;

		protected float _gapX;
		protected float _gapY;

		protected Vector3 _rightDown;
		protected Vector3 _leftUp;
		protected Vector3 _leftDown;

		protected Vector3 _vectMax;
		protected Vector3 _vectMin;

		protected Vector3 _vector3Up;
		protected Vector3 _vector3Left;

		protected Vector3 _currentSide;
		protected Vector3 _currentPosition;

		protected RectTransform _rectTransform;
		protected Vector3 _centerVect;

		protected float _dotRL;
		protected float _dotUD;

		protected float _dotRLFull;
		protected float _dotUDFull;

		protected float _offsetX;
		protected float _offsetY;
		protected Action _onScaled;

		protected float _windowHeight;
		protected float _windowWidth;

		private float _targetWindowWidth;
		private float _targetWindowHeight;

		/// <summary>
		/// Ratio of the current screen to the 1080×720 reference, used to scale the popup's
		/// half-size into screen pixels.
		/// </summary>
		private Vector3 _deltaScreen;
		private float _targetCorrectWindowWidth;
		private float _targetCorrectWindowHeight;


		/// <summary>
		/// Set true by Show and Draw, and false by Dispose, OnHide and OnDisable.
		/// </summary>
		public bool IsVisible { get; private set; }

		public abstract ObjectDescriptionType Type { get; }

		public abstract string Name { get; }

		public abstract string Icon { get; }


		private void Start()
		{
			_rectTransform = (RectTransform) transform;
			// Half-sizes of this object: a 200×100 rect gives 100 and 50, so with the default
			// values _gapX is 130 and _offsetX is 150.
			_windowHeight = _rectTransform.rect.size.y / 2;
			_windowWidth = _rectTransform.rect.size.x / 2;

			_gapX = _arrowGap + _windowWidth;
			_gapY = _arrowGap + _windowHeight;

			_offsetX = _offset + _windowWidth;
			_offsetY = _offset + _windowHeight;

			Vector3 screen = new Vector3(Screen.width, Screen.height);
			_centerVect = screen / 2;

			// On a 2160×1440 screen both ratios are 2, so a popup half-width of 150 counts as 300
			// pixels when it is clamped.
			_deltaScreen.x = screen.x / _mainScreen.x;
			_deltaScreen.y = screen.y / _mainScreen.y;
		}

		private static readonly Vector3 _mainScreen = new Vector3(1080, 720);

		public void Init(
			Transform target,
			Action onScaled
		)
		{
			//здесь если не ждать фрейм то оибка так как размер
			_onScaled = onScaled;
			_target = (RectTransform) target;

			// Calculate runs in the next frame; this object must be active for StartCoroutine to
			// work.
			StartCoroutine(WaitFrame());
		}

		IEnumerator WaitFrame()
		{
			yield return 0;
			Calculate();
		}

		protected virtual void Calculate()
		{
			GameObject simpleDescriptionView = gameObject;

			// Half-size of the popup being placed, not of this object.
			_targetWindowWidth = _target.rect.size.x / 2;
			_targetWindowHeight = _target.rect.size.y / 2;

			_targetCorrectWindowWidth = _targetWindowWidth * _deltaScreen.x;

			_targetCorrectWindowHeight = _targetWindowHeight * _deltaScreen.y;

			Debug.LogWarning("[BaseObjectDescription] Rect size: " + _target.rect.size);

			Vector2 leftUp = new Vector2(-_targetWindowWidth, -_targetWindowHeight);

			Vector2 rightDown = new Vector2(_targetWindowWidth, _targetWindowHeight);

			// A popup half-size of (150,100) normalizes to about (0.832,0.555), so _dotRL is 0.555
			// and _dotUD is 0.832; the Full values double them to span the range from minus to
			// plus.
			_dotRL = Vector3.Dot(rightDown.normalized, Vector3.up);

			_dotUD = Vector3.Dot(rightDown.normalized, Vector3.right);

			_dotRLFull = _dotRL * 2;

			_dotUDFull = _dotUD * 2;

			// Frame corners around this object in its local space: the popup's half-size plus the
			// gap on each axis.
			_vectMin = new Vector3(leftUp.x - _gapX, leftUp.y - _gapY);

			_vectMax = new Vector3(rightDown.x + _gapX, rightDown.y + _gapY);

			float arrow = _arrowGap * 2;

			// These vectors span the frame's full height and width and are used to slide from a
			// bottom corner upward or from a left corner rightward.
			_vector3Up = new Vector3(0, _vectMax.y * 2, 0);

			_vector3Left = new Vector3(_vectMax.x * 2, 0, 0);

			_rightDown = new Vector3(rightDown.x + _gapX, leftUp.y - _gapY);

			_leftUp = new Vector3(leftUp.x - _gapX, rightDown.y + _gapY);

			_leftDown = new Vector3(leftUp.x - _gapX, leftUp.y - _gapY);

			Draw();

			// _onScaled must have been given in Init; by the time it runs, Draw has already moved
			// the popup.
			_onScaled();
		}

		protected virtual void Draw()
		{
			// Direction from this object toward the screen centre, which decides the side the
			// popup opens on.
			Vector3 vectTargetNorm = (_centerVect - transform.position);
			vectTargetNorm = vectTargetNorm.normalized;

			float dot1 = Vector3.Dot(vectTargetNorm, Vector3.up);
			float dot2 = Vector3.Dot(vectTargetNorm, Vector3.right);

			if (dot1 < _dotRL && dot1 > -_dotRL)
			{
				if (dot2 > _dotUD || dot2 < -_dotUD)
				{
					// clamp maps dot1 from the range -_dotRL..+_dotRL to 0..1, so a direction
					// straight sideways (dot1 = 0) gives 0.5 and puts the point halfway up the
					// side, then y is kept _offsetY inside the frame's top and bottom.
					_currentSide = vectTargetNorm.x <= 0 ? _leftDown : _rightDown;

					float clamp = (dot1 + _dotRL) / _dotRLFull;

					_currentPosition = _currentSide + _vector3Up * clamp;
					_currentPosition.y = Mathf.Clamp(_currentPosition.y, _vectMin.y + _offsetY, _vectMax.y - _offsetY);
				}
			}


			if (dot1 > _dotRL || dot1 < -_dotRL)
			{
				if (dot2 < _dotUD && dot2 > -_dotUD)
				{
					// For directions mostly up or down, the point slides along the bottom or top
					// edge in the same way, with x kept _offsetX inside the frame's left and
					// right.
					_currentSide = vectTargetNorm.y <= 0 ? _leftDown : _leftUp;

					float clamp = (dot2 + _dotUD) / _dotUDFull;

					_currentPosition = _currentSide + _vector3Left * clamp;

					_currentPosition.x = Mathf
						.Clamp(_currentPosition.x, _vectMin.x + _offsetX, _vectMax.x - _offsetX);
				}
			}

			// The chosen point is in this object's local space and becomes a world position here,
			// before screen clamping.
			_currentPosition = _rectTransform.TransformPoint(_currentPosition);

			Debug.LogWarning("[BaseObjectDescription] Position: " + _currentPosition);

			// The popup is moved, not this object.
			_target.position = CorrectOnScreen(_currentPosition, _rectTransform.position);

			Debug.LogWarning("[BaseObjectDescription] Correct position: " + _target.position);

			IsVisible = true;

		}

		private Vector3 CorrectOnScreen(
			Vector3 currentPosition,
			Vector3 targetPosition
		)
		{
			Vector3 newPosition = currentPosition;

			// Points above the centre are capped so the scaled half-height still fits below the
			// top, and lower points are raised to at least that half-height; on a 720-high screen
			// with a scaled half-height of 100, y = 700 becomes 620 and y = 40 becomes 100.
			if (newPosition.y > _centerVect.y)
			{
				float screenMoveTop = Screen.height - _targetCorrectWindowHeight;

				if (newPosition.y > screenMoveTop)
					newPosition.y = screenMoveTop;
			}
			else
			if (newPosition.y < _targetCorrectWindowHeight)
			{
				newPosition.y = _targetCorrectWindowHeight;
				Debug.LogWarning("[BaseObjectDescription] Move Y: " + newPosition.y);
			}

			// The same rule applies horizontally, using the scaled half-width.
			if (newPosition.x > _centerVect.x)
			{
				float screenMoveTopX = Screen.width - _targetCorrectWindowWidth;


				if (newPosition.x > screenMoveTopX)
					newPosition.x = screenMoveTopX;
			}
			else
			if (newPosition.x < _targetCorrectWindowWidth)
			{
				newPosition.x = _targetCorrectWindowWidth;

				Debug.LogWarning("[BaseObjectDescription] Move Y: " + newPosition.x);
			}

			return newPosition;
		}

		/// <summary>
		/// Marks the object visible and asks listeners of the click signal to show a description
		/// for it.
		/// </summary>
		public virtual void Show()
		{
			IsVisible = true;
			_onClick.Fire(this);
		}

		public virtual void Dispose()
		{
			IsVisible = false;
			_onHide.Fire(this);
		}

		/// <summary>
		/// Only clears the flag, without firing the hide signal; the quest manager passes this
		/// method to its view as the hide callback.
		/// </summary>
		public virtual void OnHide()
		{
			IsVisible = false;
		}

		private void OnDisable()
		{
			// Nothing is fired when Unity reports the game object as destroyed or when the hide
			// signal was never injected.
			if (gameObject == null || _onHide == null)
			{
				return;
			}

			IsVisible = false;
			_onHide.Fire(this);
		}
	}
}
