/*
 * Smoothly scrolls a vertical grid so that a given element index ends up near the middle of the
 * view. MoveToObject stores the index and starts a coroutine. After one frame, the coroutine
 * recomputes the grid geometry, turns the element's row into a normalized scrollbar target and
 * sets _move. Update then moves the scrollbar toward that target by _speed per second until it
 * arrives.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.UIController
{
    public class ScrollToObject : MonoBehaviour
    {
        [SerializeField] [Range(1f, 10f)] private float _speed;
        [SerializeField] private Scrollbar _scrollbar;
        [SerializeField] private RectTransform _rectView;
        [SerializeField] private RectTransform _rectContent;
        [SerializeField] private GridLayoutGroup _grid;

        private Image _selected;

        private float _linesInViewRect;
        private float _countElementInLine;
        private float _linesCount;
        private float _linesHalf;
        
        private int _position;
        private float _scrollposition;
        private bool _move;
        private float _oldScrollPosition;

        private void Start()
        {
            CalculateRect();
        }

        private void CalculateRect()
        {
            // Builds a dotted path of object names for the error by walking up the parents. The
            // root's name is left out, and the object needs at least one parent, or reading
            // transform.parent throws.
            if (_grid == null)
            {
                GameObject g = gameObject;
                string path = string.Empty;
                do
                {
                    path = g.name + "." + path;
                    g = g.transform.parent.gameObject;
                } while (g.transform.parent != null);

                Debug.LogErrorFormat("[{0}] on {1} GridLayoutGroup is null",GetType(), path);
                return;
            }
            Vector2 size = _grid.cellSize + _grid.spacing;
            // These counts are fractional. With a cell of 100 plus spacing of 10, a view 550 high
            // gives 5 lines, and content 1100 high gives _linesCount 10.
            _linesInViewRect = _rectView.rect.height / size.y;
            _linesCount = _rectContent.rect.height / size.y;
            _countElementInLine = _rectView.rect.width / size.x;
        }   

        public void MoveToObject(int position)
        {
            _position = position;
            StartCoroutine(Move());
        }

        private IEnumerator Move()
        {
            yield return 0;

            _oldScrollPosition = _scrollbar.value;//запоминаем текущее значение ползунка
            CalculateRect();

            // Example with 4 per line, 10 lines and 5 visible: position 18 gives 4.5, which
            // Mathf.Round turns into 4 because it rounds halves to even. half is 0.25. value
            // starts at 0.4, becomes 0.4 - 0.25*0.1*2 = 0.35, and the scrollbar target is 0.65.
            float line = Mathf.Round(_position / _countElementInLine);//определяем в какой строке находится нужный нам элемент
            float half = (_linesInViewRect / _linesCount / 2);//половина размера окна просмотра, нормализованно относительно всего размера контента

            float value = line / _linesCount;//нормализованное значение здоровый строки, относительно всего контента скролла
            value = value <= 0.5f ? value - half * (0.5f - value) * 2: value + half * (value - 0.5f) * 2;//приводим строку к верхнему центру окна, помним что (0,0) - нижняя левая точка
            float scrollPosition = 1f - Mathf.Clamp(value, 0f, 1f);//ограничиваем перемещение ползунка

             _scrollposition = scrollPosition;
            _move = true;
        }

        private void Update()
        {
            if (_move) //перемещаем ползунок плавно
            {
                // Stops once the last applied value equals the target. MoveTowards lands on the
                // target exactly, so this equality check ends the move.
                if (_oldScrollPosition == _scrollposition)
                {
                    _move = false;
                    return;
                }
         
                _scrollbar.value = Mathf.MoveTowards(_scrollbar.value, _scrollposition, _speed * Time.deltaTime);
                _oldScrollPosition = _scrollbar.value;
            }
        }

        private void SelectElement(int position)
        {
            if (_selected != null)
            {
                _selected.color = Color.white;
            }

            // position is 1-based: position 1 tints child 0 blue, and the previously selected
            // Image goes back to white.
            Transform t = _rectContent.GetChild(position - 1);
            _selected = t.GetComponent<Image>();
            _selected.color = Color.blue;
        }
    }
}
