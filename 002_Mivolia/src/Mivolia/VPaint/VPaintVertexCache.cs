using System;
using UnityEngine;

namespace Mivolia.VPaint
{
    /// <summary>
    /// Encapsulates cached vertices of a target object
    /// </summary>
    [Serializable]
    public class VPaintVertexCache
    {
        /// <summary>
        /// target object
        /// </summary>
        public UnityEngine.Object obj;

        public VPaintObject vpaintObject
        {
            // Returns null when obj is not a VPaintObject, so callers must check before use.
            get { return obj as VPaintObject; }
            set { obj = value; }
        }

        /// <summary>
        /// cached vertices
        /// </summary>
        public Vector3[] vertices;
    }
}
