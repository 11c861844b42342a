using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Mirilix.Redline.DockTabs;
using Mirilix.Redline.DockTabs.Markup.Filter;
using Mirilix.Redline.Properties;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Redline.Dialogs.Markup
{
	/// <summary>
	/// Summary description for DialogCustomFilter.
	/// </summary>
	public class DialogCustomFilter : Dialog
	{
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
            if ( components != null )
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogCustomFilter));
            this.m_oStatementsLabel = new System.Windows.Forms.Label();
            this.m_oFilterBuilder = new Mirilix.Redline.Dialogs.Markup.CustomFilterBuilder();
            this.m_oResetButton = new System.Windows.Forms.Button();
            this.m_oBox = new System.Windows.Forms.GroupBox();
            this.m_oTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.m_oBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.OnOKClicked);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // labelStatement
            // 
            resources.ApplyResources(this.m_oStatementsLabel, "labelStatement");
            this.m_oStatementsLabel.AutoEllipsis = true;
            this.m_oStatementsLabel.Name = "labelStatement";
            // 
            // customFilterBuilder
            // 
            resources.ApplyResources(this.m_oFilterBuilder, "customFilterBuilder");
            this.m_oFilterBuilder.Name = "customFilterBuilder";
            // 
            // buttonReset
            // 
            resources.ApplyResources(this.m_oResetButton, "buttonReset");
            this.m_oResetButton.Name = "buttonReset";
            this.m_oResetButton.UseVisualStyleBackColor = true;
            this.m_oResetButton.Click += new System.EventHandler(this.OnResetClicked);
            // 
            // groupBox
            // 
            this.m_oBox.Controls.Add(this.m_oFilterBuilder);
            this.m_oBox.Controls.Add(this.m_oStatementsLabel);
            resources.ApplyResources(this.m_oBox, "groupBox");
            this.m_oBox.Name = "groupBox";
            this.m_oBox.TabStop = false;
            // 
            // DialogCustomFilter
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_oBox);
            this.Controls.Add(this.m_oResetButton);
            this.Name = "DialogCustomFilter";
            this.Controls.SetChildIndex(this.m_oResetButton, 0);
            this.Controls.SetChildIndex(this.m_oBox, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.m_oBox.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#region Members

      private IContainer components;

		private Label m_oStatementsLabel;

		private CustomFilterBuilder m_oFilterBuilder;
        
      private Button m_oResetButton;
		
      private GroupBox m_oBox;

      private ToolTip m_oTooltip;

      private DockTabMarkup m_oDockTabMarkup;

		private List< ATLSubItem > m_colSubItems;

		private MarkupFilter m_oFilter;

		#endregion Members

		#region Constructors

		/// <summary>
		/// Builds the dialog around one column; pSubItems supplies the choices offered for that
		/// column and the values used to match a saved filter back to them.
		/// </summary>
		internal DialogCustomFilter( DockTabMarkup pDockTabMarkup, MarkupFilter pFilter, List< ATLSubItem > pSubItems, TLColumn pColumn )
		{
			InitializeComponent();

			// Save for later.
			m_oDockTabMarkup = pDockTabMarkup;
			m_colSubItems = pSubItems;

			// Must run after InitializeComponent, because the builder control only exists once the
			// designer code has created it.
			m_oFilterBuilder.Initialize( pSubItems );

			// Save the filter for the change handler.
			m_oFilter = pFilter;

			m_oBox.Text = pColumn.Text;

			// The statement text is left blank here and is only filled in on load, once the saved
			// filter has been applied.
			m_oStatementsLabel.Text = "";
			
			// Set change handler to trigger statement text update.
			m_oFilterBuilder.OnUpdate += OnFilterUpdated;
		}

		#endregion Constructors

		#region Event handlers

		/// <summary>
		/// Event handler for a change to the dialog.
		/// </summary>
		private void OnFilterUpdated()
		{
			UpdateStatementText();
		}

		/// <summary>
		/// Updates the statement text based on the current filter.
		/// </summary>
		private void UpdateStatementText()
		{
			var oStatementBuilder = new StringBuilder();
			m_oFilterBuilder.GetStatement( oStatementBuilder );
			m_oStatementsLabel.Text = oStatementBuilder.ToString();

			// If the width of the statement is longer than we can fit in the label,
			// use a tooltip.
			if( m_oStatementsLabel.PreferredWidth > m_oStatementsLabel.Width )
			{
            m_oTooltip.SetToolTip( m_oStatementsLabel, m_oStatementsLabel.Text );
			}
			else
			{
            m_oTooltip.RemoveAll();
			}
		}

		/// <summary>
		/// Copies a saved filter into the builder, reusing existing AND and OR rows by position and
		/// adding rows when the saved filter has more of them.
		/// </summary>
		private void PopUpFilterSettings( MarkupFilter filter )
		{
				
			if( filter != null )
			{
				// Go through all of the and conditions.
				int index = 0;
				foreach( FilterAndCondition andItem in filter.AndConditions )
				{
					CustomFilterAndCondition customAnd = null;
					if( index < m_oFilterBuilder.AndConditions.Count )
					{
						customAnd = m_oFilterBuilder.AndConditions[ index ];
					}
					else
					{
						customAnd = m_oFilterBuilder.AddCondition();
					}
					
					// Go through each or condition.
					int orIndex = 0;
					foreach( FilterCondition orItem in andItem.OrConditions )
					{
						CustomFilterOrCondition customOr = null;
						if( orIndex < customAnd.OrConditions.Count )
						{
							customOr = customAnd.OrConditions[ orIndex ];
						}
						else
						{
							customOr = customAnd.AddCondition();
						}

						customOr.Test = MarkupFilter.MarkupFilterTestToString( orItem.Test );

						// See if we can find the subitem based on value.
						ATLSubItem subItem = GetSubItemFromValue( orItem.Value );
						
						// If no list value matches and the row accepts free text, the saved value
						// is restored as custom text; in every other case the row's Value is set
						// to the match, which may be null.
						if( subItem == null &&
							 customOr.IsString )
						{
							customOr.CustomValue = orItem.Value as String;
						}
						else
						{
							customOr.Value = subItem;
						}
						
						orIndex++;
					}

					index++;
				}
			}

			// Update after we finish setting values.
			UpdateStatementText();
		}

		/// <summary>
		/// Raised when the form is loaded.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );
			PopUpFilterSettings( m_oFilter );
		}

		/// <summary>
		/// Returns the subitem which has the given value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The subitem.</returns>
		private ATLSubItem GetSubItemFromValue( object value )
		{
			// Only the first subitem whose column value matches is returned, so duplicate values
			// always resolve to the earliest entry.
			foreach( ATLSubItem item in m_colSubItems )
			{
				// Get the value of the subitem.
				object subItemValue = m_oDockTabMarkup.ColumnValueFromSubItem( item );

				// Get the value subitems string representation.
				if( subItemValue is string )
				{
					if( ( subItemValue as string ).Equals( value as string ) )
					{
						return item;
					}
				}
				
				// Attempt to compare booleans.
				if( subItemValue is bool && value is bool )
				{
					if( ( (bool)subItemValue ).Equals( (bool)value ) )
					{
						return item;
					}
				}

				// Attempt to compare colors.
				if( subItemValue is Color && value is Color )
				{
					Color subItemColor = (Color)subItemValue;
					int subItemColorValue = subItemColor.ToArgb();
					// Colors are compared by ARGB, so a named color and an unnamed color with the
					// same components count as equal.
					if( subItemColorValue.Equals( ( (Color)value ).ToArgb() ) )
					{
						return item;
					}
				}

				if( subItemValue is DateTime && value is DateTime )
				{
					DateTime subItemDate = (DateTime)subItemValue;
					// Dates only need to agree to the day, as formatted by the current culture's
					// short date pattern; the time of day is ignored.
					if( subItemDate.ToShortDateString().Equals( ( (DateTime)value ).ToShortDateString() ) )
					{
						return item;
					}
				}
			}

			return null;
		}

		#endregion Event handlers

		internal MarkupFilter Filter
		{
			get { return m_oFilter; }
		}

		#region Event handlers

		/// <summary>
		/// OnClick handler for OK button.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event arguments.</param>
		private void OnOKClicked( object sender, EventArgs e )
		{
			// Ensure all strings and tests are valid.
			foreach( CustomFilterAndCondition customAnd in m_oFilterBuilder.AndConditions )
			{
				foreach( CustomFilterOrCondition customOr in customAnd.OrConditions )
				{
					if( customOr.Test == null ||
						( customOr.Value == null && customOr.CustomValue == null ) )
					{
						// DialogResult None keeps the dialog open, so the user can fix the row
						// that has no test or no value.
						DialogResult = DialogResult.None;
						m_oRedline.DoErrorMessage( Resources.ErrorInvalidInput );
						return;
					}
				}
			}

			// Generate filter.
			m_oFilter = new MarkupFilter();

			// Add custom AND statements to filter.
			foreach( CustomFilterAndCondition customAnd in m_oFilterBuilder.AndConditions )
			{
				// Generate AND condition.
				FilterAndCondition andCondition = new FilterAndCondition();

				// Add OR statements to AND condition.
				foreach( CustomFilterOrCondition customOr in customAnd.OrConditions )
				{
					// Convert test.
					MarkupFilterTestEnum test =
						MarkupFilter.MarkupFilterStringToTest( customOr.Test );

					// Normalize value.
					string stringValue = customOr.CustomValue;
					// Typed custom text takes priority over a chosen list item; otherwise the item
					// is turned back into the raw column value the filter compares against.
					object value = stringValue != null ? stringValue : m_oDockTabMarkup.ColumnValueFromSubItem( customOr.Value );
					
					var orCondition = new FilterCondition( test, value );

					andCondition.AddCondition( orCondition );
				}

				m_oFilter.AddCondition( andCondition );
			}
		}
		
		/// <summary>
		/// Invoked when the reset button is clicked.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event arguments.</param>
		private void OnResetClicked( object sender, EventArgs e )
		{
			m_oFilterBuilder.Reset();
			UpdateStatementText();
		}

		#endregion Event handlers
	}
}
