// Stand-in for the Poco (Airtest) Unity SDK: the node type that src/'s IDumper returns; no UI is ever dumped.
namespace Poco
{
    public abstract class AbstractNode { }
}
