/*
 * Dumps the node hierarchy from a root AbstractNode as nested dictionaries, optionally only
 * visible nodes, and reports the port size as floats.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Poco
{
    public interface IDumper
    {
        AbstractNode getRoot();
        Dictionary<string, object> dumpHierarchy();
        Dictionary<string, object> dumpHierarchy(bool onlyVisibleNode);
        List<float> getPortSize();
    }
}
