/*
 * Reads stamp properties as string pairs and sets subject, author, blend mode, opacity and
 * rotation; GraphicsUtil aliases Mirilix.Core.Utilities.GraphicsUtil.
 */
using System.Collections.Generic;
using Mirilix.Core.Utilities;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Revu.Model.Core.Interfaces
{
	public interface IStampServiceAPI
	{
		Dictionary<string, string> GetStampProperties();
		void SetStampProperties(string pSubject, string pAuthor, GraphicsUtil.BlendModeEnum pBlendMode, int pOpacity, int pRotation);
	}
}
