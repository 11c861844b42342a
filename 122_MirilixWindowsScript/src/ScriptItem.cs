/*
 * Represents one saved user script: its name, icon, icon settings, commit flag and script text,
 * plus a toolbar button and a pinnable menu item that run it against the active document. An item
 * is either created fresh, getting a new unique ID, or rebuilt from an XElement or XmlNode written
 * by Save, keeping the stored ID. Every constructor fills the fields before building the UI
 * pieces, because those read the name, icon and Key. Icon bitmaps and script text are stored as
 * zipped hex strings, and the icon is re-encoded as PNG on save.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Xml.Linq;
using DradeZa.Util;
using Mirilix.Windows.UI.WinForms.Controls;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace Mirilix.Windows.Script
{
   public class ScriptItem
   {
      #region Constants

      private const string KEY_ID = "ID";
      private const string KEY_NAME = "Name";
      private const string KEY_ICON = "Icon";
      private const string KEY_ICON_TYPE = "IconType";
      private const string KEY_ICON_COLOR = "IconColor";
      private const string KEY_COMMIT = "Commit";
      private const string KEY_SCRIPT = "Script";

      #endregion

      #region Members

      /// <summary>
      /// Both click handlers use this to run the script.
      /// </summary>
      private ScriptManager m_oScriptManager;

      private String m_sID;
      private String m_sName;
      private Image m_oIcon;
      private ScriptIconTypeEnu m_eIconType;
      private Color m_oIconColor;
      private bool m_bCommitChanges;
      private String m_sScript;

      #endregion

      #region UI Components
      private NorraReltripButtonDynamicImage m_oButton;
      private NorraReltripMenuItemPinnableDynamicImage m_oMenuItem;

      #endregion

      #region Constructors

      public ScriptItem(ScriptManager pScriptManager, 
                        String pName, 
                        Image pIcon, 
                        ScriptIconTypeEnu pIconType, 
                        Color pIconColor, 
                        bool pCommitChanges, 
                        String pScript)
      {
         m_oScriptManager = pScriptManager;

         // Only freshly created items get a new ID; loaded items keep the ID read from storage, so
         // Key stays the same across save and load.
         m_sID = PDFUtil.BuildUniqueID();

         m_sName = pName;
         m_oIcon = pIcon;
         m_eIconType = pIconType;
         m_oIconColor = pIconColor;
         m_bCommitChanges = pCommitChanges;
         m_sScript = pScript;

         CreateUIComponents();
      }

      public ScriptItem(ScriptManager pScriptManager, XmlNode pNode)
      {
         m_oScriptManager = pScriptManager;
         Load(pNode);
         CreateUIComponents();
      }

      public ScriptItem(ScriptManager pScriptManager, XElement pXel)
      {
         m_oScriptManager = pScriptManager;
         Load(pXel);
         CreateUIComponents();
      }

      /// <summary>
      /// Handlers are attached once here. Setting Name or Icon later updates these same controls
      /// rather than recreating them.
      /// </summary>
      private void CreateUIComponents()
      {
         m_oButton = new NorraReltripButtonDynamicImage(m_sName, m_oIcon);
         m_oButton.Click += m_oButton_Click;

         m_oMenuItem = new NorraReltripMenuItemPinnableDynamicImage(m_sName, m_oIcon, Key);
         m_oMenuItem.Click += m_oMenuItem_Click;
      }

      private void m_oButton_Click(object sender, EventArgs e)
      {
         String sErrorMsg;
         // Runs with the item's commit flag and without the silent option, so the view is
         // refreshed afterwards; on failure, the engine's error text is shown.
         if (!m_oScriptManager.RunScript(Redline.Core.ActiveDocument, m_sScript, m_bCommitChanges, out sErrorMsg))
            Redline.Core.DoErrorMessage(sErrorMsg);
      }

      private void m_oMenuItem_Click(object sender, EventArgs e)
      {
         String sErrorMsg;
         if (!m_oScriptManager.RunScript(Redline.Core.ActiveDocument, m_sScript, m_bCommitChanges, out sErrorMsg))
            Redline.Core.DoErrorMessage(sErrorMsg);
      }

      #endregion

      #region Properties

      public NorraReltripButton Button
      {
         get { return m_oButton; }
      }

      public NorraReltripMenuItemPinnable MenuItem
      {
         get { return m_oMenuItem; }
      }

      public String ID
      {
         get { return m_sID; }
      }

      public String Key
      {
         // Prefixes the ID, so an ID of abc gives Script_abc. ScriptManager uses this key to add
         // and remove the toolbar entry, and the menu item is created with it.
         get { return "Script_" + m_sID; }
      }

      public String Name
      {
         get { return m_sName; }
         // Keeps the button tooltip and the menu text in step with the new name.
         set
         {
            m_sName = value;
            m_oButton.ToolTipText = m_sName;
            m_oMenuItem.Text = m_sName;
         }
      }

      public Image Icon
      {
         get { return m_oIcon; }
         set
         {
            m_oIcon = value;
            m_oButton.SetImage(m_oIcon);
            m_oMenuItem.SetImage(m_oIcon);
         }
      }

      public ScriptIconTypeEnu IconType
      {
         get { return m_eIconType; }
         // The IconType, IconColor, CommitChanges and Script setters only store the value and
         // leave the controls untouched. A changed CommitChanges or Script takes effect on the
         // next click.
         set { m_eIconType = value; }
      }

      public Color IconColor
      {
         get { return m_oIconColor; }
         set { m_oIconColor = value; }
      }

      public bool CommitChanges
      {
         get { return m_bCommitChanges; }
         set { m_bCommitChanges = value; }
      }

      public String Script
      {
         get { return m_sScript; }
         set { m_sScript = value; }
      }

      #endregion

      #region Builder Methods

      private void Load(XElement pXel)
      {
         // ID, Name, Icon and Script are required: a missing element makes the .Value access throw
         // NullReferenceException.
         XElement oElement = pXel.Element(KEY_ID);
         m_sID = oElement.Value;

         oElement = pXel.Element(KEY_NAME);
         m_sName = oElement.Value;

         oElement = pXel.Element(KEY_ICON);
         {
            var oIconBytes = PDFUtil.ZippedHexStringToByteArray(oElement.Value);
            // The stream is left open because an Image from Image.FromStream needs its stream for
            // as long as the image is used.
            var stream = new MemoryStream(oIconBytes);
            m_oIcon = Image.FromStream(stream);
         }

         oElement = pXel.Element(KEY_ICON_TYPE);
         try
         {
            // An unknown name, or a missing element whose null access throws inside the try, falls
            // back to Custom instead of failing the load.
            m_eIconType = (ScriptIconTypeEnu)Enum.Parse(typeof(ScriptIconTypeEnu), oElement.Value);
         }
         catch
         {
            m_eIconType = ScriptIconTypeEnu.Custom;
         }

         oElement = pXel.Element(KEY_ICON_COLOR);
         // The colour is stored as a signed ARGB integer, so -16777216 (0xFF000000) reads back as
         // opaque black; a missing element also gives black.
         m_oIconColor = oElement != null ? Color.FromArgb(Int32.Parse(oElement.Value)) : Color.Black;

         oElement = pXel.Element(KEY_COMMIT);
         // A missing Commit element defaults to true. The stored text is what bool.ToString
         // writes, True or False, which Boolean.Parse accepts.
         m_bCommitChanges = oElement != null ? Boolean.Parse(oElement.Value) : true;

         oElement = pXel.Element(KEY_SCRIPT);
         m_sScript = Encoding.UTF8.GetString(PDFUtil.ZippedHexStringToByteArray(oElement.Value));
      }

      /// <summary>
      /// Mirrors the XElement overload for XmlNode input, reading each value from the element's
      /// first child text node. An element with no text has a null FirstChild and throws, except
      /// for IconType, where the catch turns this into Custom.
      /// </summary>
      private void Load(XmlNode pNode)
      {
         XmlNode node = pNode.SelectSingleNode(KEY_ID);
         m_sID = node.FirstChild.Value;

         node = pNode.SelectSingleNode(KEY_NAME);
         m_sName = node.FirstChild.Value;

         node = pNode.SelectSingleNode(KEY_ICON);
         {
            byte[] oIconBytes = PDFUtil.ZippedHexStringToByteArray(node.FirstChild.Value);
            MemoryStream stream = new MemoryStream(oIconBytes);
            m_oIcon = Image.FromStream(stream);
         }

         node = pNode.SelectSingleNode(KEY_ICON_TYPE);
         try
         {
            m_eIconType = (ScriptIconTypeEnu)Enum.Parse(typeof(ScriptIconTypeEnu), node.FirstChild.Value);
         }
         catch
         {
            m_eIconType = ScriptIconTypeEnu.Custom;
         }

         node = pNode.SelectSingleNode(KEY_ICON_COLOR);
         m_oIconColor = node != null ? Color.FromArgb(Int32.Parse(node.FirstChild.Value)) : Color.Black;

         node = pNode.SelectSingleNode(KEY_COMMIT);
         m_bCommitChanges = node != null ? Boolean.Parse(node.FirstChild.Value) : true;

         node = pNode.SelectSingleNode(KEY_SCRIPT);
         m_sScript = Encoding.UTF8.GetString(PDFUtil.ZippedHexStringToByteArray(node.FirstChild.Value));
      }

      /// <summary>
      /// Writes the fields as sibling elements with no wrapper; the caller supplies the enclosing
      /// element. Load finds each child by name, so their order is not significant.
      /// </summary>
      public void Save(XmlWriter pXmlTextWriter)
      {
         pXmlTextWriter.WriteElementString(KEY_ID, m_sID);
         pXmlTextWriter.WriteElementString(KEY_NAME, m_sName);

         MemoryStream memStream = new MemoryStream();
         // Re-encodes the icon as PNG whatever its source format, so an icon loaded back is a PNG
         // image.
         m_oIcon.Save(memStream, ImageFormat.Png);
         byte[] blob = memStream.ToArray();
         memStream.Dispose();
         string blobText = PDFUtil.ByteArrayToZippedHexString(blob);
         pXmlTextWriter.WriteElementString(KEY_ICON, blobText);

         pXmlTextWriter.WriteElementString(KEY_ICON_TYPE, m_eIconType.ToString());

         pXmlTextWriter.WriteElementString(KEY_ICON_COLOR, m_oIconColor.ToArgb().ToString());

         pXmlTextWriter.WriteElementString(KEY_COMMIT, m_bCommitChanges.ToString());

         pXmlTextWriter.WriteElementString(KEY_SCRIPT, PDFUtil.ByteArrayToZippedHexString(Encoding.UTF8.GetBytes(m_sScript)));
      }
      #endregion
   }

   #region Images

   internal class NorraReltripButtonDynamicImage : NorraReltripButton
   {
      /// <summary>
      /// The base gets empty strings for its other two arguments, and the image is assigned
      /// afterwards.
      /// </summary>
      public NorraReltripButtonDynamicImage(string toolTipText, Image img) : base(toolTipText, "", "")
      {
         Image = img;
      }

      /// <summary>
      /// Lets Icon swap the picture on an existing control.
      /// </summary>
      public void SetImage(Image img)
      {
         Image = img;
      }
   }

   internal class NorraReltripMenuItemPinnableDynamicImage : NorraReltripMenuItemPinnable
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
   #endregion
}
