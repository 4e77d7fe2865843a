/*
 * Directed half-edge of a node graph; its end node and geometry are derived from its twin's start
 * node.
 */
using System;
using Rhino;
using Rhino.Geometry;

namespace Fatten
{
    class HalfEdge
    {
        // Fields
        public Node StartNode; //source
        /// <summary>
        /// Points back along the same edge. All end-point queries go through it, so it must be set
        /// before they are called.
        /// </summary>
        public HalfEdge Twin; //pair
        public int Index;

        public HalfEdge()
        {
        }

        // Methods
        public Node GetEnd() { return (Twin.StartNode); }
        public Point3d GetStartPoint() { return (StartNode.Position); }
        public Point3d GetEndPoint() { return (GetEnd().Position); }
        public Line GetLine() { return new Line(GetStartPoint(), GetEndPoint()); }
        /// <summary>
        /// Points from start to end. With unitize false, the length equals the edge length.
        /// </summary>
        public Vector3d GetDirection(bool unitize)
        {
            Vector3d vec = GetEndPoint() - GetStartPoint();
            if (unitize) {
                vec.Unitize();
            }
            return vec;
        }
        /// <summary>
        /// Linear search of the start node's outgoing list; returns -1 if this half-edge is not in
        /// that list.
        /// </summary>
        public int GetIndexInStartOutgoing()
        {
            return StartNode.OutgoingHalfEdges.IndexOf(this);
        }
    }
}
