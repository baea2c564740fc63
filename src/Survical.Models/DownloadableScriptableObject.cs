/*
 * Base asset holding a serialized string exposed read-only, plus a virtual Clear that subclasses
 * may override.
 */
using UnityEngine;

namespace Survival.Models
{
    public class DownloadableScriptableObject : ScriptableObject
    {
        [SerializeField] private string _spreadSheetDownloader;

        public virtual void Clear()
        {
            
        }

        public string SpreadSheetDownloader => _spreadSheetDownloader;
    }
}
