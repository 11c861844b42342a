/*
 * Wraps a feature as a list-view row whose text is the feature ID, with its display and shortcut
 * strings as the next two columns, and uses text and background colours to show its enabled and
 * checked states.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Mirilix.Framework.User
{
  public class FeatureListItem : ListViewItem
  {
    private AFeature m_Feature;

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="pFeature"></param>
    public FeatureListItem( AFeature pFeature ) : base()
    {
      m_Feature = pFeature;
      this.Text = pFeature.ID;
      this.SubItems.Add( pFeature.DisplayString );
      this.SubItems.Add( pFeature.ShortcutString );
    }

    public AFeature AFeature
    {
      get { return this.m_Feature; }
    }

    internal void UpdateSubItems()
    {
      // Index 0 is the row's own Text, so indices 1 and 2 are the two columns the constructor
      // added; call this after the feature's strings change.
      this.SubItems[1].Text = m_Feature.DisplayString;
      this.SubItems[2].Text = m_Feature.ShortcutString;
    }

    public void SetEnabled( bool pEnabled )
    {
      if( pEnabled )
      {
        this.ForeColor = Color.Black;
      }
      else
      {
        this.ForeColor = Color.Gray;
      }
    }

    public void SetChecked( bool pChecked )
    {
      if( pChecked )
      {
        this.BackColor = Color.LightBlue;
      }
      else
      {
        this.BackColor = Color.White;
      }
    }
  }
}
