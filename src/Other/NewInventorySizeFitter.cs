/*
 * Refresh waits until the end of the frame, then sets _transform's height to _baseTransform's
 * height plus delta and keeps its own width; a base height of 300 and delta 50 give 350.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NewInventorySizeFitter : MonoBehaviour
{
    [SerializeField] 
    private RectTransform _baseTransform;
    [SerializeField] 
    private RectTransform _transform;
    private float _width;

    public void Refresh(float delta)
    {
        StartCoroutine(CheckSize(delta));
    }

    private IEnumerator CheckSize(float delta)
    {
        yield return new WaitForEndOfFrame();
        _width = _transform.sizeDelta.x;
        _transform.sizeDelta = new Vector2(_width, _baseTransform.sizeDelta.y + delta);
    }
}
