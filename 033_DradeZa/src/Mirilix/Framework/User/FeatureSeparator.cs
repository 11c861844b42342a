namespace Mirilix.Framework.User
{
	using Mirilix.Framework.Items;

	using System.Windows.Forms;

	/// <summary>
	/// Represents a contextual menu separator that only displayed when one or more of its features are visible.
	/// </summary>
	/// <remarks><para>
	/// Contextual menu separators will not be visible unless their features are visible.
	/// When none of their associated features are visible, contextual menu separators are hidden.
	/// Use this class to ensure that a separator is only displayed when one or more of its features are visible.
	/// </para></remarks>
	public class FeatureSeparator
	{
		#region Fields

		private string[] features;

		private ToolStripSeparator separator;

		private bool visible;

		#endregion

		#region Constructors

		/// <summary>
		/// Names that the feature manager cannot resolve are skipped, so they never subscribe and
		/// never count towards visibility. A null array leaves the separator hidden.
		/// </summary>
		internal FeatureSeparator(params string[] pFeatures)
		{
			this.features = pFeatures;

			if (this.features != null)
			{
				FeatureManager fm = Redline.Core.FeatureManager;

				AFeature f;

				foreach (string s in this.features)
				{
					f = fm.GetAny(s);

					if (f != null)
					{
						f.OnVisibleChanged += new HandlerStringBool(this.OnFeatureVisibleChanged);
					}
				}
			}

			this.separator = new ToolStripSeparator();

			// Starts true so that SetVisible's change check writes the computed value to the
			// separator even when it is false.
			this.visible = true;

			this.UpdateVisibility();
		}

		#endregion

		#region Private Methods

		private void SetVisible(bool pVisible)
		{
			// Only a real change is written to the separator, so repeated notifications cost
			// nothing.
			if (pVisible != this.visible)
			{
				this.visible = pVisible;
				this.separator.Visible = this.visible;
			}
		}

		private void OnFeatureVisibleChanged(string pFeature, bool pVisible)
		{
			// One visible feature is enough to show the separator, so no rescan is needed. Hiding
			// one feature may still leave others visible, so that case rescans all of them.
			if (pVisible)
			{
				this.SetVisible(true);
			}
			else
			{
				this.UpdateVisibility();
			}
		}

		private void UpdateVisibility()
		{
			bool show = false;

			FeatureManager fm = Redline.Core.FeatureManager;

			AFeature f;

			if (this.features != null)
			{
				foreach (string s in this.features)
				{
					f = fm.GetAny(s);

					if (f != null && f.Visible)
					{
						show = true;
						break;
					}
				}
			}

			this.SetVisible(show);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the <see cref="ToolStripSeparator"/> instance that represents this contextual menu separator.
		/// </summary>
		public ToolStripSeparator Separator
		{
			get
			{
				return this.separator;
			}
		}

		#endregion
	}
}
