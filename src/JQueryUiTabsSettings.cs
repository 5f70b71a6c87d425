/*
 * Holds the options the tab renderer reads, plus the ContentHolder and JQueryCookie helpers it
 * uses. Selection is not stored separately: SelectedIndex reads and writes the IsSelected flags of
 * Items, so it only has an effect once Items is assigned. The paired Set methods store either a
 * delegate or fixed markup in a ContentHolder and return the settings for chaining. ContentHolder
 * turns either form into a string at render time, and JQueryCookie formats the body of the cookie
 * option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;

namespace JQueryUiServerControlsLibrary.Controls
{
    public class JQueryUiTabsSettings
    {
        public string Name { get; set; }

        public IDictionary<string, object> HtmlAttributes { get; set; }
        public IList<JQueryUiTab> Items { get; set; }
        public bool IsCollapsible { get; set; }

        /// <summary>
        /// Returns the position of the first item flagged IsSelected, or -1 when Items is null or
        /// no item is flagged.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                if (Items == null)
                {
                    return -1;
                }
                for (var i = 0; i < Items.Count; i++)
                {
                    if (Items[i].IsSelected)
                    {
                        return i;
                    }
                }
                return -1;
            }
            set
            {
                if (Items == null)
                {
                    return;
                }
                // Out-of-range values and the current index are ignored, and the flags are left as
                // they are. For example, with three items, setting 3 does nothing.
                var oldIndex = SelectedIndex;
                if (Items.Count <= value || value == oldIndex)
                {
                    return;
                }
                // Every other tab flagged IsSelected is cleared, so the getter returns value.
                Items[value].IsSelected = true;
                for (var i = 0; i < Items.Count; i++)
                {
                    if (i != value)
                    {
                        Items[i].IsSelected = false;
                    }
                }
            }
        }
        public JQueryCookie Cookie { get; set; }
        /// <summary>
        /// Raw text inserted into the script's options object after the generated entries and
        /// before the closing brace.
        /// </summary>
        public string JQueryOptions { get; set; }


        internal ContentHolder ContentBeforeTabs { get; private set; }

        public JQueryUiTabsSettings SetContentBeforeTabsOnTabBar(Func<object, object> content)
        {
            ContentBeforeTabs = new ContentHolder(content);
            return this;
        }

        public JQueryUiTabsSettings SetContentBeforeTabsOnTabBar(MvcHtmlString content)
        {
            ContentBeforeTabs = new ContentHolder(content);
            return this;
        }

        internal ContentHolder ContentAfterTabs { get; private set; }

        public JQueryUiTabsSettings SetContentAfterTabsOnTabBar(Func<object, object> content)
        {
            ContentAfterTabs = new ContentHolder(content);
            return this;
        }

        public JQueryUiTabsSettings SetContentAfterTabsOnTabBar(MvcHtmlString content)
        {
            ContentAfterTabs = new ContentHolder(content);
            return this;
        }

        internal ContentHolder ContentBeforeContent { get; private set; }

        public JQueryUiTabsSettings SetContentBeforeContent(Func<object, object> content)
        {
            ContentBeforeContent = new ContentHolder(content);
            return this;
        }

        public JQueryUiTabsSettings SetContentBeforeContent(MvcHtmlString content)
        {
            ContentBeforeContent = new ContentHolder(content);
            return this;
        }

        internal ContentHolder ContentAfterContent { get; private set; }

        public JQueryUiTabsSettings SetContentAfterContent(Func<object, object> content)
        {
            ContentAfterContent = new ContentHolder(content);
            return this;
        }

        public JQueryUiTabsSettings SetContentAfterContent(MvcHtmlString content)
        {
            ContentAfterContent = new ContentHolder(content);
            return this;
        }
    }

    /// <summary>
    /// Wraps exactly one content source. Both constructors reject null, so ToString finds one of
    /// the two fields set.
    /// </summary>
    internal class ContentHolder
    {
        private readonly Func<object, object> _content;
        private readonly MvcHtmlString _stringContent;

        internal ContentHolder(Func<object, object> content)
        {
            if (content == null) throw new ArgumentNullException("content");
            _content = content;
        }

        internal ContentHolder(MvcHtmlString content)
        {
            if (content == null) throw new ArgumentNullException("content");
            _stringContent = content;
        }

        public override string ToString()
        {
            if (_content != null)
            {
                // The delegate is called with a null argument, and the ToString output of its
                // result is used as the markup.
                return _content.Invoke(null).ToString();
            }

            if (_stringContent != null)
            {
                return _stringContent.ToHtmlString();
            }

            throw new InvalidOperationException("must have content");
        }
    }

    public class JQueryCookie
    {
        public JQueryCookie()
        {
            // Expires defaults to "7" and is written unquoted, so it reaches the script as a
            // JavaScript expression, while Name is wrapped in single quotes.
            Expires = "7";
        }

        public string Name { set; get; }
        public string Expires { set; get; }

        public override string ToString()
        {
            var cookie = new StringBuilder();
            // The output ends with a comma, and Render wraps it in braces, giving for example
            // {name:'tabs',expires:7,}.
            cookie.Append(string.Format("name:'{0}',", Name));
            cookie.Append(string.Format("expires:{0},", Expires));
            return cookie.ToString();
        }
    }
}
