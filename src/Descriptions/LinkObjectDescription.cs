/*
 * A marker that opens a description through the DescriptionClick signal from code rather than from
 * a pointer. Show records a name and the panel it belongs to, then fires the signal. Awake moves
 * the marker under the first Canvas found. Calculate and Draw place the target rect on the top or
 * bottom edge around this object, depending on where a center point lies. Dispose hides the linked
 * panel.
 */
using InteractableDescription.Signals;
using InteractableDescription.Test;
using InteractableDescription.Enums;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace InteractableDescription.Views
{
    public class LinkObjectDescription : BaseObjectDescription
    {
        [Inject]
        private DescriptionClick _onClick;

        private string _name;
        private BaseDescription _obj;

        private string _icon;

        public override ObjectDescriptionType Type 
        {
            get { return ObjectDescriptionType.Link; }
        }

        public override string Name
        {
            get { return _name; }
        }

        public override string Icon
        {
            get { return _icon; }
        }

        void Awake ()
      	{
        	// The false argument keeps local position, rotation and scale when reparenting, and
        	// FindObjectOfType needs a Canvas in the scene.
        	transform.SetParent (FindObjectOfType<Canvas>().transform, false);
      	}

	    public void Show (string name, BaseDescription obj)
	    {
	    	_name = name;
	    	_obj = obj;
            _onClick.Fire(this); 

	    }

	    /// <summary>
	    /// Builds the geometry Draw uses from the target's half-size plus the gaps. For a 200x100
	    /// target with gaps of 10, the bounds run from (-110,-60) to (110,60) and the edge span is
	    /// 220. _dotUD = 100/√(100²+50²) ≈ 0.894, and _onScaled runs after the first Draw.
	    /// </summary>
	    protected override void Calculate()
	    {
		    float x = _target.rect.size.x/2f;
		    float y = _target.rect.size.y/2f;
		    
		    Vector2 vectMin = new Vector2(-x, -y);
		    Vector2 vectMax = new Vector2(x, y);
		    
		    _dotUD = Vector3.Dot(((Vector3)vectMax).normalized, Vector3.right);
		    _dotUDFull = _dotUD * 2;
		    
		    _vectMin = new Vector3(vectMin.x - _gapX, vectMin.y - _gapY, 0);
		    _vectMax = new Vector3(vectMax.x + _gapX, vectMax.y + _gapY, 0);

		    _vector3Left = new Vector3(_vectMax.x * 2, 0, 0);
		    _leftUp = new Vector3(vectMin.x - _gapX, vectMax.y + _gapY);
		    _leftDown = new Vector3(vectMin.x - _gapX, vectMin.y - _gapY);

		    Draw();
		    
		    _onScaled();
	    }
	    
	    /// <summary>
	    /// Uses the bottom edge when the center is at or below this object, otherwise the top.
	    /// percent = (dot + _dotUD) / _dotUDFull, so in the example a dot of -0.894 gives 0, the
	    /// left end, and a dot of 1 gives about 1.06, past the right end. The clamp then pulls x
	    /// back inside by _offsetX.
	    /// </summary>
	    protected override void Draw()
	    {
		    Vector3 diff = _centerVect - transform.position;
		    
		    float udLocalDot = Vector3.Dot(diff.normalized, Vector3.right);
		    
		    _currentSide = diff.y <= 0f ? _leftDown : _leftUp;
		    float percent = (udLocalDot + _dotUD)/_dotUDFull;
		    _currentPosition = _currentSide + (_vector3Left * percent);

		    _currentPosition.x = Mathf.Clamp(_currentPosition.x, _vectMin.x + _offsetX, _vectMax.x - _offsetX);
		    
		    _target.position = _rectTransform.TransformPoint(_currentPosition);
	    }

		/// <summary>
		/// Hides the panel passed to Show, so Show must have run before this.
		/// </summary>
		public override void Dispose ()
		{
			_obj.Hide ();
		}
    }
}
