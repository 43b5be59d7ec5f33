using System;
using UnityEngine;

namespace Mivolia.VPaint
{
    /// <summary>
    /// Encapsulates vertex data for a single applied vpaint stamp.
    /// 
    /// Consists of a colorer object (> IVPaintIdentifier) and a list of vertex colors and transparencies.
    /// </summary>
    [Serializable]
    public class VPaintVertexData
    {
        /// <summary>
        /// Colorer that applied this change.
        /// </summary>
        public UnityEngine.Object colorer;

        public IVPaintIdentifier identifier
        {
            get { return colorer as IVPaintIdentifier; }
            // Stores null when the identifier is not a UnityEngine.Object.
            set { colorer = value as UnityEngine.Object; }
        }

        public VPaintObject vpaintObject
        {
            get { return colorer as VPaintObject; }
            set { colorer = value; }
        }

        /// <summary>
        /// Vertex colors at the time of the change.
        /// </summary>
        public Color[] colors;

        /// <summary>
        /// Transparency for each affected vertex at the time of the change.
        /// </summary>
        public float[] transparency;

        /// <summary>
        /// Clone the change in order to create a redo / undo step.
        /// </summary>
        public VPaintVertexData Clone()
        {
            VPaintVertexData clone = new VPaintVertexData();
            // The colorer reference is shared, but the arrays are new, so editing the clone leaves
            // this step's colours unchanged.
            clone.colorer = this.colorer;
            clone.colors = new Color[this.colors.Length];
            // Both arrays take the length of colors, so transparency must be at least that long or
            // the copy throws.
            clone.transparency = new float[this.colors.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                clone.colors[i] = this.colors[i];
                clone.transparency[i] = this.transparency[i];
            }
            return clone;
        }
    }
}
