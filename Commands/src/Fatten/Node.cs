/*
 * Graph vertex that owns its outgoing half-edges and derives neighbours, neighbour positions and
 * direction vectors from them, in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;

namespace Fatten
{
    class Node
    {
        // Fields
        public Point3d Position;
        public List<HalfEdge> OutgoingHalfEdges;
        public Vector3d Normal;
        public int Index;

        // Constructors
        public Node(Point3d position, int index)
        {
            Position = position;
            Index = index;
            // Starts with no edges and a zero normal; callers add half-edges to this list
            // themselves.
            OutgoingHalfEdges = new List<HalfEdge>();
            Normal = Vector3d.Zero;
        }

        // Methods
        public List<Node> GetNeighbours()
        {
            List<Node> list = new List<Node>();
            foreach (HalfEdge item in OutgoingHalfEdges) {
                list.Add(item.GetEnd());
            }
            return list;
        }
        public List<Point3d> GetNeighbourPositions()
        {
            List<Node> neighbours = GetNeighbours();
            List<Point3d> points = new List<Point3d>();
            foreach (Node item in neighbours) {
                points.Add(item.Position);
            }
            return points;
        }
        /// <summary>
        /// Each vector points from this node to a neighbour. For example, a node at (0,0,0) with a
        /// neighbour at (2,0,0) gives (2,0,0), or (1,0,0) when unitize is true.
        /// </summary>
        public List<Vector3d> GetNeighbourVectors(bool unitize)
        {
            List<Vector3d> vectors = new List<Vector3d>();
            List<Point3d> points = GetNeighbourPositions();

            foreach (Point3d p in points) {
                Vector3d v = p - Position;
                if (unitize) {
                    v.Unitize();
                }
                vectors.Add(v);
            }
            return vectors;
        }
        /// <summary>
        /// Counts outgoing half-edges, including any duplicates.
        /// </summary>
        public int GetValence() { return (OutgoingHalfEdges.Count); }
    }
}
