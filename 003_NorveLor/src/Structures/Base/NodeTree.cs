/*
 * Wraps a flat list of Node objects that starts empty; any tree shape comes only from the nodes'
 * own fields.
 */
using System.Collections.Generic;

namespace NorveLor.Structures.Base
{
    public class NodeTree
    {
        private List<Node> _results;

        public List<Node> Results { get => _results; set => _results = value; }

        public NodeTree()
        {
            _results = new List<Node>();
        }
    }
}
