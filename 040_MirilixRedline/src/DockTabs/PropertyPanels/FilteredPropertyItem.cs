/*
 * Pairs a key with a label and a text box. The text box turns white while it has focus and takes
 * its parent's background color when focus leaves.
 */
#region

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
public class FilteredPropertyItem
{
	public FilteredPropertyItem(string pKey, Label pLabel, TextBox pTextBox)
	{
		m_sKey = pKey;
		m_oLabel = pLabel;
		m_oTextBox = pTextBox;
		
		m_oTextBox.Enter += TextBox_Enter;
		m_oTextBox.Leave += TextBox_Leave;
	}
	
	#region fields
	
	private string m_sKey;
	private Label m_oLabel;
	private TextBox m_oTextBox;
	
	#endregion
	
	#region properties
	
	public string Key
	{
		get { return m_sKey; }
	}
	
	public Label Label
	{
		get { return m_oLabel; }
	}
	
	public TextBox TextBox
	{
		get { return m_oTextBox; }
	}
	#endregion
	
	#region events
	
	void TextBox_Leave(object sender, EventArgs e)
	{
		TextBox t = (TextBox)sender;
		if (t.Parent != null)
		{
			t.BackColor = t.Parent.BackColor;
		}
	}
	
	void TextBox_Enter(object sender, EventArgs e)
	{
		TextBox t = (TextBox)sender;
		t.BackColor = Color.White;
	}
	
	#endregion
	
	/// <summary>
	/// Removes the focus handlers the constructor added, so the text box no longer holds a
	/// reference to this item. Call it before discarding the item.
	/// </summary>
	public void Detach()
	{
		m_oTextBox.Enter -= TextBox_Enter;
		m_oTextBox.Leave -= TextBox_Leave;
	}
}
}
