/*
 * Routes click and hide signals for describable objects to a handler and a view. The constructor
 * deactivates every view and indexes it by its DescriptionType. On a signal, the handler whose
 * Type matches the object is chosen, its TypeDescription selects the view, and on a click the
 * handler fills that view.
 */
using System.Collections.Generic;
using System.Linq;
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Signals;
using InteractableDescription.Test;
using InteractableDescription.Views;

namespace InteractableDescription
{
    public class DescriptionManager
    {
        private readonly List<BaseDescriptionManager> _managers;
        private readonly DescriptionClick _descriptionClick;
        private readonly DescriptionHide _descriptionHide;
        private readonly Dictionary<DescriptionType, List<BaseDescription>> _descriptions = new Dictionary<DescriptionType, List<BaseDescription>>();

        public DescriptionManager(List<BaseDescription> descriptions, List<BaseDescriptionManager> managers, DescriptionClick descriptionClick, DescriptionHide descriptionHide)
        {
            _managers = managers;
            _descriptionClick = descriptionClick;
            _descriptionHide = descriptionHide;
            
            _descriptionClick.Listen(OnClick);
            _descriptionHide.Listen(OnHide);
            
            // Dictionary.Add throws if two views share a Type, so each DescriptionType maps to
            // exactly one view, held as the sole entry of its list.
            foreach (var item in descriptions)
            {
                item.gameObject.SetActive(false);
                _descriptions.Add(item.Type, new List<BaseDescription>() { item });
            }
        }

        private void OnHide(BaseObjectDescription obj)
        {
            // Single throws unless exactly one handler matches; for example, two Food handlers or
            // none both fail here.
            var manager = _managers.Single(f => f.Type == obj.Type);
            var description = GetDescriptionByType(manager.TypeDescription);
            if (description == null) return;
            description.Hide();
        }

        private void OnClick(BaseObjectDescription obj)
        {
            // Same rule as in OnHide; an object type with no handler throws
            // InvalidOperationException instead of being ignored.
            var manager = _managers.Single(f => f.Type == obj.Type);
            var description = GetDescriptionByType(manager.TypeDescription);
            if (description == null) return;
            manager.Show(obj, description);
        }

        public BaseDescription GetDescriptionByType(DescriptionType type)
        {
            // The indexer throws KeyNotFoundException for a type with no view. Unity's == also
            // reports a destroyed view as null, which yields null here.
            var descriptions = _descriptions[type];
            if (descriptions[0] == null) return null;
            // An open view is hidden before being handed back, so a new Show replaces what is on
            // screen instead of drawing over it.
            if (descriptions[0].gameObject.activeSelf)
            {
                descriptions[0].Hide();
            }
            return descriptions[0];
        }

    }
}
