/*
 * Declares an empty class in the Survival.Controllers namespace, with no members or behavior.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Widgets.UI;
using Acme.Utils;
using ModestTree;
using Things.Models;
using UnityEngine;

namespace Survival.Controllers
{
    public class RecipesSaveLoadManager
    {
    }
}
