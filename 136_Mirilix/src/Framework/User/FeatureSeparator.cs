/*
 * Keeps a ToolStripSeparator shown only while at least one of its listed features is visible. The
 * constructor subscribes to each found feature's visibility event, creates the separator and
 * computes the first state; later events update it. A feature becoming visible shows the separator
 * at once, while one being hidden forces a rescan of every listed feature.
 */
namespace Mirilix.Framework.User
{
    using System;
    using System.Windows.Forms;

    public class FeatureSeparator
    {
        private string[] features;
        private ToolStripSeparator separator;
        private bool visible;

        internal FeatureSeparator(params string[] pFeatures)
        {
            this.features = pFeatures;
            if (this.features != null)
            {
                FeatureManager redline = Mirilix.Framework.Redline.Core.FeatureManager;
                foreach (String str in this.features)
                {
                    // Names that GetAny does not resolve are never subscribed, and the rescan
                    // counts them as hidden.
                    AFeature feature = redline.GetAny(str);
                    if (feature != null)
                    {
                        feature.OnVisibleChanged += new DradeZa.HandlerStringBool(this.OnFeatureVisibleChanged);
                    }
                }
            }
            this.separator = new ToolStripSeparator();
            // Starting at true means a false result below is actually written to the separator,
            // since SetVisible skips unchanged values.
            this.visible = true;
            this.UpdateVisibility();
        }

        private void SetVisible(bool p_b)
        {
            if (p_b != this.visible)
            {
                this.visible = p_b;
                this.separator.Visible = this.visible;
            }
        }

        private void OnFeatureVisibleChanged(string p_0, bool p_1)
        {
            if (p_1)
            {
                this.SetVisible(true);
            }
            else
            {
                // Rescan because another feature may still be visible; e.g. with A and B both
                // shown, hiding A keeps the separator.
                this.UpdateVisibility();
            }
        }

        private void UpdateVisibility()
        {
            bool flag = false;
            // A null or empty list leaves the flag false, so the separator is hidden.
            if (this.features != null)
            {
                FeatureManager redline = Mirilix.Framework.Redline.Core.FeatureManager;
                foreach (String str in this.features)
                {
                    AFeature feature = redline.GetAny(str);
                    if ((feature != null) && feature.Visible)
                    {
                        flag = true;
                        break;
                    }
                }
            }
            this.SetVisible(flag);
        }

        public ToolStripSeparator Separator
        {
            get
            {
                return this.separator;
            }
        }
    }
}
