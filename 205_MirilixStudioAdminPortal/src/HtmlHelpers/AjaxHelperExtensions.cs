using System;
using System.Web.Mvc;
using System.Web.Mvc.Ajax;

namespace Mirilix.Studio.AdminPortal.HtmlHelpers
{
    public static class AjaxHelperExtensions
    {
        //But in order to get html tags through ajax actionlink, it is necessary for us to perform some tricks. 
        //If we don't use the following ajax extension method, when we input html tags as linkText, raw html will be show as link titile.

        public static MvcHtmlString RawActionLink(this AjaxHelper ajaxHelper, string linkText, string actionName, string controllerName,
                                                  object routeValues, AjaxOptions ajaxOptions, object htmlAttributes)
        {
            // what we need to do is wrap a unique placeholder instead of raw html tags.
            var tempLinkText = Guid.NewGuid().ToString();
            // The GUID placeholder is the link text, so the helper's HTML encoding runs on it
            // instead of on the markup. The placeholder is then swapped for linkText, which goes
            // into the output as raw markup without any encoding. Being unique, the GUID matches
            // nowhere else in the generated tag.
            var mvcHtmlString = ajaxHelper.ActionLink(tempLinkText, actionName, controllerName, routeValues, ajaxOptions, htmlAttributes); 
            //we can re-replace the valid text.
            return MvcHtmlString.Create(mvcHtmlString.ToString().Replace(tempLinkText, linkText));
        }
    }
}
