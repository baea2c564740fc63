/*
 * Empty marker attribute for tagging serialized fields; it carries no data.
 */
using UnityEngine;

namespace Acme.Helpers
{
    public class EnumFlagsListAttribute : PropertyAttribute
    {
    }
}
