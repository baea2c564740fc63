/*
 * Holds IManufacture state without any production logic: recipe, cells and progress are freely
 * settable, while Estimaged, Percentage and Duration can be written only from within the class.
 */
using System;
using Containers.Models;
using Survival.Models;

namespace Manufactures
{
    public partial class DropContainer : IManufacture
    {
        public DropContainer()
        {
            
        }

        public StationRecipe Recipe { get; set; }
        public Cell[] Input { get; set; }
        public Cell[] Output { get; set; }
        public LongEntry Progress { get; set; }
        public long Estimaged { get; private set; }
        public float Percentage { get; private set; }
        public int Duration { get; private set; }
    }
}
