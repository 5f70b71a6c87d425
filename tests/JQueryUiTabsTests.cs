/*
 * Checks the tabs helper by rendering settings through a real HtmlHelper and comparing the markup,
 * in full or in fragments. Each test builds a JQueryUiTabsSettings, often from numbered tabs made
 * by Tabs, renders it, and cuts out the script's options object with Options where only that
 * matters. The cases cover the script, tab bar and panels; how the selected tab comes from flags,
 * the SelectedIndex setter or a "tabs" request cookie; the options for disabled tabs, collapsing
 * and raw text; panel content from HTML or templates; extra content around the tabs and panels;
 * and merged HTML attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.WebPages;
using Xunit;

namespace JQueryUiServerControlsLibrary.Controls.Tests
{
    public class JQueryUiTabsTests
    {
        // Renders as a Razor view does: a real HtmlHelper over a real ViewContext whose request
        // may carry a "tabs" cookie. Line ends are folded to "\n" so the expectations hold on any
        // platform.
        private static string Render(JQueryUiTabsSettings settings, string cookie = null)
        {
            var request = new HttpRequest("", "http://localhost/", "");
            if (cookie != null)
            {
                request.Cookies.Add(new HttpCookie("tabs", cookie));
            }
            var httpContext = new HttpContextWrapper(new HttpContext(request, new HttpResponse(TextWriter.Null)));
            var helper = new HtmlHelper(new ViewContext { HttpContext = httpContext }, new ViewPage());
            return helper.JQueryUiTabs(settings).Render().ToHtmlString().Replace("\r\n", "\n");
        }

        /// <summary>
        /// Builds tabs titled T1 to Tn with no Name, so their panel ids fall back to the widget
        /// name and the 1-based position, e.g. "tabs-2" for the second.
        /// </summary>
        private static List<JQueryUiTab> Tabs(int count)
        {
            return Enumerable.Range(1, count).Select(i => new JQueryUiTab { Title = "T" + i }).ToList();
        }

        /// <summary>
        /// Returns the text between the first ".tabs(" and ");});", where 6 is the length of
        /// ".tabs(". For "$('#tabs').tabs({selected:0,});});" it gives "{selected:0,}".
        /// </summary>
        private static string Options(string html)
        {
            var start = html.IndexOf(".tabs(") + 6;
            return html.Substring(start, html.IndexOf(");});") - start);
        }

        [Fact]
        public void Render_WritesScriptTabBarAndPanels()
        {
            // The title "A <b>" must come out encoded. No tab is flagged, so the first is
            // selected. The second tab's Name replaces "tabs-2" as its link and panel id, and only
            // the unselected panel gets ui-tabs-hide.
            var settings = new JQueryUiTabsSettings
            {
                Items = new List<JQueryUiTab> { new JQueryUiTab { Title = "A <b>" }, new JQueryUiTab { Title = "B", Name = "bee" } }
            };

            Assert.Equal(
                "<script type=\"text/javascript\">$(function(){$('#tabs').tabs({selected:0,});});\n</script>\n" +
                "<div class=\"ui-tabs ui-widget ui-widget-content ui-corner-all\" id=\"tabs\">\n" +
                "<ul class=\"ui-tabs-nav ui-helper-reset ui-helper-clearfix ui-widget-header ui-corner-all\">\n" +
                "<li class=\"ui-state-default ui-corner-top ui-tabs-selected ui-state-active\"><a href=\"#tabs-1\"><span>A &lt;b&gt;</span></a></li>" +
                "<li class=\"ui-state-default ui-corner-top\"><a href=\"#bee\"><span>B</span></a></li></ul>\n" +
                "<div class=\"ui-tabs-panel ui-widget-content ui-corner-bottom\" id=\"tabs-1\">\n</div>\n" +
                "<div class=\"ui-tabs-panel ui-widget-content ui-corner-bottom ui-tabs-hide\" id=\"bee\">\n</div>\n" +
                "</div>\n",
                Render(settings));

            // A widget Name replaces "tabs" in the script selector, the container id and the
            // default panel ids.
            var named = Render(new JQueryUiTabsSettings { Name = "w", Items = Tabs(2) });
            Assert.Contains("$('#w').tabs(", named);
            Assert.Contains("id=\"w\"", named);
            Assert.Contains("href=\"#w-2\"", named);
        }

        [Fact]
        public void Render_WithoutItems_WritesAnEmptyWidget()
        {
            var html = Render(new JQueryUiTabsSettings());

            // With no items nothing can be selected, so the option is -1 and neither list items
            // nor panels are written.
            Assert.Equal("{selected:-1,}", Options(html));
            Assert.DoesNotContain("<li", html);
            Assert.DoesNotContain("ui-tabs-panel", html);
        }

        [Fact]
        public void SelectedTab_IsTheFirstFlaggedOrElseTheFirst()
        {
            var tabs = Tabs(3);
            tabs[1].IsSelected = true;
            var html = Render(new JQueryUiTabsSettings { Items = tabs });

            Assert.Equal("{selected:1,}", Options(html));
            Assert.Contains("ui-tabs-selected ui-state-active\"><a href=\"#tabs-2\"", html);
            Assert.Contains("ui-corner-bottom ui-tabs-hide\" id=\"tabs-1\"", html);
            Assert.Contains("ui-corner-bottom\" id=\"tabs-2\"", html);

            // None is flagged here, and rendering sets the flag on the first tab of the settings
            // object itself.
            var none = new JQueryUiTabsSettings { Items = Tabs(2) };
            Assert.Equal("{selected:0,}", Options(Render(none)));
            Assert.True(none.Items[0].IsSelected);
        }

        [Fact]
        public void SelectedIndex_SetterMovesTheFlagAndIgnoresWhatItCannotSelect()
        {
            var settings = new JQueryUiTabsSettings { Items = Tabs(3) };
            settings.Items[0].IsSelected = true;

            // Moving the index to 2 must clear the flag on tab 0.
            settings.SelectedIndex = 2;
            Assert.Equal(2, settings.SelectedIndex);
            Assert.False(settings.Items[0].IsSelected);

            // Setting the same index again keeps its flag.
            settings.SelectedIndex = 2;
            Assert.True(settings.Items[2].IsSelected);

            // Index 3 is past the last of three tabs, so the setter leaves 2 in place.
            settings.SelectedIndex = 3;
            Assert.Equal(2, settings.SelectedIndex);

            // With two stale flags set, the setter must clear every other flag, not only one.
            settings.Items[0].IsSelected = true;
            settings.Items[1].IsSelected = true;
            settings.SelectedIndex = 2;
            Assert.Equal(2, settings.SelectedIndex);
            Assert.False(settings.Items[1].IsSelected);

            var empty = new JQueryUiTabsSettings();
            // With no items, even index 0 cannot be selected, so the getter still reports -1.
            empty.SelectedIndex = 0;
            Assert.Equal(-1, empty.SelectedIndex);
        }

        [Fact]
        public void Cookie_WritesTheOptionAndSelectsTheTabItHolds()
        {
            var tabs = Tabs(3);
            tabs[0].IsSelected = true;
            // The cookie value "2" wins over the flag on tab 0. A JQueryCookie with no settings
            // writes the name 'tabs' and expires 7.
            var html = Render(new JQueryUiTabsSettings { Items = tabs, Cookie = new JQueryCookie() }, "2");

            Assert.Equal("{selected:2,cookie:{name:'tabs',expires:7,},}", Options(html));
            Assert.Contains("ui-corner-bottom ui-tabs-hide\" id=\"tabs-1\"", html);
            Assert.Contains("ui-corner-bottom\" id=\"tabs-3\"", html);

            // This cookie is named "other", so the request's "tabs" cookie is not read and the
            // selection falls back to the first tab. Expires is written unquoted, as 30.
            var other = new JQueryUiTabsSettings { Items = Tabs(3), Cookie = new JQueryCookie { Name = "other", Expires = "30" } };
            Assert.Equal("{selected:0,cookie:{name:'other',expires:30,},}", Options(Render(other, "2")));
        }

        [Theory]
        [InlineData("x")]
        [InlineData("-1")]
        [InlineData("3")]
        public void Cookie_ThatHoldsNoTabIndex_IsIgnored(string value)
        {
            var tabs = Tabs(3);
            tabs[0].IsSelected = true;
            var html = Render(new JQueryUiTabsSettings { Items = tabs, Cookie = new JQueryCookie() }, value);

            Assert.StartsWith("{selected:0,", Options(html));
        }

        [Fact]
        public void ScriptOptions_ListDisabledTabsCollapsibleAndRawOptions()
        {
            var tabs = Tabs(3);
            tabs[1].IsDisabled = true;
            tabs[2].IsDisabled = true;
            var settings = new JQueryUiTabsSettings { Items = tabs, IsCollapsible = true, JQueryOptions = "event:'mouseover'" };

            // Disabled indexes are listed in tab order, each followed by a comma. The raw
            // JQueryOptions text is added last, as given.
            Assert.Equal("{selected:0,collapsible:true,disabled:[1,2,],event:'mouseover'}", Options(Render(settings)));
        }

        [Fact]
        public void TabContent_TakesHtmlOrATemplateThatRunsOnEveryRender()
        {
            // runs counts the template's calls. The first Render makes it 1, so the second
            // render's "run 2" proves the template runs again on each render.
            var runs = 0;
            var tabs = Tabs(2);
            tabs[0].SetContent(MvcHtmlString.Create("<b>fixed</b>"));
            tabs[1].SetContent(item => new HelperResult(writer => writer.Write("<p>run {0}</p>", ++runs)));
            var settings = new JQueryUiTabsSettings { Items = tabs };

            Assert.Contains("id=\"tabs-1\">\n<b>fixed</b>\n</div>", Render(settings));
            Assert.Contains("id=\"tabs-2\">\n<p>run 2</p>\n</div>", Render(settings));

            // Both SetContent overloads reject null.
            Assert.Throws<ArgumentNullException>(() => tabs[0].SetContent((MvcHtmlString)null));
            Assert.Throws<ArgumentNullException>(() => tabs[0].SetContent((Func<object, object>)null));
        }

        [Fact]
        public void ExtraContent_GoesAroundTheTabsAndThePanels()
        {
            // Each setter returns the settings, so the calls chain. A second
            // SetContentBeforeTabsOnTabBar replaces the first, which is why "old" must be absent.
            var settings = new JQueryUiTabsSettings { Items = Tabs(1) }
                .SetContentBeforeTabsOnTabBar(MvcHtmlString.Create("<li>old</li>"))
                .SetContentBeforeTabsOnTabBar(MvcHtmlString.Create("<li>BT</li>"))
                .SetContentAfterTabsOnTabBar(item => new HelperResult(writer => writer.Write("<li>AT</li>")))
                .SetContentBeforeContent(MvcHtmlString.Create("<p>BC</p>"))
                .SetContentAfterContent(item => new HelperResult(writer => writer.Write("<p>AC</p>")));

            var html = Render(settings);

            Assert.DoesNotContain("old", html);
            // Before-tabs content follows the opening ul tag, and after-tabs content precedes
            // </ul>. Before-content sits between the tab bar and the first panel, and
            // after-content follows the last panel inside the container.
            Assert.Contains("ui-corner-all\">\n<li>BT</li><li class", html);
            Assert.Contains("</a></li><li>AT</li></ul>\n<p>BC</p><div class=\"ui-tabs-panel", html);
            Assert.Contains("id=\"tabs-1\">\n</div>\n<p>AC</p></div>\n", html);
        }

        [Fact]
        public void HtmlAttributes_AreMergedAndTheCallersIdAndClassKept()
        {
            var tabs = Tabs(1);
            tabs[0].TabHtmlAttributes = new Dictionary<string, object> { { "class", "mine" }, { "title", "tip" } };
            tabs[0].ContentHtmlAttributes = new Dictionary<string, object> { { "id", "panel" }, { "data-x", "1" } };
            var settings = new JQueryUiTabsSettings
            {
                Items = tabs,
                HtmlAttributes = new Dictionary<string, object> { { "id", "outer" }, { "class", "box" }, { "style", "width:5em" } }
            };

            var html = Render(settings);

            // The caller's class and id replace the built-in class and "tabs" id on the container,
            // and the tab's class replaces the li classes. A panel with no class keeps its
            // built-in ones but takes the caller's id. The expected strings list the attributes in
            // name order.
            Assert.Contains("<div class=\"box\" id=\"outer\" style=\"width:5em\">", html);
            Assert.Contains("<li class=\"mine\" title=\"tip\">", html);
            Assert.Contains("<div class=\"ui-tabs-panel ui-widget-content ui-corner-bottom\" data-x=\"1\" id=\"panel\">", html);
        }
    }
}
