/*
 * Adds an HtmlHelper extension that wraps the helper and the settings in a JQueryUiTabs renderer
 * for use in views.
 */
using System.Web.Mvc.Html;
using System.Web.Mvc;

namespace JQueryUiServerControlsLibrary.Controls
{
    public static class JQueryUiFunctions
    {
        public static JQueryUiTabs JQueryUiTabs(this HtmlHelper helper, JQueryUiTabsSettings settings)
        {
            return new JQueryUiTabs(helper, settings);
        }
    }
}
