/*
 * Represents one saved script: its name, icon, icon type and color, whether its changes are
 * committed, and the script text. It also owns a toolbar button and a pinnable menu item that run
 * the script. Items are built either from explicit values with a fresh unique ID, or loaded from
 * an XmlNode or an XElement. Every constructor ends with CreateUIComponents, so the controls exist
 * before the Name and Icon setters push changes into them. Save writes the child elements that
 * both Load overloads read, with the icon and the script text stored as strings made by
 * PDFUtil.ByteArrayToZippedHexString.
 */
using System;
using System.IO;
using System.Drawing;
using Redline = Mirilix.Framework.Redline;
using DradeZa;
using DradeZa.Util;
using Mirilix.Windows.UI.WinForms.Controls;
using System.Xml.Linq;
using System.Xml;
using System.Windows.Forms;
using Mirilix.Windows.User;
using Mirilix.Core.Utilities;
using System.Drawing.Imaging;

namespace Mirilix.Windows.Dialogs.Script
{
    using Redline = Mirilix.Framework.Redline;

    public class ScriptItem
    {
        private const string KEY_ID = "ID";
        private const string KEY_NAME = "Name";
        private const string KEY_ICON = "Icon";
        private const string KEY_ICON_TYPE = "IconType";
        private const string KEY_ICON_COLOR = "IconColor";
        private const string KEY_COMMIT = "Commit";
        private const string KEY_SCRIPT = "Script";

        private readonly ScriptHelper _mOScriptHelper;

        private string m_sName;
        private Image  m_oIcon;
        private Color  m_oIconColor;

        private NorraReltripButtonDynamicImage      m_oButton;
        private NorraReltripMenuItemPinnableDynamicImage m_oMenuItem;

        private readonly IShowMessage _messageManager;

        public ScriptItem(ScriptHelper pScriptHelper, string pName, Image pIcon, ScriptIconTypeEnu pIconType, 
            Color pIconColor, bool pCommitChanges, string pScript, IShowMessage messageManager)
        {
            _mOScriptHelper = pScriptHelper;
            // A new ID is generated only here. The loading constructors take the ID from the saved
            // data, so a saved item keeps the same Key across sessions.
            ID = PDFUtil.BuildUniqueID();
            m_sName = pName;
            m_oIcon = pIcon;
            IconType = pIconType;
            m_oIconColor = pIconColor;
            CommitChanges = pCommitChanges;
            Script = pScript;
            _messageManager = messageManager;

            CreateUIComponents();
        }

        public ScriptItem(ScriptHelper pScriptHelper, XmlNode pNode, IShowMessage messageManager)
        {
            _mOScriptHelper = pScriptHelper;
            _messageManager = messageManager;
            Load(pNode);
            CreateUIComponents();
        }

        public ScriptItem(ScriptHelper pScriptHelper, XElement pXel, IShowMessage messageManager)
        {
            _mOScriptHelper = pScriptHelper;
            _messageManager = messageManager;

            Load(pXel);
            CreateUIComponents();
        }

        private void CreateUIComponents()
        {
            m_oButton = new NorraReltripButtonDynamicImage(m_sName, m_oIcon);
            m_oButton.Click += m_oButton_Click;

            m_oMenuItem = new NorraReltripMenuItemPinnableDynamicImage(m_sName, m_oIcon, Key);
            m_oMenuItem.Click += m_oMenuItem_Click;
        }

        private void m_oButton_Click(object sender, EventArgs e)
        {
            string pErrorMsg;

            // Both click handlers run the script on the application's active document at click
            // time, using this item's CommitChanges. pErrorMsg is shown only when RunScript
            // returns false.
            if (!_mOScriptHelper.RunScript(Redline.Core.ActiveDocument, Script, CommitChanges, out pErrorMsg))
            {
                _messageManager.DoErrorMessage(pErrorMsg);
            }
        }

        private void m_oMenuItem_Click(object sender, EventArgs e)
        {
            string pErrorMsg;

            if (!_mOScriptHelper.RunScript(Redline.Core.ActiveDocument, Script, CommitChanges, out pErrorMsg))
            {
                _messageManager.DoErrorMessage(pErrorMsg);
            }
        }

    	public NorraReltripButton Button => m_oButton;

    	public NorraReltripMenuItemPinnable MenuItem => m_oMenuItem;

    	public string ID { get; private set; }

    	/// <summary>
    	/// Key adds a prefix to the ID, so ID "42" gives "Script_42". This key identifies the item
    	/// on the toolbar and in the menu.
    	/// </summary>
    	public string Key => "Script_" + ID;

    	public string Name
        {
            get => m_sName;
    		// Setting Name also updates the button tooltip and the menu item text, so the controls
    		// stay in step.
    		set
            {
                m_sName = value;
                m_oButton.ToolTipText = m_sName;
                m_oMenuItem.Text = m_sName;
            }
        }

        public Image Icon 
        {
            get => m_oIcon;
    		set
            {
                m_oIcon = value;
                m_oButton.SetImage(m_oIcon);
                m_oMenuItem.SetImage(m_oIcon);
            }
        }

        public ScriptIconTypeEnu IconType { get; set; }

    	public Color IconColor
        {
            get => m_oIconColor;
    		// Unlike Name and Icon, IconColor only stores the value and does not touch the
    		// controls.
    		set => m_oIconColor = value;
    	}

        public bool CommitChanges { get; set; }

        public string Script { get; set; }

    	private void Load(XElement pXel)
        {    
            var oElm = pXel.Element(KEY_ID);
            // ID, Name, Icon and Script must be present, because their Value is read without a
            // null check. IconType, IconColor and Commit fall back to defaults when missing.
            ID = oElm.Value;
            oElm = pXel.Element(KEY_NAME);
            m_sName = oElm.Value;

            oElm = pXel.Element(KEY_ICON);
            // The MemoryStream is left open because Image.FromStream needs its stream for as long
            // as the image is in use.
            var oMs = new MemoryStream(PDFUtil.ZippedHexStringToByteArray(oElm.Value));
            m_oIcon = Image.FromStream(oMs);
            
            oElm = pXel.Element(KEY_ICON_TYPE);
            try
            {
            	IconType = (ScriptIconTypeEnu)Enum.Parse(typeof(ScriptIconTypeEnu), oElm.Value);
            }
            catch
            {
            	// Any parse failure falls back to Custom, including a missing element or an
            	// unknown name.
            	IconType = ScriptIconTypeEnu.Custom;
            }

            oElm = pXel.Element(KEY_ICON_COLOR);
            // The color is stored as the signed ARGB integer, so opaque red is saved as -65536 and
            // read back with Color.FromArgb. Without the element the color is black.
            m_oIconColor = oElm != null ? Color.FromArgb(int.Parse(oElm.Value)) : Color.Black;

            oElm = pXel.Element(KEY_COMMIT);
            // A missing Commit element means true. Otherwise the stored "True" or "False" text is
            // parsed.
            CommitChanges = oElm == null || bool.Parse(oElm.Value);

            oElm = pXel.Element(KEY_SCRIPT);
            // The stored string is turned back into bytes and decoded as UTF-8, which reverses
            // what Save does.
            Script = System.Text.Encoding.UTF8.GetString(PDFUtil.ZippedHexStringToByteArray(oElm.Value));
        }

        private void Load(XmlNode pNode)
        {
            var oNode = pNode.SelectSingleNode(KEY_ID);
            // This overload reads the same fields from an XmlNode, taking each value from the
            // element's first child node. It has the same required fields and defaults.
            ID = oNode.FirstChild.Value;
            oNode = pNode.SelectSingleNode(KEY_NAME);
            m_sName = oNode.FirstChild.Value;
            oNode = pNode.SelectSingleNode(KEY_ICON);
            var oMs = new MemoryStream(PDFUtil.ZippedHexStringToByteArray(oNode.FirstChild.Value));
            m_oIcon = Image.FromStream(oMs);
            
            oNode = pNode.SelectSingleNode(KEY_ICON_TYPE);
            try
            {
            	IconType = (ScriptIconTypeEnu)Enum.Parse(typeof(ScriptIconTypeEnu), oNode.FirstChild.Value);
            }
            catch
            {
            	IconType = ScriptIconTypeEnu.Custom;
            }

            oNode = pNode.SelectSingleNode(KEY_ICON_COLOR);
            m_oIconColor = oNode != null ? Color.FromArgb(int.Parse(oNode.FirstChild.Value)) : Color.Black;

            oNode = pNode.SelectSingleNode(KEY_COMMIT);
            CommitChanges = oNode == null || bool.Parse(oNode.FirstChild.Value);

            oNode = pNode.SelectSingleNode(KEY_SCRIPT);
            Script = System.Text.Encoding.UTF8.GetString(PDFUtil.ZippedHexStringToByteArray(oNode.FirstChild.Value));
        }

        /// <summary>
        /// Adds SetImage so the Icon setter can replace the button image after construction. The
        /// base is built with the tooltip and two empty strings.
        /// </summary>
        private class NorraReltripButtonDynamicImage : NorraReltripButton
        {
            public NorraReltripButtonDynamicImage(string toolTipText, Image img) : base(toolTipText, "", "")
            {
                Image = img;
            }

            public void SetImage(Image img)
            {
                Image = img;
            }
        }

    	private class NorraReltripMenuItemPinnableDynamicImage : NorraReltripMenuItemPinnable
        {
            public NorraReltripMenuItemPinnableDynamicImage(string txt, Image img, string key) : base(txt, null, key)
            {
                Image = img;
            }

            public void SetImage(Image img)
            {
                Image = img;
            }
        }

    	public void Save(XmlWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString(KEY_ID, ID);
            pXmlTextWriter.WriteElementString(KEY_NAME, m_sName);

            var oMs = new MemoryStream();
            // The icon is re-encoded as PNG, whatever its original format, before it is turned
            // into a string.
            m_oIcon.Save(oMs, ImageFormat.Png);
            var buffer = oMs.ToArray();
            oMs.Dispose();
            var sIcon = PDFUtil.ByteArrayToZippedHexString(buffer);
            pXmlTextWriter.WriteElementString(KEY_ICON, sIcon);
            pXmlTextWriter.WriteElementString(KEY_ICON_TYPE, IconType.ToString());
            pXmlTextWriter.WriteElementString(KEY_ICON_COLOR, m_oIconColor.ToArgb().ToString());

            pXmlTextWriter.WriteElementString(KEY_COMMIT, CommitChanges.ToString());
            pXmlTextWriter.WriteElementString(KEY_SCRIPT, PDFUtil.ByteArrayToZippedHexString(System.Text.Encoding.UTF8.GetBytes(Script)));
        }
    }
}
