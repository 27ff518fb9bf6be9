// Stand-in for the SharePoint server's object model: the site's content database is the XML file
// that the web application's web.config names in its appSetting "SiteFile", read again on each OpenWeb().
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Web.Hosting;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    /// <summary>
    /// A context read during a request gives a new object each time, and each read of Web opens a
    /// new SPWeb that loads the file again; in SharePoint, SPContext.Current.Web is one object
    /// shared by the whole request.
    /// </summary>
    public class SPContext
    {
        public static SPContext Current { get { return new SPContext(); } }

        public SPSite Site { get { return new SPSite(); } }

        public SPWeb Web { get { return Site.OpenWeb(); } }
    }

    public class SPSite
    {
        public SPWeb OpenWeb()
        {
            return new SPWeb(XElement.Load(HostingEnvironment.MapPath(ConfigurationManager.AppSettings["SiteFile"])));
        }
    }

    public class SPWeb
    {
        internal SPWeb(XElement web)
        {
            Lists = new SPListCollection(web.Elements("List").Select(l => new SPList { ID = new Guid((string)l.Attribute("ID")), Title = (string)l.Attribute("Title") }).ToList());
            Users = new SPUserCollection(web.Elements("User").Select(u => new SPUser { LoginName = (string)u.Attribute("LoginName"), Name = (string)u.Attribute("Name"), Web = this }).ToList());
            Alerts = new SPAlertCollection(web.Elements("Alert").Select(a => new SPAlert
            {
                Title = (string)a.Attribute("Title"),
                User = Users.FirstOrDefault(u => u.LoginName == (string)a.Attribute("User")),
                List = Lists.FirstOrDefault(l => l.Title == (string)a.Attribute("List")),
                Item = a.Attribute("Item") == null ? null : new SPListItem { Title = (string)a.Attribute("Item") },
                AlertType = (SPAlertType)Enum.Parse(typeof(SPAlertType), (string)a.Attribute("AlertType"))
            }).ToList());
        }

        public SPListCollection Lists { get; }

        public SPUserCollection Users { get; }

        public SPAlertCollection Alerts { get; }
    }

    public class SPList
    {
        public Guid ID { get; internal set; }

        public string Title { get; internal set; }
    }

    public class SPListCollection : ReadOnlyCollection<SPList>
    {
        internal SPListCollection(IList<SPList> lists) : base(lists)
        {
        }

        public SPList this[Guid id] { get { return this.Single(l => l.ID == id); } }
    }

    public class SPUser
    {
        internal string LoginName { get; set; }

        internal SPWeb Web { get; set; }

        public string Name { get; internal set; }

        public SPAlertCollection Alerts { get { return new SPAlertCollection(Web.Alerts.Where(a => a.User == this).ToList()); } }
    }

    public class SPUserCollection : ReadOnlyCollection<SPUser>
    {
        internal SPUserCollection(IList<SPUser> users) : base(users)
        {
        }

        public SPUser this[string loginName] { get { return this.Single(u => u.LoginName == loginName); } }
    }

    public enum SPAlertType
    {
        List,
        Item,
        Custom
    }

    public class SPAlert
    {
        public string Title { get; internal set; }

        public SPUser User { get; internal set; }

        public SPList List { get; internal set; }

        public SPListItem Item { get; internal set; }

        public SPAlertType AlertType { get; internal set; }
    }

    public class SPAlertCollection : ReadOnlyCollection<SPAlert>
    {
        internal SPAlertCollection(IList<SPAlert> alerts) : base(alerts)
        {
        }
    }

    public class SPListItem
    {
        public string Title { get; internal set; }
    }
}
