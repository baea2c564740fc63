/*
 * Two serializable lists of Select steps, main and support, both starting empty.
 */
using System;
using System.Collections.Generic;
using InteractableInterface;

namespace Quests
{
    [Serializable]
    public class SelectSteps
    {
        public List<Select> MainSteps = new List<Select>();
        public List<Select> SupportSteps = new List<Select>();
    }
}
