/*
 * Describes one jQuery UI tab and renders its two halves as HTML strings: an li link for the tab
 * bar and a div panel for its content. JQueryUiTabs calls RenderTab for every tab first and
 * RenderContent afterwards. The link's href and the panel's id both come from Name, so Name must
 * be set before either call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Mvc;

namespace JQueryUiServerControlsLibrary.Controls
{
    public class JQueryUiTab
    {
        /// <summary>
        /// Holds either a delegate or fixed markup, and stays null until a SetContent overload
        /// runs; while it is null the panel renders empty.
        /// </summary>
        private ContentHolder _content;

        public string Title { set; get; }
        public string Name { set; get; }
        public bool IsSelected { set; get; }
        public bool IsDisabled { set; get; }
        public IDictionary<string, object> ContentHtmlAttributes { set; get; }
        public IDictionary<string, object> TabHtmlAttributes { set; get; }

        public JQueryUiTab SetContent(Func<object, object> content)
        {
            _content = new ContentHolder(content);
            return this;
        }

        public JQueryUiTab SetContent(MvcHtmlString content)
        {
            _content = new ContentHolder(content);
            return this;
        }

        internal string RenderTab()
        {
            var tabItem = new TagBuilder("li");
            if (TabHtmlAttributes != null)
            {
                tabItem.MergeAttributes(TabHtmlAttributes);
            }
            // MergeAttribute does not replace an existing key, so a class given in
            // TabHtmlAttributes is kept and these jQuery UI classes are not added.
            tabItem.MergeAttribute("class",
               "ui-state-default ui-corner-top" + (IsSelected ? " ui-tabs-selected ui-state-active" : ""));

            var link = new TagBuilder("a");
            link.MergeAttribute("href", string.Format("#{0}", Name));

            var span = new TagBuilder("span");
            // SetInnerText HTML-encodes the title, so markup in Title shows as text.
            span.SetInnerText(Title);
            link.InnerHtml = span.ToString();

            tabItem.InnerHtml = link.ToString();

            return tabItem.ToString(TagRenderMode.Normal);
        }

        internal string RenderContent()
        {
            var content = new StringBuilder();

            var contentDiv = new TagBuilder("div");
            if (ContentHtmlAttributes != null)
            {
                contentDiv.MergeAttributes(ContentHtmlAttributes);
            }
            contentDiv.MergeAttribute("id", Name);
            // Panels of unselected tabs get ui-tabs-hide, so they start hidden before the script
            // runs.
            contentDiv.MergeAttribute("class",
                                      "ui-tabs-panel ui-widget-content ui-corner-bottom" +
                                      (IsSelected ? "" : " ui-tabs-hide"));
            content.AppendLine(contentDiv.ToString(TagRenderMode.StartTag));

            if (_content != null)
            {
                content.AppendLine(_content.ToString());
            }

            content.AppendLine(contentDiv.ToString(TagRenderMode.EndTag));
            return content.ToString();
        }
    }
}
