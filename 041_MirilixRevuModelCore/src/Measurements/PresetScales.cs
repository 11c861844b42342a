/*
 * Keeps an observable list made of the custom scales read through IPresetScalesIO, then a
 * separator if any custom scales exist, then the default presets. Add and remove change only the
 * part before the defaults. Both then save every non-separator item through the same IO object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.Model.Core.Measurements
{
	public class PresetScales : RangeObservableCollection<Scale>
	{
		public static PresetScales Scales { get; set; }

		private readonly IPresetScalesIO _iPresetScalesIO;

		/// <summary>
		/// Construct the list from the custom scales (if any) plus the default scales.
		/// </summary>
		public PresetScales(IPresetScalesIO iPresetScalesIO)
		{
			_iPresetScalesIO = iPresetScalesIO;

			List<Scale> lCustomScales = (iPresetScalesIO != null) ? iPresetScalesIO.ReadCustomScales() : null;
			if (!lCustomScales.IsNullOrEmpty())
			{
				AddRange(lCustomScales);
				Add(Scale.SEPARATOR_ITEM);
			}

			var lDefaultPresetScales = new DefaultPresetScales();
			AddRange(lDefaultPresetScales);
		}

		public void AddPresetScale(Scale pScale)
		{
			if (Contains(pScale)) return;

			List<Scale> lDefaults = new DefaultPresetScales();

			// The separator is present only when custom scales are, so this tells whether a new
			// separator must be inserted.
			bool hasCustomScales = this.Any(i => i.IsSeparator);

			for (int i = 0; i < Count; i++)
			{
				// The scale goes before the first item that has a larger base value, or the same
				// base and a larger target, or is the separator or a default. Units are not
				// compared. With no custom scales, index 0 is a default, so the scale lands at 0
				// and a separator at 1.
				if (pScale.BaseValue < this[i].BaseValue ||
				    pScale.BaseValue.Equals(this[i].BaseValue) && pScale.TargetValue < this[i].TargetValue ||
				    this[i].IsSeparator || lDefaults.Contains(this[i]))
				{
					Insert(i, pScale);
					if (hasCustomScales) break;

					Insert(i + 1, Scale.SEPARATOR_ITEM);
					break;
				}
			}

			_iPresetScalesIO?.WritePresetScales(this.Where(i => !i.IsSeparator).ToList());

			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.PresetScales, "PresetScaleAdded");
		}

		public void RemovePresetScale(Scale pScale)
		{
			if (!Contains(pScale) || pScale.IsDefault) return;
			Remove(pScale);
			// Removing the last custom scale leaves the separator first, so the separator is
			// dropped as well.
			if (this[0].IsSeparator)
				Remove(this[0]);
			_iPresetScalesIO?.WritePresetScales(this.Where(i => !i.IsSeparator).ToList());
		}
	}
}
