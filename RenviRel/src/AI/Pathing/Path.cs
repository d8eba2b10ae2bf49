/*
 * Holds a set of path nodes; Nodes is built from this object's transform on first access and
 * reused after that.
 */
using ZalvaTor.Tools;
using UnityEngine;

namespace RenviRel.AI.Pathing
{
    public class Path : MonoBehaviour
    {
        private TransformCollection nodes;
        public TransformCollection Nodes { get { return nodes ?? (nodes = new TransformCollection(transform)); } }
    }
}
