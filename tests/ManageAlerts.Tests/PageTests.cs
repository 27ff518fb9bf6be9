/*
 * Checks the served alerts page end to end by scraping its HTML with regular expressions into
 * plain "a;b;c" strings and comparing them with values that match stubs/host/Site.xml. All tests
 * share the fixture's HttpClient. The end of ChoosingAListShowsItsAlerts edits Site.xml and
 * restores it in a finally block, and the edit is seen because the stub SPSite loads the file
 * again on each OpenWeb.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace ManageAlerts.Tests
{
    // Uses the served page as a browser does: GET it, then post its form back with its hidden fields and the event's target.
    public class PageTests : IClassFixture<HostFixture>
    {
        private readonly HttpClient client;

        public PageTests(HostFixture host)
        {
            client = host.Client;
        }

        private string Get()
        {
            return client.GetStringAsync(HostFixture.Address).Result;
        }

        private string PostBack(string page, string target, string field, string value)
        {
            // Collects the hidden inputs written with attributes in the order type, name, id,
            // value, which include ASP.NET's view state fields, and HTML-decodes their values so
            // they go back exactly as the server wrote them.
            var form = Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]+\" value=\"([^\"]*)\"")
                .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            // __EVENTTARGET names the control that raised the postback, such as "Lists" for the
            // drop-down or "Links" for the link.
            form["__EVENTTARGET"] = target;
            // field may be the target itself, as when the drop-down posts its own new value.
            form[field] = value;
            return client.PostAsync(HostFixture.Address, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
        }

        // The drop-down's options, as "ID;Title".
        private static List<string> Options(string page)
        {
            // Accepts an option whose selected attribute comes before value, so the current choice
            // is still counted; value="g" with text Tasks gives "g;Tasks".
            return Regex.Matches(page, "<option (?:selected=\"selected\" )?value=\"([^\"]+)\">([^<]*)</option>")
                .Select(m => m.Groups[1].Value + ";" + m.Groups[2].Value).ToList();
        }

        // The rows of a GridView, as "cell;cell;...".
        private static List<string> Rows(string page, string grid)
        {
            // If no table has that id, Value is empty and the result is an empty list.
            var table = Regex.Match(page, "<table[^>]* id=\"" + grid + "\".*?</table>", RegexOptions.Singleline).Value;
            return Regex.Matches(table, "<tr>(.*?)</tr>", RegexOptions.Singleline)
                .Select(r => string.Join(";", Regex.Matches(r.Value, "<td>(.*?)</td>").Select(c => c.Groups[1].Value)))
                .Where(r => r != "").ToList();
        }

        [Fact]
        public void OpeningThePageListsEveryListOfTheSite()
        {
            var site = XElement.Load(Path.Combine(HostFixture.Root, "stubs/host/Site.xml"));
            // One option per List element, in file order, with the ID as the value and the Title
            // as the text.
            Assert.Equal(site.Elements("List").Select(l => l.Attribute("ID").Value + ";" + l.Attribute("Title").Value), Options(Get()));
        }

        [Fact]
        public void ChoosingAListShowsItsAlerts()
        {
            var first = Get();
            // Maps each title to its ID so lists can be picked by name; two lists with the same
            // title would make ToDictionary throw.
            var lists = Options(first).ToDictionary(o => o.Split(';')[1], o => o.Split(';')[0]);
            var page = PostBack(first, "Lists", "Lists", lists["Tasks"]);
            // Cells read alert title, user, item and type, in file order; an alert without an item
            // shows None.
            Assert.Equal(new[] { "Tasks changed;Ana Lima;None;List", "Budget changed;Bruno Costa;Budget;Item" }, Rows(page, "Users"));
            Assert.DoesNotContain("There isn't any Alert about this list", page);
            // Posted from the Tasks result, so its view state carries the earlier choice;
            // Announcements has no alerts, so the grid is empty and the message shows.
            page = PostBack(page, "Lists", "Lists", lists["Announcements"]);
            Assert.Empty(Rows(page, "Users"));
            Assert.Contains("There isn't any Alert about this list", page);
            // The drop-down keeps every option across postbacks.
            Assert.Equal(Options(first), Options(page));
            // Tasks is deleted while the page is open: an error, not a crash nor "no alerts".
            var file = Path.Combine(HostFixture.Root, "stubs/host/Site.xml");
            var text = File.ReadAllText(file);
            try
            {
                // Removes the Tasks List element while first still offers its ID; the finally
                // block puts the text back even if the post throws.
                File.WriteAllText(file, Regex.Replace(text, "<List [^>]+Tasks\" />", ""));
                page = PostBack(first, "Lists", "Lists", lists["Tasks"]);
            }
            finally
            {
                File.WriteAllText(file, text);
            }
            // Getting back a page with the same options shows the missing list was handled inside
            // the page.
            Assert.Equal(Options(first), Options(page));
            Assert.DoesNotContain("There isn't any Alert about this list", page);
        }

        /// <summary>
        /// Rows are joined with | and cells with ;, so "" means no rows. The last three accounts
        /// must all give no rows and the user message, including the empty entry, for which the
        /// PeopleEditor stub's Accounts is empty.
        /// </summary>
        [Theory]
        [InlineData("CONTOSO\\ana", "Tasks changed;Tasks;None;List|Documents changed;Documents;None;List")]
        [InlineData("CONTOSO\\bruno", "Budget changed;Tasks;Budget;Item|Search results;None;None;Custom")]
        [InlineData("CONTOSO\\carla", "")]
        [InlineData("CONTOSO\\nobody", "")]
        [InlineData("", "")]
        public void ClickingLinksShowsTheUsersAlerts(string account, string rows)
        {
            var page = PostBack(Get(), "Links", "PeopleEditor1", account);
            Assert.Equal(rows, string.Join("|", Rows(page, "AlertsGR")));
            // The message must show exactly when the expected rows are empty.
            Assert.Equal(rows == "", page.Contains("There isn't any Alert about this user"));
        }
    }
}
