/*
 * Builds a U3DFile from scene parts. A static Build creates a builder and may record the enabled
 * cross-section planes. BuildFile then starts a new file, lets each visible part write itself
 * through BuildU3D(this), and collects that part's groups into the out list. Progress and message
 * callbacks are raised once per part. The three dictionaries start empty for each builder and are
 * reachable by parts through the builder they receive.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Properties;

namespace DradeZa.PDFGraphics3D.U3D
{
	public class U3DFileBuilder
	{
		public Dictionary<string, string> MaterialDict { get; private set; }
		public Dictionary<string, uint> ShaderIndexDict { get; private set; }
		public Dictionary<string, string> ShaderDict { get; private set; }

		public static U3DFile Build(List<SceneNode> pParts)
		{
			List<SceneNode> addedParts;
			var builder = new U3DFileBuilder();
			// This overload passes no-op callbacks and no cross sections, and it discards the list
			// of added groups.
			return builder.BuildFile(pParts, p => { }, m => { }, out addedParts);
		}

		public static U3DFile Build(List<SceneNode> pParts, List<SectionPlane> pCrossSections, Action<float> pUpdateProgress, Action<string> pUpdateMessage, out List<SceneNode> pAddedParts)
		{
			var builder = new U3DFileBuilder();

			if (pCrossSections != null)
			{
				// Replaces the empty list made by the constructor, so disabled sections are
				// dropped; a null list leaves no planes and HasCrossSections false.
				builder.m_oCrossSections = new List<BBPlane>(pCrossSections.Count);
				foreach (var section in pCrossSections)
				{
					if(!section.Enabled)
						continue;
					builder.m_oCrossSections.Add(new BBPlane(section.Plane.Normal, section.Plane.Distance));
				}
			}

			return builder.BuildFile(pParts, pUpdateProgress, pUpdateMessage, out pAddedParts);
		}

		public U3DFile File => m_oFile;

		private U3DFileBuilder()
		{
			m_oFile = null;
			MaterialDict = new Dictionary<string, string>();
			ShaderIndexDict = new Dictionary<string, uint>();
			ShaderDict = new Dictionary<string, string>();
			m_oCrossSections = new List<BBPlane>(6);
		}

		private U3DFile BuildFile(List<SceneNode> pParts, Action<float> pUpdateProgress, Action<string> pUpdateMessage, out List<SceneNode> pAddedParts)
		{
			pAddedParts = new List<SceneNode>(pParts.Count);
			m_oFile = new U3DFile(UtilitiesFactory.Worker.CreateFileSourceFactory());
			pUpdateProgress?.Invoke(0);
			pUpdateMessage?.Invoke(Resources.StrProcessing + " 0 / " + pParts.Count);

			int nProcessed = 0;
			// Progress is reported before the counter is raised, so with 4 parts the values are 0,
			// 0.2475, 0.495 and 0.7425. With 0 parts this is infinity but is never used.
			float progressPerIteration = 0.99f / pParts.Count;

			foreach (var pPart in pParts)
			{
				// Hidden parts add nothing to the file, yet still count toward progress and the
				// message.
				if (pPart.Visible)
				{
					pPart.BuildU3D(this);

					foreach (var group in pPart.AllGroups)
					{
						pAddedParts.Add(group);
					}
				}

				pUpdateProgress?.Invoke(nProcessed * progressPerIteration);
				++nProcessed;
				pUpdateMessage?.Invoke(Resources.StrProcessing + " " + nProcessed + " / " + pParts.Count);
			}

			return m_oFile;
		}

		public IEnumerable<BBPlane> CrossSections => m_oCrossSections;
		public bool HasCrossSections => m_oCrossSections.Count > 0;

		private U3DFile m_oFile;
		private List<BBPlane> m_oCrossSections;
	}
}
