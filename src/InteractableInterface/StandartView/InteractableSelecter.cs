/*
 * Provides the shared highlight pointer that follows a target transform. Select anchors it and
 * activates it. OnEnable then waits a frame, picks the left or right artwork by comparing the
 * target with the screen's horizontal center, and feeds the direction to the center into the
 * animator. Only after that does it fade the pointer in. FixedUpdate keeps it on the target.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace InteractableInterface.StandartView
{
	public class InteractableSelecter : MonoBehaviour
	{
		private Vector3 _current;
		private Vector3 _clampedVect;
		private Vector3 _centerVect;
		private float _center;
		private Transform _objectTransform;

		[SerializeField] private Animator _animator;
		[SerializeField] private GameObject _left;
		[SerializeField] private GameObject _right;
		[SerializeField] private CanvasGroup _canvas;

		private static readonly int _xHash = Animator.StringToHash("X");
		private static readonly int _yHash = Animator.StringToHash("Y");
		private static readonly int _leftHash = Animator.StringToHash("Left");

		/// <summary>
		/// Toggles only Image components on direct children; deeper images and other graphics are
		/// untouched.
		/// </summary>
		public void SetVisible(bool on)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				var item = transform.GetChild(i);
				var image = item.GetComponent<Image>();

				if (image)
				{
					image.enabled = on;
				}
			}
		}

		private void Start()
		{
			_centerVect = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
			_center = _centerVect.x;
		}

		public void Select(Transform objectTransform)
		{
			_objectTransform = objectTransform;
			AnchorToObject(objectTransform);
			gameObject.SetActive(true);
		}

		/// <summary>
		/// Zeroing the alpha keeps the next activation invisible until CalculateCursorPoint has set
		/// it up.
		/// </summary>
		public void Deselect()
		{
			if (this == null || gameObject == null)
			{
				return;
			}

			gameObject.SetActive(false);
			_canvas.alpha = 0;
		}

		private void AnchorToObject(Transform objectTransform)
		{
			transform.position = objectTransform.position;
		}

		/// <summary>
		/// With a center of 540 (screen width 1080), a target at x 800 counts as right of center.
		/// The code then activates _left and sets the Left bool to true. X and Y get the normalized
		/// vector from the target to the center.
		/// </summary>
		private IEnumerator CalculateCursorPoint()
		{
			yield return 0;
			if (_objectTransform == null)
			{
				yield break;
			}

			var left = ScreenLeftOrRight(_objectTransform.position);
			if (left)
			{
				_left.SetActive(true);
				_right.SetActive(false);
			}
			else
			{
				_left.SetActive(false);
				_right.SetActive(true);
			}

			_animator.SetBool(_leftHash, left);
			_clampedVect = (_centerVect - _objectTransform.position).normalized;

			_animator.SetFloat(_xHash, _clampedVect.x);
			_animator.SetFloat(_yHash, _clampedVect.y);

			yield return 0;
			_canvas.alpha = 1;
		}

		private bool ScreenLeftOrRight(Vector3 point)
		{
			return _center < point.x;
		}

		/// <summary>
		/// Restarts the side calculation on every activation, which InteractableView triggers by
		/// switching the selecter off and on.
		/// </summary>
		private void OnEnable()
		{
			if (_objectTransform == null)
			{
				return;
			}

			transform.SetAsLastSibling();
			StartCoroutine(CalculateCursorPoint());
		}

		/// <summary>
		/// Compares first so the position is written only when the target has moved.
		/// </summary>
		private void FixedUpdate()
		{
			if (_objectTransform == null)
			{
				return;
			}

			if (transform.position != _objectTransform.position)
			{
				transform.position = _objectTransform.position;
			}
		}
	}
}
