/*
 * Holds the exported data for one Navisworks model item: its meshes and line points, a
 * transformation matrix, a world-space bounding box, opacity and colour, plus an id and a display
 * name. All fields are public and are filled by calling code. The only logic is the DisplayName
 * setter, which strips every character outside the 7-bit ASCII range before storing the name.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Drawing;

using Mirilix.Core.NORTEVEX;

namespace NavisworksRibbon2014.U3D
{
    public class Navisworks3DObject
    {
        #region Member Variables

        public List<Mesh> Meshes = new List<Mesh>();

        public List<BBVector3> Lines = new List<BBVector3>();

        public BBMatrix44 TransformationMatrix;

        /// <summary>
        /// Starts with the minimum corner at MaxValue and the maximum corner at MinValue, an
        /// inverted box that encloses no point.
        /// </summary>
        public BBBoundingBox WorldBoundingBox =
            new BBBoundingBox(BBVector3.MaxValue, BBVector3.MinValue);

        public bool HasGeometry = false;     // Is there anything actually in the Meshes or Lines list
        public float Opacity = 1.0f;
        public Color ActiveColor = Color.Black;

        public Autodesk.Navisworks.Api.ModelItem modelItem;

        public String ObjectId;
		
		protected String m_sDisplayName;
		
		#endregion

        public Navisworks3DObject()
        {
        }

        #region Properties

		public String DisplayName
		{
			get
			{
				return m_sDisplayName;
			}
			set
			{
                m_sDisplayName = EscapeXMLEntities(value);
			}
		}

        #endregion

        #region Protected Methods

        /// <summary>
        /// Only removes characters above U+007F, so "Café &lt;A&gt;" becomes "Caf &lt;A&gt;"; null
        /// or empty input is returned unchanged.
        /// </summary>
        protected String EscapeXMLEntities( String inputString )
		{
			if( String.IsNullOrEmpty( inputString ) )
			{
				return inputString;
			}

            inputString = Regex.Replace(inputString, @"[^\u0000-\u007F]", string.Empty);

            return inputString;
		}

        #endregion

    }
}
