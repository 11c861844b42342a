using DradeZa.JavaScript;
using Mirilix.Properties;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Utilities;

namespace Mirilix.Framework.DMS.DMSDialogs
{
    public partial class DialogSharePointOpen : DialogSharePointBrowseBase
    {
        #region Private Fields
        /// <summary>
        /// A List containing all of the image extensions that are filtered by the "Image Files" dropdown option.
        /// </summary>
        private List<string> m_pImageExtensions;

        /// <summary>
        /// The initial toggled state for 'Open and Checkout'
        /// </summary>
        private bool m_bCheckoutOnOpenStartState;
        #endregion

        #region Public DialogSharePointOpen
        public DialogSharePointOpen()
        {
            InitializeComponent();

            CreateAndInitialize();
        }

        public DialogSharePointOpen( bool pDelayedCheckoutDisable )
        {
            InitializeComponent();

            CreateAndInitialize();

            // True starts 'Open and Checkout' unchecked, unless site configuration sets it on
            // load.
            m_bCheckoutOnOpenStartState = pDelayedCheckoutDisable;
        }

        /// <summary>
        /// Initializes the dialog by inserting the "Image Files" dropdown option into the Combo Box, and initializing what file extensions are in the filter
        /// </summary>
        private void CreateAndInitialize()
        {
            /* "Image Files" dropdown option */
            comboBoxFileType.Items.Insert( 1, Resources.StrFilterImagesAbbreviated );

            // Entries are lowercase, so lookups lower-case the extension first.
            m_pImageExtensions = new List<string>();

            m_pImageExtensions.Add( "bmp" );
            m_pImageExtensions.Add( "dib" );
            m_pImageExtensions.Add( "jpg" );
            m_pImageExtensions.Add( "jpeg" );
            m_pImageExtensions.Add( "jpe" );
            m_pImageExtensions.Add( "jfif" );
            m_pImageExtensions.Add( "gif" );
            m_pImageExtensions.Add( "tif" );
            m_pImageExtensions.Add( "tiff" );
            m_pImageExtensions.Add( "png" );
        }
        #endregion

        #region ResetOpenOnCheckout
        /// <summary>
        /// Whether to check-out the file when opening it
        /// </summary>
        public bool CheckoutOnOpen
        {
            get { return checkBoxCheckoutOnOpen.Checked; }
            set { checkBoxCheckoutOnOpen.Checked = value; }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Custom load actions
        /// </summary>
        protected override void CustomLoadActions()
        {
            // The checkbox state is reset on every load, before the layout adjustments.
            ResetOpenOnCheckout();
            if( LocalizationUtil.IsInternational ) {
                // In international builds the checkbox is moved 6 pixels right of the folder combo
                // when it would overlap it. Otherwise the change-site button is lined up with the
                // checkbox.
                if( checkBoxCheckoutOnOpen.Left < comboBoxLibraryFolder.Right ) {
                    checkBoxCheckoutOnOpen.Left = comboBoxLibraryFolder.Right + 6;
                }
            } else {
                buttonChangeSite.Left = checkBoxCheckoutOnOpen.Left;
            }
        }

        /// <summary>
        /// Reset 'Open and Checkout'
        /// </summary>
        protected override void ResetOpenOnCheckout()
        {
            // Site configuration overrides the constructor flag whenever DMSConfig is available.
            CheckoutOnOpen = !m_bCheckoutOnOpenStartState;

            if( m_oDMSSharePoint != null && m_oDMSSharePoint.DMSConfig != null ) {
                CheckoutOnOpen = m_oDMSSharePoint.DMSConfig.CheckoutOnOpen;
            }
        }

        protected override bool ExtensionAllowedByFilter( string pExtension )
        {
            // Index 1 is the entry inserted in CreateAndInitialize, so reordering the combo items
            // breaks this check. Every other filter defers to the base class.
            if( comboBoxFileType.SelectedIndex == 1 /*"Image Files" dropdown option */ ) {
                if( m_pImageExtensions.Contains( pExtension.ToLower() ) ) {
                    return true;
                } else {
                    return false;
                }
            }

            return base.ExtensionAllowedByFilter( pExtension );
        }
        #endregion
    }
}
