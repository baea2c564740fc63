/*
 * Defines the contract for each description handler: the object type it answers for, the
 * description view it needs, and how it fills that view with an object's data.
 */
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;

namespace InteractableDescription.Abstracts
{
    public abstract class BaseDescriptionManager
    {
        public abstract ObjectDescriptionType Type { get; }
        public abstract DescriptionType TypeDescription { get; }
        
        public abstract void Show(BaseObjectDescription obj, BaseDescription description);
    }
}
