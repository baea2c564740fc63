/*
 * Lookup asset for anchor requirements. GetRequirements returns the first requirement of the model
 * whose Uid matches the anchor, or of the first stored model when none matches. The list and each
 * model's requirements must therefore be non-empty.
 */
using System.Collections.Generic;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.GlobalMap.Data
{
    [CreateAssetMenu(fileName = nameof(AnchorRequired), menuName = "Islands/" + nameof(AnchorRequired), order = 0)]
    public class AnchorRequired : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_anchors")] [SerializeField] private List<AnchorRequiredModel> _anchors;

        public AnchorRequiredModel.Requirement GetRequirements(int anchor)
        {
            AnchorRequiredModel model = _anchors.Find(a => a.Uid == anchor);
            return model == null ? _anchors[0].Requirements[0] : model.Requirements[0];
        }

        public override void Clear()
        {
            _anchors.Clear();
        }
    }
}
