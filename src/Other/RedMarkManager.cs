/*
 * Answers two questions about a recipe's result: whether its item is flagged single, and whether
 * it already exists as built, in a chest or in the container.
 */
using Construct.Controllers;
using Containers.Controllers;
using Things.Models;

namespace Other
{
    public class RedMarkManager
    {
        private readonly StackContainer _container;
        private readonly Builder _builder;

        public RedMarkManager(StackContainer container, Builder builder)
        {
            _container = container;
            _builder = builder;
        }

        public bool IsSingle(Recipe recipe)
        {
            // A result with no Item is never single.
            return recipe.Result.Item != null && recipe.Result.Item.Single;
        }

        public bool IsBuilded(Recipe recipe)
        {
            var uid = recipe.Result.Thing.Uid;
            return _builder.IsItemAlreadyBuilded(uid) || _builder.IsItemInChest(uid) || _container.Contains(recipe.Result.Thing);
        }
    }
}
