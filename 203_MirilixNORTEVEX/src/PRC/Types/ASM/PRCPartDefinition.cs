/*
 * Reads and writes one part definition record, with its fields in a fixed order: type tag, base
 * content with graphics, bounding box, counted representation items, markup, counted views and
 * user data. Read rejects a record whose leading tag is not the part definition type. Otherwise it
 * builds the instance and ties it to its file structure before any content is parsed. Write emits
 * the same sequence, so the two methods must keep their field order in step for a written part to
 * read back.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Content.General;
using Mirilix.NORTEVEX.PRC.Types.Markup;
using Mirilix.NORTEVEX.PRC.Types.RI;
using Mirilix.NORTEVEX.PRC.Content.FileStructure;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.PRC.Types.ASM
{
	#region PRCPartDefinition

	/// <summary>
	/// Part definition in the file structure
	/// </summary>
	public class PRCPartDefinition : PRCDataType
	{
		/// <summary>
		/// Constructor of PRCPartDefinition
		/// </summary>
		public PRCPartDefinition() : base(Constants.PRCTypes.PRC_TYPE_ASM_PartDefinition, true)
		{
			// These properties stay null until Read assigns them. RepresentationItems and Views
			// are not touched here, so they also start null, and a fresh instance holds no lists.
			ContentPRCBaseWithGraphics = null;
			BoundingBox = null;
			MarkupData = null;
			UserData = null;
		}

		#region Properties
		public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics
		{
			get { return this.m_oContentPRCBaseWithGraphics; }
			private set { this.m_oContentPRCBaseWithGraphics = value; }
		}

		public PRCBoundingBox BoundingBox
		{
			get { return this.m_oBoundingBox; }
			private set { this.m_oBoundingBox = value; }
		}

		public List<APRCRepresentationItem> RepresentationItems
		{
			get { return this.m_lstRepresentationItems; }
			private set { this.m_lstRepresentationItems = value; }
		}

		public PRCMarkupData MarkupData
		{
			get { return this.m_oMarkupData; }
			private set { this.m_oMarkupData = value; }
		}

		/// <summary>
		/// [... name="ViewCount"] int32
		/// </summary>
		public List<PRCMarkupView> Views
		{
			get { return this.m_lstViews; }
			private set { this.m_lstViews = value; }
		}

		public PRCUserData UserData
		{
			get { return this.m_oUserData; }
			private set { this.m_oUserData = value; }
		}
		#endregion

		#region Reading and writing
		/// <summary>
		/// Parse PRCPartDefinition
		/// </summary>
		/// <param name="prcReader">the reading stream owned by the file read</param>
		/// <param name="pFileStructure">the filestructure to read</param>
		/// <returns>the PRCPartDefinition read</returns>
		public static PRCPartDefinition Read(PRCReader prcReader, PRCFileStructure pFileStructure)
		{
			// The tag is consumed before the check, so a mismatch returns null with the stream
			// already one integer further on.
			uint type = prcReader.ReadUnsignedInteger();
			if (type != Constants.PRCTypes.PRC_TYPE_ASM_PartDefinition)
				return null;

			prcReader.Indent("PartDefinition");

			PRCPartDefinition pd = new PRCPartDefinition();
			// FileStructure is set before the base content is read because that read receives pd
			// itself.
			pd.FileStructure = pFileStructure;

			pd.ContentPRCBaseWithGraphics = PRCContentPRCBaseWithGraphics.Read(prcReader, pd.IsReferenceable, pd);

			pd.BoundingBox = PRCBoundingBox.Read(prcReader);

			uint count = prcReader.ReadUnsignedInteger("RepresentationItemCount");
			// The unsigned count is cast with no check. A value above int.MaxValue, such as
			// 3000000000, becomes negative, and the loop then runs zero times.
			int i = (int)count;
			pd.RepresentationItems = new List<APRCRepresentationItem>();
			// A failing representation item is logged and rethrown, since the stream position after
			// it would be undefined.
			for (int ri = 0; ri < i; ri++)
			{
				try
				{
					// Each item is read through APRCRepresentationItem.Read, which picks the
					// concrete item type, and the items are appended in stream order.
					pd.RepresentationItems.Add(APRCRepresentationItem.Read(prcReader, pFileStructure));
				}
				catch (Exception e)
				{
					Console.WriteLine("Exception! PartDef.RepItem[" + ri + "]: " + e.Message);
					throw;
				}
			}

			// Markup, views and user data share one catch; a failure is logged and rethrown
			// rather than returning an object with null properties.
			try
			{
				pd.MarkupData = PRCMarkupData.Read(prcReader);

				// The view count uses the same unchecked uint-to-int cast as the representation
				// item count.
				count = prcReader.ReadUnsignedInteger("ViewCount");// int32
				i = (int)count;
				pd.Views = new List<PRCMarkupView>();
				for (int v = 0; v < i; v++)
				{
					pd.Views.Add(PRCMarkupView.Read(prcReader));
				}

				pd.UserData = PRCUserData.Read(prcReader);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				throw;
			}

			// Dedent is reached only when every read above succeeded, because both catch blocks
			// rethrow.
			prcReader.Dedent("PartDefinition");

			return pd;
		}

		internal void Write(PRCWriter prcWriter)
		{
			// The tag is written first so that Read's type check accepts the record. Each list
			// count is written as its Count cast to uint, just before that list's elements.
			prcWriter.WriteUnsignedInteger(Constants.PRCTypes.PRC_TYPE_ASM_PartDefinition);
			ContentPRCBaseWithGraphics.Write(prcWriter, IsReferenceable);
			BoundingBox.Write(prcWriter);
			prcWriter.WriteUnsignedInteger((uint) RepresentationItems.Count);
			foreach (APRCRepresentationItem repItem in RepresentationItems)
			{
				repItem.Write(prcWriter);
			}
			MarkupData.Write(prcWriter);
			prcWriter.WriteUnsignedInteger((uint) Views.Count);
			foreach (PRCMarkupView pmv in Views)
			{
				pmv.Write(prcWriter);
			}
			UserData.Write(prcWriter);
		}
		#endregion

		#region Private members
		private PRCContentPRCBaseWithGraphics m_oContentPRCBaseWithGraphics;

		private PRCBoundingBox m_oBoundingBox;

		/// <summary>
		/// [... name="RepresentationItemCount"] int32
		/// </summary>
		private List<APRCRepresentationItem> m_lstRepresentationItems;

		private PRCMarkupData m_oMarkupData;

		private List<PRCMarkupView> m_lstViews;

		private PRCUserData m_oUserData;
		#endregion
	}
	#endregion
}
