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
            var form = Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]+\" value=\"([^\"]*)\"")
                .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            form["__EVENTTARGET"] = target;
            form[field] = value;
            return client.PostAsync(HostFixture.Address, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
        }

        // The drop-down's options, as "ID;Title".
        private static List<string> Options(string page)
        {
            return Regex.Matches(page, "<option (?:selected=\"selected\" )?value=\"([^\"]+)\">([^<]*)</option>")
                .Select(m => m.Groups[1].Value + ";" + m.Groups[2].Value).ToList();
        }

        [Fact]
        public void OpeningThePageListsEveryListOfTheSite()
        {
            var site = XElement.Load(Path.Combine(HostFixture.Root, "stubs/host/Site.xml"));
            Assert.Equal(site.Elements("List").Select(l => l.Attribute("ID").Value + ";" + l.Attribute("Title").Value), Options(Get()));
        }
    }
}
