/*
 * Presents one laid-out page area as a form page. Its name and template page area come from the
 * wrapped layout node, and its field list is gathered by walking that node's layout subtree. The
 * walk descends only through visible elements and keeps content nodes, except subforms that have
 * no border.
 */
using Mirilix.Core.Graphics;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.SOM;
using System;
using System.Collections.Generic;

namespace Mirilix.XFA.DOMLayout
{
  internal class FormPage : IXFAFormPage
  {
    private LayoutPageAreaNode pageAreaContainerNode;
    private List<IXFAFormField> fields;

    public FormPage(LayoutPageAreaNode pageAreaContainerNode)
    {
      if( pageAreaContainerNode == null )
        throw new ArgumentNullException( "pageAreaContainerNode" );

      this.pageAreaContainerNode = pageAreaContainerNode;
    }

    IPageArea IXFAFormPage.PageArea
    {
      get
      {
        // Throws InvalidOperationException, rather than returning null, when the node's template
        // element is not a page area.
        var pageArea = this.pageAreaContainerNode.TemplateElement as IPageArea;

        if( pageArea == null)
          throw new InvalidOperationException();

        return pageArea;
      }
    }

    IReadOnlyList<IXFAFormField> IXFAFormPage.Fields
    {
      get
      {
        // A fresh list is built on every read, so the result reflects the current layout tree.
        this.fields = new List<IXFAFormField>();
        FindAllFieldsRecur( this.pageAreaContainerNode, this.fields );

        return this.fields;
      }
    }

    private void FindAllFieldsRecur( LayoutElement parentNode, IList<IXFAFormField> fields )
    {
      if( parentNode == null )
        throw new ArgumentNullException("parentNode");

      foreach(LayoutElement childNode in parentNode.ChildNodes)
      {
        // A node that is not visible is skipped together with its whole subtree.
        if( childNode.FormDOMElement.Presence == ElementPresence.Visible )
        {
          if( childNode is LayoutContentNode )
          {
            if( childNode.FormDOMElement.TemplateElement is ISubForm )
            {
              if( ( childNode as IXFAFormField ).Border != null)
                fields.Add( childNode as IXFAFormField );
            }
            else
              fields.Add( childNode as IXFAFormField );
          }

          this.FindAllFieldsRecur( childNode, fields );
        }
      }
    }

    string IXFAFormPage.Name
    {
      get
      {
        return this.pageAreaContainerNode.Name;
      }
    }
  }
}
