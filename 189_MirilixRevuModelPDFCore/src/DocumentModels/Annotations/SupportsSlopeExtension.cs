using System;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
	public static class SupportsSlopeExtension
	{
		/// <summary>
		/// Rewrites the slope in another slope type, keeping the angle it stands for: a pitch is the
		/// rise over the pitch run, a degree slope the angle itself, a grade the rise per 100 of run.
		/// The slope type itself is left for the caller to set.
		/// </summary>
		public static void UpdateSlopeValueToNewType(this ISupportsSlope pModel, SlopeTypeEnum pNewType)
		{
			if (pModel.SlopeType == pNewType)
				return;

			double angle;
			switch (pModel.SlopeType)
			{
				case SlopeTypeEnum.Pitch:
					angle = pModel.PitchRun != 0 ? Math.Atan(pModel.Slope / pModel.PitchRun) : 0;
					break;
				case SlopeTypeEnum.Degree:
					angle = pModel.Slope * Math.PI / 180;
					break;
				default:
					angle = Math.Atan(pModel.Slope / 100);
					break;
			}

			switch (pNewType)
			{
				case SlopeTypeEnum.Pitch:
					pModel.Slope = (float)(Math.Tan(angle) * pModel.PitchRun);
					break;
				case SlopeTypeEnum.Degree:
					pModel.Slope = (float)(angle * 180 / Math.PI);
					break;
				default:
					pModel.Slope = (float)(Math.Tan(angle) * 100);
					break;
			}
		}
	}
}
