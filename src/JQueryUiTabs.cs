/*
 * Renders a complete jQuery UI tab widget from a settings object: a script block that calls
 * .tabs() with generated options, then the container div, the tab bar list and every tab's content
 * panel. Render changes the settings in place. It reads the selected tab from a cookie, defaults
 * the selection to the first tab and names unnamed tabs, and these changes stay on the settings
 * and items after the call. Optional ContentHolder blocks are placed before and after the tab
 * list, and before and after the panels.
 */
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Text;

namespace JQueryUiServerControlsLibrary.Controls
{
    public class JQueryUiTabs
    {
        private readonly HtmlHelper _helper;
        private readonly JQueryUiTabsSettings _settings;

        internal JQueryUiTabs(HtmlHelper helper, JQueryUiTabsSettings settings)
        {
            _helper = helper;
            _settings = settings;
        }

        public MvcHtmlString Render()
        {
            // The widget id defaults to "tabs". It is used for the div id, the script selector,
            // the default cookie name and the generated tab names.
            var name = "tabs";
            if (!string.IsNullOrEmpty(_settings.Name))
            {
                name = _settings.Name;
            }
            if (_settings.Cookie != null)
            {
                if (string.IsNullOrEmpty(_settings.Cookie.Name))
                {
                    _settings.Cookie.Name = name;
                }

                // A cookie whose value parses as a non-negative integer overrides the selection.
                // For example, "2" with three tabs selects the third tab, while the SelectedIndex
                // setter ignores "5" because it is out of range.
                if (_helper.ViewContext.HttpContext.Request.Cookies[_settings.Cookie.Name] != null)
                {
                    var cookie = _helper.ViewContext.HttpContext.Request.Cookies[_settings.Cookie.Name];

                    int selectedValue;
                    if (int.TryParse(cookie.Value, out selectedValue) && selectedValue >= 0)
                    {
                        _settings.SelectedIndex = selectedValue;
                    }
                }
            }
            // When no tab is flagged selected, the first tab becomes selected. If Items is null,
            // the setter does nothing and the options get selected:-1.
            if (_settings.SelectedIndex == -1)
            {
                _settings.SelectedIndex = 0;
            }

            // Each option entry ends with a comma, so JQueryOptions can be appended as raw text
            // before the closing brace. For example, a default cookie yields
            // cookie:{name:'tabs',expires:7,},.
            var options = new StringBuilder(string.Format("{{selected:{0},", _settings.SelectedIndex));
            if (_settings.Cookie != null)
            {
                options.Append(string.Format("cookie:{{{0}}},", _settings.Cookie));
            }
            if (_settings.IsCollapsible)
            {
                options.Append("collapsible:true,");
            }
            if (_settings.Items != null)
            {
                var disabled = "";
                for (var i = 0; i < _settings.Items.Count; i++)
                {
                    if (_settings.Items[i].IsDisabled)
                    {
                        // Disabled positions are zero-based. For example, disabling the second and
                        // fourth tabs gives disabled:[1,3,].
                        disabled += i + ",";
                    }
                }
                if (!string.IsNullOrEmpty(disabled))
                {
                    options.Append(string.Format("disabled:[{0}],", disabled));
                }
            }
            options.Append(_settings.JQueryOptions);
            options.Append("}");
            var tabsOutput = new StringBuilder();
            var scriptText = string.Format("<script type=\"text/javascript\">$(function(){{$('#{0}').tabs({1});}});\r\n</script>", name, options);
            tabsOutput.AppendLine(scriptText);

            var divBuilder = new TagBuilder("div");
            if (_settings.HtmlAttributes != null)
            {
                divBuilder.MergeAttributes(_settings.HtmlAttributes);
            }
            divBuilder.MergeAttribute("id", name);
            divBuilder.MergeAttribute("class", "ui-tabs ui-widget ui-widget-content ui-corner-all");
            tabsOutput.AppendLine(divBuilder.ToString(TagRenderMode.StartTag));

            var ulBuilder = new TagBuilder("ul");
            ulBuilder.MergeAttribute("class",
               "ui-tabs-nav ui-helper-reset ui-helper-clearfix ui-widget-header ui-corner-all");
            tabsOutput.AppendLine(ulBuilder.ToString(TagRenderMode.StartTag));

            if (_settings.ContentBeforeTabs != null)
            {
                tabsOutput.Append(_settings.ContentBeforeTabs);
            }

            // Generated names start at 1, so unnamed tabs become tabs-1, tabs-2 and so on. This
            // loop must run before the panel loop, which uses these names as ids.
            var index = 1;
            if (_settings.Items != null)
            {
                foreach (var item in _settings.Items)
                {
                    if (string.IsNullOrEmpty(item.Name))
                    {
                        item.Name = string.Format("{0}-{1}", name, index);
                    }
                    tabsOutput.Append(item.RenderTab());
                    index++;
                }
            }

            if (_settings.ContentAfterTabs != null)
            {
                tabsOutput.Append(_settings.ContentAfterTabs);
            }

            tabsOutput.AppendLine(ulBuilder.ToString(TagRenderMode.EndTag));

            if (_settings.ContentBeforeContent != null)
            {
                tabsOutput.Append(_settings.ContentBeforeContent);
            }
            if (_settings.Items != null)
            {
                foreach (var item in _settings.Items)
                {
                    tabsOutput.Append(item.RenderContent());
                }
            }
            if (_settings.ContentAfterContent != null)
            {
                tabsOutput.Append(_settings.ContentAfterContent);
            }

            tabsOutput.AppendLine(divBuilder.ToString(TagRenderMode.EndTag));
            return new MvcHtmlString(tabsOutput.ToString());
        }
    }
}
